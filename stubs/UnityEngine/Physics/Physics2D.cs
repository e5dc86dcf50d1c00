// Stand-in for Unity's API (physics 2D): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Colliders this close count as touching, so a body resting on the ground keeps its contact.
        private const float TouchDistance = 0.01f;
        // Overlaps smaller than this are not pushed out.
        private const float Slop = 0.00001f;
        private const int IgnoreRaycastLayer = 2;

        internal struct Shape
        {
            public bool circle;
            public float cx, cy, hx, hy, r;
        }

        internal class Contact
        {
            public Collider2D a, b;
            public GameObject aObject, bObject, aBodyObject, bBodyObject;
            public Rigidbody2D aBody, bBody;
            public bool trigger;
        }

        // Pairs in contact at the last step, keyed by the two collider ids.
        internal static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = len > 1e-9f ? direction.x / len : 0f;
            float dy = len > 1e-9f ? direction.y / len : 0f;
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in LiveColliders())
            {
                // Triggers are always skipped here, while Unity's Raycast hits them as long as
                // Physics2D.queriesHitTriggers is true, which is its default.
                if (c.isTrigger || c.gameObject.layer == IgnoreRaycastLayer)
                {
                    continue;
                }
                float t = RayShape(origin.x, origin.y, dx, dy, c.GetShape());
                if (t >= 0f && t <= distance && t < bestT)
                {
                    bestT = t;
                    // Only collider, distance and point are filled in, so normal and the other
                    // fields keep their defaults, while Unity sets them.
                    best = new RaycastHit2D();
                    best.collider = c;
                    best.distance = t;
                    best.point = new Vector2(origin.x + dx * t, origin.y + dy * t);
                }
            }
            return best;
        }

        // One physics step, called by the Engine after FixedUpdate.
        internal static void Step(float dt)
        {
            HashSet<GameObject> live = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject go in new List<GameObject>(Engine.Objects))
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                live.Add(go);
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (rb != null && rb.simulated)
                {
                    bodies.Add(rb);
                }
            }

            // Move the bodies by their velocities.
            foreach (Rigidbody2D rb in bodies)
            {
                rb.stepVelocity = rb.linearVelocity;
                if (rb.bodyType == RigidbodyType2D.Static)
                {
                    continue;
                }
                // Velocity alone moves a body in this stub, with no gravity, drag or mass, unlike
                // a dynamic body in Unity.
                if (rb.linearVelocity.x != 0f || rb.linearVelocity.y != 0f)
                {
                    Vector2 p = rb.position;
                    rb.position = new Vector2(p.x + rb.linearVelocity.x * dt, p.y + rb.linearVelocity.y * dt);
                }
                if (rb.angularVelocity != 0f)
                {
                    rb.rotation = rb.rotation + rb.angularVelocity * dt;
                }
            }

            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject go in live)
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c == null || !c.enabled)
                    {
                        continue;
                    }
                    c.body = c.attachedRigidbody;
                    if (c.body != null && !c.body.simulated)
                    {
                        continue;
                    }
                    colliders.Add(c);
                }
            }

            PushOut(bodies, colliders);
            UpdateContacts(colliders, live);
        }

        // Push each dynamic body out of static geometry (solid colliders with no body or a
        // kinematic/static one), largest overlap first, along the axis of least overlap.
        private static void PushOut(List<Rigidbody2D> bodies, List<Collider2D> colliders)
        {
            // Only colliders with no body or a non-dynamic one count as solid, so two dynamic
            // bodies are never pushed apart, while Unity separates them too.
            List<Collider2D> solids = new List<Collider2D>();
            foreach (Collider2D c in colliders)
            {
                if (!c.isTrigger && (c.body == null || c.body.bodyType != RigidbodyType2D.Dynamic))
                {
                    solids.Add(c);
                }
            }
            if (solids.Count == 0)
            {
                return;
            }
            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.bodyType != RigidbodyType2D.Dynamic)
                {
                    continue;
                }
                List<Collider2D> own = new List<Collider2D>();
                foreach (Collider2D c in colliders)
                {
                    if (!c.isTrigger && ReferenceEquals(c.body, rb))
                    {
                        own.Add(c);
                    }
                }
                if (own.Count == 0)
                {
                    continue;
                }
                for (int iteration = 0; iteration < 8; iteration++)
                {
                    float bestArea = -1f, pushX = 0f, pushY = 0f;
                    foreach (Collider2D mine in own)
                    {
                        Shape a = mine.GetShape();
                        foreach (Collider2D other in solids)
                        {
                            if (ReferenceEquals(other.body, rb))
                            {
                                continue;
                            }
                            Shape b = other.GetShape();
                            if (Gap(a, b) >= -Slop)
                            {
                                continue;
                            }
                            float ox = a.hx + b.hx - Math.Abs(a.cx - b.cx);
                            float oy = a.hy + b.hy - Math.Abs(a.cy - b.cy);
                            if (ox <= Slop || oy <= Slop)
                            {
                                continue;
                            }
                            float area = ox * oy;
                            if (area <= bestArea)
                            {
                                continue;
                            }
                            bestArea = area;
                            if (ox < oy)
                            {
                                pushX = a.cx >= b.cx ? ox : -ox;
                                pushY = 0f;
                            }
                            else
                            {
                                pushX = 0f;
                                pushY = a.cy >= b.cy ? oy : -oy;
                            }
                        }
                    }
                    if (bestArea < 0f)
                    {
                        break;
                    }
                    Vector2 p = rb.position;
                    rb.position = new Vector2(p.x + pushX, p.y + pushY);
                    Vector2 v = rb.linearVelocity;
                    if (pushX > 0f && v.x < 0f || pushX < 0f && v.x > 0f)
                    {
                        rb.linearVelocity = new Vector2(0f, v.y);
                    }
                    else if (pushY > 0f && v.y < 0f || pushY < 0f && v.y > 0f)
                    {
                        rb.linearVelocity = new Vector2(v.x, 0f);
                    }
                }
            }
        }

        // Find the pairs in contact now, then raise Enter, Stay and Exit on both sides.
        private static void UpdateContacts(List<Collider2D> colliders, HashSet<GameObject> live)
        {
            int n = colliders.Count;
            Shape[] shapes = new Shape[n];
            for (int i = 0; i < n; i++)
            {
                shapes[i] = colliders[i].GetShape();
            }

            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            List<Contact> entered = new List<Contact>();
            List<Contact> stayed = new List<Contact>();
            List<Contact> exited = new List<Contact>();
            for (int i = 0; i < n; i++)
            {
                Collider2D a = colliders[i];
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D b = colliders[j];
                    // Any pair with a body on at least one side is reported, while Unity by
                    // default reports no non-trigger contact between a kinematic body and a static
                    // or kinematic one.
                    if (a.body == null && b.body == null || ReferenceEquals(a.body, b.body))
                    {
                        continue;
                    }
                    if (Gap(shapes[i], shapes[j]) > TouchDistance)
                    {
                        continue;
                    }
                    long key = Key(a, b);
                    Contact contact;
                    if (contacts.TryGetValue(key, out contact))
                    {
                        stayed.Add(contact);
                    }
                    else
                    {
                        contact = new Contact();
                        contact.a = a;
                        contact.b = b;
                        contact.trigger = a.isTrigger || b.isTrigger;
                        entered.Add(contact);
                    }
                    contact.aBody = a.body;
                    contact.bBody = b.body;
                    contact.aObject = a.gameObject;
                    contact.bObject = b.gameObject;
                    contact.aBodyObject = a.body != null ? a.body.gameObject : null;
                    contact.bBodyObject = b.body != null ? b.body.gameObject : null;
                    now[key] = contact;
                }
            }
            foreach (KeyValuePair<long, Contact> pair in contacts)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    exited.Add(pair.Value);
                }
            }
            contacts = now;

            foreach (Contact c in entered)
            {
                Raise(c, "Enter", live);
            }
            foreach (Contact c in stayed)
            {
                Raise(c, "Stay", live);
            }
            foreach (Contact c in exited)
            {
                Raise(c, "Exit", live);
            }
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            long lo = Math.Min(a.id, b.id);
            long hi = Math.Max(a.id, b.id);
            return (lo << 32) | hi;
        }

        private static void Raise(Contact c, string phase, HashSet<GameObject> live)
        {
            string message = (c.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            RaiseSide(message, c.trigger, c.aObject, c.aBodyObject, c.aBody, c.b, c.bObject, c.bBody, live);
            RaiseSide(message, c.trigger, c.bObject, c.bBodyObject, c.bBody, c.a, c.aObject, c.aBody, live);
        }

        private static void RaiseSide(string message, bool trigger, GameObject self, GameObject selfBodyObject,
            Rigidbody2D selfBody, Collider2D other, GameObject otherObject, Rigidbody2D otherBody, HashSet<GameObject> live)
        {
            object arg = other;
            if (!trigger)
            {
                Vector2 mine = selfBody != null ? selfBody.stepVelocity : new Vector2(0f, 0f);
                Vector2 theirs = otherBody != null ? otherBody.stepVelocity : new Vector2(0f, 0f);
                // Only gameObject and relativeVelocity are set, while Unity's Collision2D also
                // carries collider, rigidbody, contacts and more.
                Collision2D collision = new Collision2D();
                collision.gameObject = otherObject;
                collision.relativeVelocity = new Vector2(theirs.x - mine.x, theirs.y - mine.y);
                arg = collision;
            }
            Deliver(self, message, arg, live);
            if (selfBodyObject != null && !ReferenceEquals(selfBodyObject, self))
            {
                Deliver(selfBodyObject, message, arg, live);
            }
        }

        private static void Deliver(GameObject go, string message, object arg, HashSet<GameObject> live)
        {
            if (go != null && live.Contains(go) && go.activeInHierarchy)
            {
                Engine.Send(go, message, arg);
            }
        }

        private static IEnumerable<Collider2D> LiveColliders()
        {
            foreach (GameObject go in new List<GameObject>(Engine.Objects))
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c == null || !c.enabled)
                    {
                        continue;
                    }
                    Rigidbody2D rb = c.attachedRigidbody;
                    if (rb != null && !rb.simulated)
                    {
                        continue;
                    }
                    yield return c;
                }
            }
        }

        // Distance between two shapes; zero when touching, negative when overlapping. For two
        // boxes it is the larger of the gaps along x and y.
        private static float Gap(Shape a, Shape b)
        {
            if (a.circle && b.circle)
            {
                float dx = a.cx - b.cx, dy = a.cy - b.cy;
                return (float)Math.Sqrt(dx * dx + dy * dy) - a.r - b.r;
            }
            if (!a.circle && !b.circle)
            {
                float gx = Math.Abs(a.cx - b.cx) - a.hx - b.hx;
                float gy = Math.Abs(a.cy - b.cy) - a.hy - b.hy;
                return Math.Max(gx, gy);
            }
            Shape box = a.circle ? b : a;
            Shape circle = a.circle ? a : b;
            float px = Math.Max(box.cx - box.hx, Math.Min(circle.cx, box.cx + box.hx));
            float py = Math.Max(box.cy - box.hy, Math.Min(circle.cy, box.cy + box.hy));
            float ex = circle.cx - px, ey = circle.cy - py;
            float outside = (float)Math.Sqrt(ex * ex + ey * ey);
            if (outside > 0f)
            {
                return outside - circle.r;
            }
            // The centre is inside the box: negative by the distance to the nearest edge.
            float inside = Math.Min(box.hx - Math.Abs(circle.cx - box.cx), box.hy - Math.Abs(circle.cy - box.cy));
            return -inside - circle.r;
        }

        // Distance along the (unit) ray to the shape, 0 if the origin is inside, -1 if missed.
        private static float RayShape(float ox, float oy, float dx, float dy, Shape s)
        {
            if (s.circle)
            {
                float mx = ox - s.cx, my = oy - s.cy;
                float c = mx * mx + my * my - s.r * s.r;
                if (c <= 0f)
                {
                    return 0f;
                }
                float b = mx * dx + my * dy;
                if (b >= 0f)
                {
                    return -1f;
                }
                float disc = b * b - c;
                if (disc < 0f)
                {
                    return -1f;
                }
                return -b - (float)Math.Sqrt(disc);
            }
            if (Math.Abs(ox - s.cx) <= s.hx && Math.Abs(oy - s.cy) <= s.hy)
            {
                return 0f;
            }
            float tmin = 0f, tmax = float.PositiveInfinity;
            if (!Slab(ox, dx, s.cx - s.hx, s.cx + s.hx, ref tmin, ref tmax)
                || !Slab(oy, dy, s.cy - s.hy, s.cy + s.hy, ref tmin, ref tmax))
            {
                return -1f;
            }
            return tmin;
        }

        private static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            if (t1 > t2)
            {
                float t = t1;
                t1 = t2;
                t2 = t;
            }
            tmin = Math.Max(tmin, t1);
            tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }
    }
}
