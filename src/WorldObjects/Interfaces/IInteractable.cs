/*
 * Contract for objects the player can interact with. It also holds a static canInteract flag
 * shared by all implementers.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace WorldObjects.Interfaces
{
    public interface IInteractable
    {
        static bool canInteract = true;
        void Interact(GameObject player, InputAction.CallbackContext _context);

        void SetClose(bool _isClose);

        bool IsInteractable();

        GameObject GetGameObject();

        string GetInteractText();
    }
}
