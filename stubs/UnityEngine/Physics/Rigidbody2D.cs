// Stand-in for Unity's API (physics 2D): only the members the game's scripts call; not Unity's code.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    // The transform is the truth: position and rotation read and write it.
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float angularVelocity;
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        // Velocity at the start of the current physics step (before the push-out).
        internal Vector2 stepVelocity;

        // Kept so rotation can run past 360 as the scripts expect; re-read when the transform turns.
        private float angle;

        public Vector2 position
        {
            get
            {
                Vector3 p = transform.position;
                return new Vector2(p.x, p.y);
            }
            set
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
            }
        }

        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                float diff = (z - angle) % 360f;
                if (diff < 0)
                {
                    diff += 360f;
                }
                if (diff > 0.01f && diff < 359.99f)
                {
                    angle = z;
                }
                return angle;
            }
            set
            {
                angle = value;
                transform.rotation = Quaternion.Euler(0f, 0f, value);
            }
        }
    }
}
