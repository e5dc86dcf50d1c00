/*
 * Moves the player's Rigidbody2D by writing its velocity directly, in a fixed order each physics
 * step. Raycast probes around the hitbox first decide the grounded, ledge and grab states.
 * Horizontal speed then accelerates toward the input, and a buffered, coyote-timed jump may set
 * vertical speed. Gravity and clamps are applied last, and the velocity is written. Input
 * callbacks only record the move vector, the jump press time and the jump release for later steps.
 * Landing, reaching a ledge, grabbing a wall top, starting a sprint and a platform lift dispatch
 * each raise an event on the transition.
 */
using UnityEngine.InputSystem;
using UnityEngine;

namespace WorldObjects.Surface.Player
{
    public class PlayerPhysicsController : MonoBehaviour
    {
        [SerializeField]
        private PlayerData playerData;

        [SerializeField]
        private float extent = 0.02f;

        /// <summary>
        /// Height of the side ledge probes above the probe box's centre.
        /// </summary>
        [SerializeField]
        private float ledgeOffset = 0.02f;

        /// <summary>
        /// Widens the probe box beyond the hitbox by half of padding on each side.
        /// </summary>
        [SerializeField]
        private Vector2 padding = new Vector2(0.1f, 0.1f);

        [SerializeField]
        private Vector2 shift = new Vector2(0.1f, 0f);

        private bool grounded = false;
        private bool platformed = false;
        private bool ledge = false;
        private bool grab = false;
        private bool facingLeft = true;
        private bool cancelJump = false;
        private bool elevating = false;

        private float currentSpeedX;
        private float currentSpeedY;
        private float runSpeed;

        //Runspeed change
        private float runTime = 0f;
        /// <summary>
        /// Last Time.time the player was supported, and last time jump was pressed; the properties
        /// below turn these into ages for the coyote checks.
        /// </summary>
        private float groundTime = 0f;
        private float jumpTime = 0f;
        private const float g = 9.81f;
        private Vector2 moveValue;

        private Rigidbody2D rb;
        private BoxCollider2D hitBox;
        private PlayerInput playerInput;

        public delegate void EventHandler();
        public delegate void GroundHandler(float groundSpeed);
        public event EventHandler OnPlatformLift;
        public event EventHandler OnSprint;
        public event EventHandler OnLedge;
        public event EventHandler OnGrab;
        public event GroundHandler OnGround;

        private float timeSinceGround
        {
            get
            {
                return Time.time - groundTime;
            }
        }

