// Stand-in for Unity's API (values): only the members the game's scripts call; not Unity's code.
using System;
using System.Globalization;

namespace UnityEngine
{
    // Rotations in this game are about z only: x and y stay 0, z = sin(angle/2), w = cos(angle/2).
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Only the z angle is kept.
        public static Quaternion Euler(float x, float y, float z)
        {
            double half = z * Mathf.Deg2Rad * 0.5;
            return new Quaternion(0f, 0f, (float)Math.Sin(half), (float)Math.Cos(half));
        }

        // The z angle in degrees, in [0, 360).
        internal float ZAngle
        {
            get
            {
                if (z == 0f && w == 0f)
                {
                    return 0f;
                }
                float a = (float)(2.0 * Math.Atan2(z, w) * Mathf.Rad2Deg);
                a %= 360f;
                if (a < 0f)
                {
                    a += 360f;
                }
                if (a >= 359.99995f)
                {
                    a = 0f;
                }
                return a;
            }
        }

        public Vector3 eulerAngles
        {
            get => new Vector3(0f, 0f, ZAngle);
        }

        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }
}
