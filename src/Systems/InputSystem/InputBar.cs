using TMPro;
using UnityEngine;

namespace Systems.InputSystem
{
    /// <summary>
    /// Shows a key hint such as "Enter-E" for the current interact binding.
    /// </summary>
    public class InputBar : MonoBehaviour
    {
        TMP_Text tipText;

        string interactBinding = "Enter";

        void Start() //gets tipText reference
        {
            tipText = GetComponentInChildren<TMP_Text>();
        }

        public void Reset() //resets text, could save previous text to implement a layered tip history system
        {
            tipText.text = "";
        }

        /// <summary>
        /// Reads the binding on every call so a rebound key shows up without a restart.
        /// </summary>
        public void SetText(string _text) //IMPORTANT: displays tip with inputted text
        {
            interactBinding = InputManager.GetBindingName("Interact");
            tipText.text = _text + "-" + interactBinding;
        }
    }
}
