/*
 * Shared base for the menu and in-game managers. It gathers the save, level, input and audio
 * components in Awake, exposes them through getters, and drives saving and scene changes. Save
 * writes the active slot and then raises OnSave, so listeners such as a save icon react after the
 * write. Transition2Scene saves both the active slot and the metadata, then starts a coroutine
 * that disables input, waits and loads the next scene. GetCoreManager picks the menu manager when
 * one exists and otherwise the active game manager.
 */
using UnityEngine;
using System.Collections;
using System;
using Systems.SaveSystem.DataTypes;
using Systems.InputSystem;
using Systems.AudioSystem;
using Systems.SaveSystem;
using Systems.CoreSystem.MenuSystem;
using Systems.CoreSystem.GameManagers;

namespace Systems.CoreSystem
{
    public abstract class CoreManager : MonoBehaviour
    {
        public delegate void EventHandler();
        public event EventHandler OnSave;

        protected SaveManager saveManager;
        protected LevelManager levelManager;
        protected InputManager inputManager;
        protected AudioManager audioManager;
        protected bool started;

        /// <summary>
        /// Subclasses call this first, because their own Awake code subscribes to events on the
        /// components found here. Audio is searched for in children, and the rest on this
        /// GameObject.
        /// </summary>
        protected virtual void Awake()
        {
            saveManager = GetComponent<SaveManager>();
            levelManager = GetComponent<LevelManager>();
            inputManager = GetComponent<InputManager>();
            audioManager = GetComponentInChildren<AudioManager>();
        }

        public void Save()
        {
            saveManager.SaveActiveSaveData();
            OnSave?.Invoke();
        }

        public void Transition2Scene(string _levelName)
        {
            // Cleared so anything checking HasStarted treats the scene as inactive during the
            // transition.
            started = false;
            saveManager.SaveActiveSaveData();
            saveManager.SaveMetaData();
            StartCoroutine(DispatchTransition(_levelName));
        }

        protected virtual IEnumerator DispatchTransition(string destination)
        {
            inputManager.DisablePlayerInput();
            // With player input already off, the 1.5 second pause leaves time for anything
            // subclasses show on departure before the scene loads.
            yield return new WaitForSeconds(1.5f);
            levelManager.LoadScene(destination);
            audioManager.GetOSTSourceManager().TransitionIntoScene();
        }

        public static CoreManager GetCoreManager()
        {
            // The menu scene takes precedence. The result may be null if no manager has
            // registered.
            if (MenuManager.instance != null)
            {
                return MenuManager.instance;
            }
            return GameManager.GetGameManager();
        }

        public SaveData GetActiveSaveData()
        {
            return saveManager.GetActiveSaveData();
        }

        public MetaData GetMetaData()
        {
            return saveManager.GetMetaData();
        }

        public SaveManager GetSaveManager()
        {
            return saveManager;
        }

        public LevelManager GetLevelManager()
        {
            return levelManager;
        }

        public InputManager GetInputManager()
        {
            return inputManager;
        }

        public AudioManager GetAudioManager()
        {
            return audioManager;
        }
    }
}
