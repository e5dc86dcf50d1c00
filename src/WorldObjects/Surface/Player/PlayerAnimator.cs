/*
 * Forwards the player's grounded, ledge, grab and facing flags and velocity to the Animator each
 * time SetFields is called. It uses parameter names that the Animator Controller must define.
 */
using UnityEngine;

namespace WorldObjects.Surface.Player
{
    /// <summary>
    /// Passes the physics state of the player to the Animator on the same GameObject, one
    /// parameter per field.
    /// </summary>
    public class PlayerAnimator : MonoBehaviour
    {
        public struct AnimationFields
        {
            public bool grounded;
            public bool ledge;
            public bool grab;
            public bool facingLeft;
            public Vector2 velocity;

            public AnimationFields(bool _grounded, bool _ledge, bool _grab, bool _facingLeft, Vector2 _velocity)
            {
                grounded = _grounded;
                ledge = _ledge;
                grab = _grab;
                facingLeft = _facingLeft;
                velocity = _velocity;
            }
        }

        private Animator animator;

        private void Awake()
        {
            // The Animator is fetched once here, so SetFields must not run before Awake or on an
            // object without an Animator.
            animator = GetComponent<Animator>();
        }

        public void SetFields(AnimationFields fields)
        {
            animator.SetBool("grounded", fields.grounded);
            animator.SetBool("ledge", fields.ledge);
            animator.SetBool("grab", fields.grab);
            animator.SetBool("facingLeft", fields.facingLeft);
            // Velocity is split into two floats, since Animator parameters hold no vectors.
            animator.SetFloat("velocityX", fields.velocity.x);
            animator.SetFloat("velocityY", fields.velocity.y);
        }
    }
}
