/*
 * Wires the player's components together. Input actions drive the physics controller's move and
 * jump handlers, and physics events trigger spoken comments. Each frame, the physics state is
 * handed to the animator. Every subscription made in OnEnable is removed in OnDisable, so
 * re-enabling never doubles a handler.
 */
using UnityEngine.InputSystem;
using UnityEngine;

namespace WorldObjects.Surface.Player
{
    public class PlayerController : MonoBehaviour
    {
        private PlayerCommentDisplay comment;
        private PlayerAnimator animator;
        private PlayerPhysicsController physics;

        private PlayerInput input;

        private void Awake()
        {
            animator = gameObject.GetComponent<PlayerAnimator>();
            comment = gameObject.GetComponent<PlayerCommentDisplay>();
            input = gameObject.GetComponent<PlayerInput>();
            physics = gameObject.GetComponent<PlayerPhysicsController>();
        }

        private void OnEnable()
        {
            // Resolves the actions here instead of relying on PlayerInput's own Awake, whose order
            // relative to this OnEnable is not guaranteed.
            input.Awake();
            // Move listens to started, performed and canceled. Physics reads the vector on started
            // and on each change while held, and zeroes it on canceled.
            input.GetMoveAction().started += physics.Move;
            input.GetMoveAction().performed += physics.Move;
            input.GetMoveAction().canceled += physics.Move;
            input.GetJumpAction().started += physics.Jump;
            input.GetJumpAction().canceled += physics.CancelJump;
            physics.OnSprint += comment.DisplaySprintComment;
            physics.OnPlatformLift += comment.DisplayLiftComment;
        }

        private void OnDisable()
        {
            input.GetMoveAction().started -= physics.Move;
            input.GetMoveAction().performed -= physics.Move;
            input.GetMoveAction().canceled -= physics.Move;
            input.GetJumpAction().started -= physics.Jump;
            input.GetJumpAction().canceled -= physics.CancelJump;
            physics.OnSprint -= comment.DisplaySprintComment;
            physics.OnPlatformLift -= comment.DisplayLiftComment;
        }

        // Update is called once per frame
        void Update()
        {
            // A fresh snapshot every frame, so the animator reflects the latest physics step.
            animator.SetFields(physics.GetAnimationFields());
        }
    }
}
