/*
 * Toggles pause from the input system's "Pause" action. Pausing freezes time through timeScale,
 * remembers the UI selection, opens the pause canvas group and tells the audio manager. Play
 * undoes each of these steps, and the paused flag decides which way a toggle goes.
 */
using Systems.CoreSystem.GameManagers;
using Systems.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Systems.PauseSystem
{
    public class PauseManager : MonoBehaviour
    {
        [SerializeField] private PauseDisplay pauseDisplay;

        private InputAction pauseAction;

        private GameObject previouslySelectedButton;

        private bool paused;
        private bool previousPlayerInput;

        private void OnEnable()
        {
            pauseAction = UnityEngine.InputSystem.InputSystem.actions.FindAction("Pause");
            pauseAction.performed += TogglePause;
        }

        private void OnDisable()
        {
            pauseAction.performed -= TogglePause;
        }

        private void TogglePause(InputAction.CallbackContext context)
        {
            if (paused) Play();
            else Pause();
        }

        private void Pause()
        {
            // Until the game manager reports that the game has started, a toggle does nothing and
            // paused stays false.
            if (!GameManager.GetGameManager().HasStarted())
            {
                return;
            }
            
            Time.timeScale = 0;

            // The selection is saved before the menu opens so Play can return focus to it. A null
            // selection means focus is not restored.
            previouslySelectedButton = EventSystem.current.currentSelectedGameObject;
            pauseDisplay.GetPauseGroup().Enter();
            paused = true;
            GameManager.GetGameManager().GetAudioManager().DispatchPause();
        }

        public void Play()
        {
            Time.timeScale = 1;

            pauseDisplay.GetPauseGroup().Exit(false);

            if (previouslySelectedButton != null) EventSystem.current.SetSelectedGameObject(previouslySelectedButton);

            paused = false;
            GameManager.GetGameManager().GetAudioManager().DispatchPlay();
        }
    }
}
