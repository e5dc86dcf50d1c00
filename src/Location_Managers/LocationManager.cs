/*
 * Base for per-location scene managers. It ties cutscene start and end to turning all player input
 * off and on and to the static IInteractable.canInteract flag. It also keeps the active save data
 * at hand. Subclasses hook their PlayableDirectors' played and stopped events to DispatchPlay and
 * DispatchEnd, and call the base Start, OnDisable and Update.
 */
using Systems.SaveSystem.DataTypes;
using Systems.CoreSystem.GameManagers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using WorldObjects.Interfaces;

namespace Location_Managers
{
    public class LocationManager : MonoBehaviour
    {
        // Cutscene Event variables and declarations
        public delegate void LocationEvent();

        /// <summary>
        /// These events are static, so every live manager shares them. Each instance adds the input
        /// handlers in Start, so two active managers make one cutscene start call DisableAllInput
        /// twice.
        /// </summary>
        public static event LocationEvent OnCutSceneBegin;
        public static event LocationEvent OnCutSceneEnd;

        protected SaveData saveData;

        protected virtual void Start()
        {
            OnCutSceneBegin +=
                Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetInputManager().DisableAllInput;
            OnCutSceneEnd +=
                Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetInputManager().EnableAllInput;
            saveData = Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetActiveSaveData();
        }

        protected virtual void OnDisable()
        {
            OnCutSceneBegin -=
                Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetInputManager().DisableAllInput;
            OnCutSceneEnd -=
                Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetInputManager().EnableAllInput;
        }

        protected virtual void Update()
        {
            // Re-read every frame, so subclasses act on whatever GetActiveSaveData returns now
            // rather than only the object seen at Start.
            saveData = Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetActiveSaveData();
        }

        /// <summary>
        /// Event listener. Will be launched when cutscene starts playing or when cutscene is replayed
        /// </summary>
        /// <param name="director"></param>
        protected static void DispatchPlay(PlayableDirector director)
        {
            Debug.Log(director.playableAsset.name + " Starting");
            // Interaction is blocked before the listeners run, so they already see it off.
            IInteractable.canInteract = false;
            OnCutSceneBegin?.Invoke();
        }

        /// <summary>
        /// Event lister. Will be launched when cutscene finishes or ends early via changing of scenes
        /// </summary>
        /// <param name="director"></param>
        protected static void DispatchEnd(PlayableDirector director)
        {
            Debug.Log(director.playableAsset.name + " ending");
            IInteractable.canInteract = true;
            OnCutSceneEnd?.Invoke();
        }
    }
}
