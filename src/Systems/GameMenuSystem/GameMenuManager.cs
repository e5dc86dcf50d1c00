using UnityEngine;
using UnityEngine.InputSystem;

namespace Systems.GameMenuSystem
{
    /// <summary>
    /// Opens and closes the game menu with the Menu action and raises matching events.
    /// </summary>
    public class GameMenuManager : MonoBehaviour
    {
        [SerializeField] GameMenuDisplay display; //reference to display

        InputAction menuAction; //reference to menu action map

        //Event Handling
        public event EventHandler OnShow;
        public event EventHandler OnHide;
        public delegate void EventHandler();

        void OnEnable() //enables menu action + listener
        {
            // Looked up again on each enable; unsubscribing in OnDisable keeps ToggleMenu
            // registered only once.
            menuAction = UnityEngine.InputSystem.InputSystem.actions.FindAction("Menu");
            menuAction.performed += ToggleMenu;
        }
        void OnDisable() //disables menu action + listener
        {
            menuAction.performed -= ToggleMenu;
        }

        /// <summary>
        /// Each press flips the state, and the event matches the new state.
        /// </summary>
        public void ToggleMenu(InputAction.CallbackContext context) //IMPORTANT: method to call when menu is toggled
        {
            if (!display.IsActive()) //display is not active - displays menu
            {
                display.Show();
                OnShow?.Invoke();
            }
            else //display is already active - hides menu
            {
                display.Hide();
                OnHide?.Invoke();
            }
        }
    }
}
