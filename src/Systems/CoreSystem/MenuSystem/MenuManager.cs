/*
 * Main menu manager. It registers the single MenuManager instance, shows the application version,
 * wires the exit button and the auto-save warning, and starts loading a chosen save slot. An empty
 * slot goes through the warning sequence, and accepting it calls the level manager's LoadStart. A
 * used slot loads its saved level straight away.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.CoreSystem.MenuSystem
{
    public class MenuManager : CoreManager
    {
        [SerializeField]
        private AutoSaveWarningSequence autoSaveWarning;

        [SerializeField]
        private TMP_Text versionIcon;

        [SerializeField]
        private Button exitButton;

        public static MenuManager instance;

        private void OnDisable()
        {
            // Removes the exit listener and the warning hook added in Awake.
            exitButton.onClick.RemoveAllListeners();
            autoSaveWarning.OnAccept -= levelManager.LoadStart;
        }

        protected override void Awake()
        {
            base.Awake();

            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Singleton defined more than once");
                Destroy(gameObject);
            }

            versionIcon.text = Application.version;

            exitButton.onClick.AddListener(QuitGame);
            autoSaveWarning.OnAccept += levelManager.LoadStart;
        }

        protected void Start()
        {
            audioManager.PlayClip(Systems.AudioSystem.AudioID.OST_MAIN_THEME);
        }

        public void Load(bool newGame, string levelName, int index)
        {
            // The active index is set first, so whichever load path follows works with this slot.
            saveManager.SetActiveIndex(index);
            audioManager.GetOSTSourceManager().TransitionIntoScene();
            // SaveSlot passes "slot is empty" as newGame.
            if (newGame)
            {
                StartCoroutine(autoSaveWarning.DisplaySequence());
            }
            else
            {
                audioManager.PlayClip(Systems.AudioSystem.AudioID.UI_LOAD);
                levelManager.LoadScene(levelName);
            }
        }

        private void QuitGame()
        {
            Debug.Log("Quitting...");
            exitButton.onClick.RemoveAllListeners();
            // Application.Quit has no effect in the editor, so the log line shows there that the
            // call was reached.
            Application.Quit();
        }
    }
}
