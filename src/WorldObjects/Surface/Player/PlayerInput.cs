/*
 * Looks up the Move and Jump actions in the project-wide input actions; FindAction with true
 * throws if either is missing. Awake is public so PlayerController can run it first.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace WorldObjects.Surface.Player
{
    public class PlayerInput : MonoBehaviour
    {
        private InputAction moveAction;
        private InputAction jumpAction;

        public void Awake()
        {
            moveAction = InputSystem.actions.FindAction("Move", true);
            jumpAction = InputSystem.actions.FindAction("Jump", true);
        }

        public InputAction GetMoveAction()
        {
            return moveAction;
        }

        public InputAction GetJumpAction()
        {
            return jumpAction;
        }
    }
}