        private float timeSinceJump
        {
            get
            {
                return Time.time - jumpTime;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            rb = GetComponent<Rigidbody2D>();
            hitBox = GetComponent<BoxCollider2D>();
            // Backdates the press so timeSinceJump already exceeds the buffer window and no jump
            // fires on the first steps.
            jumpTime = -playerData.GetCoyoteJumpTime();
        }

        private void FixedUpdate()
        {
            // Contacts run first so both speed updates and the final clamps see this step's
            // grounded and grab state.
            UpdateContacts();
            UpdateSpeedX();
            UpdateSpeedY();
            UpdatePhysics();
        }

        private void UpdateContacts()
        {
            // Example: a 0.5 by 1 hitbox with the default padding gives a 0.6 by 1.1 probe box.
            // The bottom probes start 0.55 below its centre, with the corners 0.3 to each side.
            float width = hitBox.size.x + padding.x;
            float height = hitBox.size.y + padding.y;
            Vector2 hitBoxOrigin = (Vector2)transform.position + hitBox.offset + shift;
            Vector2 leftLedgeTop = hitBoxOrigin + (Vector2.up * ledgeOffset) + (Vector2.left * width / 2);
            Vector2 rightLedgeTop = hitBoxOrigin + (Vector2.up * ledgeOffset) + (Vector2.right * width / 2);
            Vector2 bottom = hitBoxOrigin + (Vector2.down * (height / 2));
            Vector2 bottomLeft = bottom + (Vector2.left * width / 2);
            Vector2 bottomRight = bottom + (Vector2.right * width / 2);
            Vector2 top = hitBoxOrigin + (Vector2.up * (height / 2));
            Vector2 topLeft = top + (Vector2.left * width / 2);
            Vector2 topRight = top + (Vector2.right * width / 2);

            RaycastHit2D hitTop = Physics2D.Raycast(top, Vector2.up, extent);
            // A miss converts to false. A ray reports only its first hit, so only colliders tagged
            // Ground count, and any other collider in the way hides the ground.
            bool groundTop = hitTop ? hitTop.transform.CompareTag("Ground") : hitTop;
            Debug.DrawRay(top, Vector2.up * extent, groundTop ?  Color.green : Color.red);
            RaycastHit2D hitTopLeft = Physics2D.Raycast(topLeft, Vector2.up, extent);
            bool groundTopLeft = hitTopLeft ? hitTopLeft.transform.CompareTag("Ground") : hitTopLeft;
            Debug.DrawRay(topLeft, Vector2.up * extent, groundTopLeft ?  Color.green : Color.red);
            RaycastHit2D hitTopRight = Physics2D.Raycast(topRight, Vector2.up, extent);
            bool groundTopRight = hitTopRight ? hitTopRight.transform.CompareTag("Ground") : hitTopRight;
            Debug.DrawRay(topRight, Vector2.up * extent, groundTopRight ?  Color.green : Color.red);

            RaycastHit2D hitBottom = Physics2D.Raycast(bottom, Vector2.down, extent);
            bool groundBottom = hitBottom ? hitBottom.transform.CompareTag("Ground") : hitBottom;
            Debug.DrawRay(bottom, Vector2.down * extent, groundBottom ?
                Color.green : Color.red);
            RaycastHit2D hitBottomLeft = Physics2D.Raycast(bottomLeft, Vector2.down, extent);
            bool groundBottomLeft = hitBottomLeft ? hitBottomLeft.transform.CompareTag("Ground") : hitBottomLeft;
            Debug.DrawRay(bottomLeft, Vector2.down * extent, groundBottomLeft ?
                Color.green : Color.red);
            RaycastHit2D hitBottomRight = Physics2D.Raycast(bottomRight, Vector2.down, extent);
            bool groundBottomRight = hitBottomRight ? hitBottomRight.transform.CompareTag("Ground") : hitBottomRight;
            Debug.DrawRay(bottomRight, Vector2.down * extent, groundBottomRight ?
                Color.green : Color.red);

            RaycastHit2D hitLeft = Physics2D.Raycast(leftLedgeTop, Vector2.left, extent);
            bool groundLeft = hitLeft ? hitLeft.transform.CompareTag("Ground") : hitLeft;
            Debug.DrawRay(leftLedgeTop, Vector2.left * extent, groundLeft ? Color.green : Color.red);
            RaycastHit2D hitLeftTop = Physics2D.Raycast(topLeft, Vector2.left, extent);
            bool groundLeftTop = hitLeftTop ? hitLeftTop.transform.CompareTag("Ground") : hitLeftTop;
            Debug.DrawRay(topLeft, Vector2.left * extent, groundLeftTop ? Color.green : Color.red);
            RaycastHit2D hitLeftBottom = Physics2D.Raycast(bottomLeft, Vector2.left, extent);
            bool groundLeftBottom = hitLeftBottom ? hitLeftBottom.transform.CompareTag("Ground") : hitLeftBottom;
            Debug.DrawRay(bottomLeft, Vector2.left * extent, groundLeftBottom ? Color.green : Color.red);

            RaycastHit2D hitRight = Physics2D.Raycast(rightLedgeTop, Vector2.right, extent);
            bool groundRight = hitRight ? hitRight.transform.CompareTag("Ground") : hitRight;
            Debug.DrawRay(rightLedgeTop, Vector2.right * extent, groundRight ? Color.green : Color.red);
            RaycastHit2D hitRightTop = Physics2D.Raycast(topRight, Vector2.right, extent);
            bool groundRightTop = hitRightTop ? hitRightTop.transform.CompareTag("Ground") : hitRightTop;
            Debug.DrawRay(topRight, Vector2.right * extent, groundRightTop ? Color.green : Color.red);
            RaycastHit2D hitRightBottom = Physics2D.Raycast(bottomRight, Vector2.right, extent);
            bool groundRightBottom = hitRightBottom ? hitRightBottom.transform.CompareTag("Ground") : hitRightBottom;
            Debug.DrawRay(bottomRight, Vector2.right * extent, groundRightBottom ? Color.green : Color.red);

            bool wasGrounded = grounded;

            // A bottom corner counts only when the sideways probe from that corner misses, so
            // pressing into a wall is not taken as standing on it. A platform counts as ground
            // regardless.
            grounded = groundBottom || groundBottomLeft && !groundLeftBottom ||
                groundBottomRight && !groundRightBottom || platformed;
            // Clearing elevating once off the platform lets DispatchPlatformLift raise its event
            // again on the next ride.
            if (!platformed)
                elevating = false;
            // currentSpeedY still holds the velocity written last step, so listeners receive the
            // landing speed, which is negative when falling.
            if (!wasGrounded && grounded)
                OnGround?.Invoke(currentSpeedY);
            if (grounded)
            {
                groundTime = Time.time;
                // Ledge is re-evaluated only when the centre ray misses. It becomes true when only
                // the corner behind the facing direction is on ground, so the floor ends ahead of
                // the player.
                if (!groundBottom)
                {
                    bool wasOnLedge = ledge;
                    ledge = (groundBottomLeft && !facingLeft ||
                        groundBottomRight && facingLeft);
                    if(!wasOnLedge && ledge)
                        OnLedge?.Invoke();
                }
            } else
            {
                bool wasGrabbing = grab;
                // A grab needs the side probe at ledge height to hit while the probe at the top
                // corner misses, so the wall ends between the two heights.
                grab = (groundLeft && !groundLeftTop ||
                    groundRight && !groundRightTop);
                if(!wasGrabbing && grab)
                {
                    OnGrab?.Invoke();
                }
            }
            
        }

        private void UpdatePhysics()
        {
            if (grounded)
            {
                cancelJump = false;
                grab = false;
            }

            // In FixedUpdate Time.deltaTime equals the fixed step, so gravity adds 9.81 per second
            // of downward speed.
            currentSpeedY -= g * Time.deltaTime;
            // While grabbing, groundTime is refreshed, so a jump from the grab passes the coyote
            // ground check.
            if (grab)
            {
                cancelJump = false;
                groundTime = Time.time;
                // Mathf.Clamp with a minimum above the maximum returns the minimum, so downward
                // speed becomes 0 while upward speed is kept.
                currentSpeedY = Mathf.Clamp(currentSpeedY, 0, currentSpeedY);
            }

            currentSpeedX = Mathf.Clamp(currentSpeedX, -runSpeed, runSpeed);
            // Falling is capped at fallSpeed. Once the jump key is released, the upper bound
            // becomes 0, which cuts the rest of the rise short.
            currentSpeedY = Mathf.Clamp(
                currentSpeedY, -playerData.GetFallSpeed(), cancelJump ? 0 : Mathf.Infinity);
            rb.linearVelocity = new Vector2(currentSpeedX, currentSpeedY);
        }

        private void UpdateSpeedX()
        {
            // Starts from the body's actual velocity, so speed lost in collisions carries over.
            currentSpeedX = rb.linearVelocity.x;
            
            if (Mathf.Abs(moveValue.x) >= 0.01)
                runTime += Time.deltaTime;
            else
                runTime = 0;

            // Compared before runSpeed is updated, so OnSprint fires only on the step sprinting
            // begins.
            bool wasSprinting = Mathf.Approximately(runSpeed, playerData.GetSprintSpeed());

            // Sprint needs the input held for sprintTime seconds while grounded. In the air,
            // runSpeed drops back to run speed, and the clamp in UpdatePhysics then limits
            // horizontal speed to it.
            if(runTime >= playerData.GetSprintTime() && grounded)
            {
                runSpeed = playerData.GetSprintSpeed();
                if(!wasSprinting)
                    OnSprint?.Invoke();
            }
            else
                runSpeed = playerData.GetRunSpeed();

            // change speed based on starting directions
            float runTimeAdjust = (
                moveValue.x * currentSpeedX) > 0 ? playerData.GetRunStart() : playerData.GetRunStop();
            // Example: runSpeed 2 with runStart 1 adds 2 per second while pushing along the
            // motion. From rest the product is 0, so runStop is used.
            currentSpeedX += moveValue.x *
                runSpeed / runTimeAdjust * Time.deltaTime;
            // smooth ending into idle
            if (moveValue.x == 0)
                currentSpeedX +=
                    -currentSpeedX / runTimeAdjust * Time.deltaTime;

            // A 0.2 dead zone keeps the last facing while the player is nearly still.
            if (currentSpeedX > 0.2f)
                facingLeft = false;
            else if (currentSpeedX < -0.2f)
                facingLeft = true;
        }

        private void UpdateSpeedY()
        {
            currentSpeedY = rb.linearVelocity.y;

            // Jumps while the press is younger than coyoteJumpTime and the player was supported
            // within coyoteGroundTime, unless the key has already been released. The speed is
            // reset on every step inside that window.
            if (timeSinceJump < playerData.GetCoyoteJumpTime() && 
                !cancelJump && timeSinceGround < playerData.GetCoyoteGroundTime())
            {
                // v = sqrt(2gh): jumpHeight 1 gives about 4.43 upward, enough to rise that height
                // under g.
                float jumpVelocity = Mathf.Sqrt(2f * g * playerData.GetJumpHeight());

                currentSpeedY = jumpVelocity;
            }
        }

        public void Move(InputAction.CallbackContext context)
        {
            // A canceled callback carries no usable vector, so it becomes zero input.
            if (!context.canceled)
                moveValue = context.ReadValue<Vector2>();
            else
                moveValue = Vector2.zero;
        }

        public void Jump(InputAction.CallbackContext context)
        {
            // Only the press time is recorded; UpdateSpeedY applies the jump on a later physics
            // step.
            jumpTime = Time.time;
        }

        public void CancelJump(InputAction.CallbackContext context)
        {
            // Stays set until the player is grounded again.
            cancelJump = true;
        }

        public bool IsGrounded()
        {
            return grounded;
        }

        public PlayerAnimator.AnimationFields GetAnimationFields()
        {
            return new PlayerAnimator.AnimationFields(
                grounded, ledge, grab, facingLeft, rb.linearVelocity);
        }

        public void SetPlatform(bool value=true)
        {
            // While set, the player counts as grounded in UpdateContacts.
            platformed = value;
        }

        public void DispatchPlatformLift(float translation)
        {
            // Raises OnPlatformLift once per platform stay; UpdateContacts clears elevating when
            // platformed turns false.
            if (elevating)
                return;
            OnPlatformLift?.Invoke();
            elevating = true;
        }
    }

}
