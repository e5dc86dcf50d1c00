/*
 * Turns a UI Button click into a panel switch: it exits one CanvasGroupManager, keeping it visible
 * when popUp is set, and enters another. The click listener is added on enable and removed on
 * disable.
 */
using Systems.CoreSystem.GameManagers.SpaceManager;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.UISystem
{
    public class CanvasGroupButton:MonoBehaviour
    {
        [SerializeField] private bool popUp;
        [SerializeField] private CanvasGroupManager exitGroup;
        [SerializeField] private CanvasGroupManager enterGroup;

        private  Button button;

        private void OnEnable()
        {
            button = gameObject.GetComponent<Button>();
            button.onClick.AddListener(Transition);
        }

        /// <summary>
        /// Fetches the button again, as OnEnable does.
        /// </summary>
        private void OnDisable()
        {
            button = gameObject.GetComponent<Button>();
            button.onClick.RemoveListener(Transition);
        }

        private void Transition()
        {
            // Exit runs first, so if both fields point at the same group it ends up entered again.
            exitGroup.Exit(popUp);
            enterGroup.Enter();
        }
    }
}
