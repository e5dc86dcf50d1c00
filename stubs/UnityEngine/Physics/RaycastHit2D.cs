// Stand-in for Unity's API (physics 2D): only the members the game's scripts call; not Unity's code.

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }

        // The hit body's transform if the collider has one, else the collider's own.
        public Transform transform
        {
            get
            {
                if (collider == null)
                {
                    return null;
                }
                Rigidbody2D rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
