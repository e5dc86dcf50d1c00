// Stand-in for Unity's API (physics 2D): only the members the game's scripts call; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    // Colliders are axis-aligned: the transform's rotation and scale are ignored.
    public abstract class Collider2D : Behaviour
    {
        private static int nextId;

        public bool isTrigger;
        public Vector2 offset;

        internal readonly int id = ++nextId;
        // The attached body as found at the start of the current physics step.
        internal Rigidbody2D body;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        // Fills results with the colliders in contact with this one at the last physics step.
        public int GetContacts(Collider2D[] results)
        {
            int count = 0;
            if (!enabled)
            {
                return 0;
            }
            foreach (Physics2D.Contact contact in Physics2D.contacts.Values)
            {
                if (count >= results.Length)
                {
                    break;
                }
                Collider2D other = null;
                if (ReferenceEquals(contact.a, this))
                {
                    other = contact.b;
                }
                else if (ReferenceEquals(contact.b, this))
                {
                    other = contact.a;
                }
                if (other != null)
                {
                    results[count++] = other;
                }
            }
            return count;
        }

        internal Physics2D.Shape GetShape()
        {
            Vector3 p = transform.position;
            Physics2D.Shape s = new Physics2D.Shape();
            s.cx = p.x + offset.x;
            s.cy = p.y + offset.y;
            Fill(ref s);
            return s;
        }

        internal abstract void Fill(ref Physics2D.Shape s);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override void Fill(ref Physics2D.Shape s)
        {
            s.circle = false;
            s.hx = System.Math.Abs(size.x) / 2f;
            s.hy = System.Math.Abs(size.y) / 2f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void Fill(ref Physics2D.Shape s)
        {
            s.circle = true;
            s.r = System.Math.Abs(radius);
            s.hx = s.r;
            s.hy = s.r;
        }
    }
}
