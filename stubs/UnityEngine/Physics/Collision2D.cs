// Stand-in for Unity's API (physics 2D): only the members the game's scripts call; not Unity's code.

namespace UnityEngine
{
    // Describes the other side of a collision, as seen by the object receiving the message.
    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        // The other body's velocity less this one's, taken before the push-out.
        public Vector2 relativeVelocity { get; internal set; }
    }
}
