/*
 * Wires the pause menu's buttons. Continue resumes through the PauseManager, and the save-and-quit
 * button calls the game manager's QuitToMainMenu. Listeners are added in OnEnable and removed in
 * OnDisable, so enabling the object again does not stack duplicate handlers.
 */
using Systems.CoreSystem.GameManagers;
using Systems.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.PauseSystem
{
    public class PauseDisplay : MonoBehaviour
    {
        [SerializeField] private Button continueButton;
        [SerializeField] private Button saveQuitButton;
        [SerializeField] private CanvasGroupManager pauseGroup;

        private LevelManager levelManager;

        private void OnEnable()
        {
            continueButton.onClick.AddListener(Continue);
            saveQuitButton.onClick.AddListener(SaveAndQuit);
        }

        private void OnDisable()
        {
            continueButton.onClick.RemoveListener(Continue);
            saveQuitButton.onClick.RemoveListener(SaveAndQuit);
        }

        private void Continue()
        {
            GameManager.GetGameManager().GetPauseManager().Play();
        }

        private void SaveAndQuit()
        {
            GameManager.GetGameManager().QuitToMainMenu();
            // timeScale is restored because pausing set it to 0, and the value would otherwise
            // carry over into the menu frozen.
            Time.timeScale = 1f;
        }

        public CanvasGroupManager GetPauseGroup()
        {
            return pauseGroup;
        }
    }
}
