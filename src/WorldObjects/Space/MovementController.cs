/*
 * Drives a Rigidbody2D on each physics step from values that other code sets through the setters:
 * a speed cap, an acceleration, a turn rate and a drift flag. FixedUpdate copies the body's
 * rotation into heading, works out a signed currentSpeed for the chosen acceleration case, and
 * then rewrites the velocity. The static freeze flag is shared by every instance and is toggled by
 * Pause and Resume. Start assigns rb, so FixedUpdate and the heading setters depend on Start
 * having run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldObjects.Space
{
    public class MovementController : MonoBehaviour
    {
        bool drift;
        const float backSpeed = 1f;
        const float minimumDriftSpeed = 1f;
        float angularSpeed;
        protected float speed;
        protected float acceleration;
        protected float currentSpeed;
        protected float heading;
        protected Rigidbody2D rb;

        /// <summary>
        /// Every instance's Awake sets this back to false, including objects created after Pause.
        /// </summary>
        public static bool freeze;

        void Awake()
        {
            freeze = false;
        }

        protected virtual void Start()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        protected virtual void FixedUpdate()
        {
            if (freeze)
            {
                rb.linearVelocity = Vector2.zero;
                rb.angularVelocity = 0;
                return;
            }

            rb.angularVelocity = angularSpeed;

            heading = rb.rotation;

            // An acceleration of about 101 sets currentSpeed straight to speed, with no ramp-up.
            if (Mathf.Approximately(acceleration, 101))
            {
                currentSpeed = speed;
            }
            else if (acceleration == 0)
            {
                if (Mathf.Abs(currentSpeed) < minimumDriftSpeed)
                {
                    currentSpeed = 0;
                }
            }
            else
            {
                // Velocity gains acceleration times deltaTime along the heading. Its magnitude is
                // capped at speed and given a sign by its direction. With speed 5 and magnitude 6,
                // the result is 5, or -5 if the velocity points against the heading.
                rb.linearVelocity += acceleration * Time.deltaTime * GetHeadingVector();
                currentSpeed = rb.linearVelocity.magnitude;

                if (currentSpeed > speed)
                {
                    currentSpeed = speed;
                }

                currentSpeed = Vector3.Dot(rb.linearVelocity, GetHeadingVector()) > 0 ? currentSpeed : -currentSpeed;
            }

            // Reverse speed is capped at backSpeed, e.g. -3 becomes -1, except while drifting.
            if (!drift && currentSpeed < -backSpeed)
            {
                currentSpeed = -backSpeed;
            }

            Vector2 velocityDirection = rb.linearVelocity.normalized;

            // Drift keeps the current direction of travel, rescaled to the size of currentSpeed,
            // free of the reverse limit above.
            if (drift)
            {
                rb.linearVelocity = velocityDirection * Mathf.Abs(currentSpeed);
                return;
            }
            else if (Vector3.Dot(velocityDirection, GetHeadingVector()) < 0 && currentSpeed > 0)
            {
                currentSpeed = -currentSpeed;
                rb.linearVelocity = velocityDirection * Mathf.Abs(currentSpeed);
            }
            else
            {
                // A negative currentSpeed here moves the body backward along its heading.
                rb.linearVelocity = GetHeadingVector() * currentSpeed;
            }


        }

        public float GetCurrentSpeed()
        {
            return currentSpeed;
        }

        public float GetHeadingDegrees()
        {
            // C# remainder keeps the sign, so 450 gives 90 and -90 stays -90.
            return heading % 360f;
        }

        public Vector2 GetHeadingVector()
        {
            return Tools.DegreeToVector2(heading);
        }

        public Vector2 GetAccelerationVector()
        {
            return GetHeadingVector() * acceleration;
        }

        public void SetDrift(bool _drift)
        {
            drift = _drift;
        }

        public void SetCurrentSpeed(float _speed)
        {
            currentSpeed = _speed;
        }

        public void SetSpeed(float _speed)
        {
            speed = _speed;
        }

        public void SetAcceleration(float _acceleration)
        {
            acceleration = _acceleration;
        }

        public void SetAngularSpeed(float _angularSpeed)
        {
            angularSpeed = _angularSpeed;
        }

        public void SetHeadingDegrees(float _heading)
        {
            // The heading field only picks up this rotation on the next FixedUpdate.
            rb.rotation = _heading;
        }

        public void SetHeadingVector(Vector2 _heading)
        {
            rb.rotation = Tools.Vector2ToDegree(_heading);
        }

        public static void Pause()
        {
            Debug.Log("Pause");
            freeze = true;
        }

        public static void Resume()
        {
            Debug.Log("Resume");
            freeze = false;
        }
    }
}
