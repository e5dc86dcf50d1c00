// Stand-in for Unity's API (core objects): only the members the game's scripts call; not Unity's code.
namespace UnityEngine
{
    // A destroyed object compares equal to null and converts to false.
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            // A destroyed object's name is still returned here, while Unity throws a
            // MissingReferenceException for it.
            get
            {
                if (this is Component c && c.gameObject is not null)
                {
                    return c.gameObject.name;
                }
                return objectName;
            }
            set
            {
                if (this is Component c && c.gameObject is not null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o is not null && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Destroyed at the end of the frame in which t (scaled seconds) has passed.
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.DontDestroyOnLoad(target);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }
    }
}
