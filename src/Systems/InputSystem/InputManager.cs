using UnityEngine;
using UnityEngine.InputSystem;

namespace Systems.InputSystem
{
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// Both maps are looked up by name in the project-wide actions asset, so renaming a map
        /// breaks these lookups.
        /// </summary>
        InputActionMap playerMap; //reference fields for input action maps
        InputActionMap UIMap;
        void Awake() //sets input reference fields
        {
            playerMap = UnityEngine.InputSystem.InputSystem.actions.FindActionMap("Player");
            UIMap = UnityEngine.InputSystem.InputSystem.actions.FindActionMap("UI");

            EnableAllInput();
        }
        public void EnableAllInput() //IMPORTANT: method to enable both player and UI input
        {
            // Returns early only when both maps are already on.
            if (playerMap.enabled && UIMap.enabled) { return; }
            Debug.Log("Enabling all input");
            playerMap.Enable();
            UIMap.Enable();
        }
        public void DisableAllInput() //IMPORTANT: method to disable both player and UI input
        {
            // Returns early only when both maps are already off.
            if (!playerMap.enabled && !UIMap.enabled) { return; }
            Debug.Log("Disabling all input");
            playerMap.Disable();
            UIMap.Disable();
        }
        /// <summary>
        /// Leaves the UI map alone so menus stay navigable.
        /// </summary>
        public void EnablePlayerInput() //IMPORTANT: method to enable only player input, UI input needed for navigating paused menu
        {
            if (playerMap.enabled) { return; }
            Debug.Log("Enabling player input");
            playerMap.Enable();
        }
        public void DisablePlayerInput()//IMPORTANT: method to disa only player input
        {
            if (!playerMap.enabled) { return; }
            Debug.Log("Disabling player input");
            playerMap.Disable();
        }

        public static string GetBindingName(string actionName) //IMPORTANT: gets the input binding name for an action from the input Actions
        {
            // Uses the first bound control; an action with no bound controls fails here.
            return UnityEngine.InputSystem.InputSystem.actions.FindAction(actionName).controls[0].displayName;
        }
        /// <summary>
        /// When this is false, the player map is off, as it is while paused.
        /// </summary>
        public bool PlayerInputEnabled() { return playerMap.enabled; } //IMPORTANT: query to return whether player input is enabled, used for pausing
    }
}
