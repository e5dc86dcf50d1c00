/*
 * Door is a Portal that loads its scene when the player interacts with it, or on its own when
 * autoLoad is set and the player is close. SetClose is called from outside and records closeness
 * only while the shared IInteractable.canInteract flag is set. Update keeps the interact icon
 * visible only while the player is close and the door is not yet entered. Both the Update path and
 * the Interact path check Portal's entered flag before calling LoadScene.
 */
using Systems.LevelSystem;
using UnityEngine;
using UnityEngine.InputSystem;
using WorldObjects.Interfaces;

namespace WorldObjects.Surface
{
    public class Door : Portal, IInteractable
    {
        [SerializeField] private bool autoLoad;
        [SerializeField] private GameObject interactIcon;
        private bool isClose;

        protected virtual void Update()
        {
            if (autoLoad && isClose && !entered)
            {
                LoadScene();
            }

            interactIcon.SetActive(isClose && IsInteractable());
        }
        
        public void Interact(GameObject player, InputAction.CallbackContext _context)
        {
            if (!entered)
            {
                LoadScene();
            }
        }

        public bool IsInteractable()
        {
            return !entered;
        }

        public void SetClose(bool _isClose)
        {
            isClose = (_isClose) && IInteractable.canInteract;

            interactIcon.SetActive(isClose);
        }

        public bool GetClose()
        {
            return isClose;
        }
    }
}
