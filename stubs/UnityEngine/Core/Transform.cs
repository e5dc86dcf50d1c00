// Stand-in for Unity's API (transforms): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Rotations are about z only. World position = parent's position + parent's rotation applied
    // to localPosition.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 local = Vector3.zero;
        internal float localAngle;

        internal float WorldAngle => parentTransform is null ? localAngle : parentTransform.WorldAngle + localAngle;

        public Vector3 position
        {
            // Scale plays no part in this stub: unlike Unity, a parent's scale never multiplies
            // the local position.
            get
            {
                if (parentTransform is null)
                {
                    return local;
                }
                return parentTransform.position + Rotate(local, parentTransform.WorldAngle);
            }
            set
            {
                if (parentTransform is null)
                {
                    local = value;
                }
                else
                {
                    local = Rotate(value - parentTransform.position, -parentTransform.WorldAngle);
                }
            }
        }

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, WorldAngle); }
            // Only the z Euler angle of the value is kept, while Unity keeps the whole 3D
            // rotation.
            set { localAngle = value.eulerAngles.z - (parentTransform is null ? 0f : parentTransform.WorldAngle); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Engine.Reparent(this, parent, worldPositionStays);
        }

        // A direct child by name (inactive ones too); "a/b" walks down.
        public Transform Find(string childName)
        {
            Transform current = this;
            foreach (string part in childName.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        // Moves in the transform's own rotation.
        public void Translate(Vector3 translation)
        {
            position += Rotate(translation, WorldAngle);
        }

        internal static Vector3 Rotate(Vector3 v, float degrees)
        {
            if (degrees == 0f)
            {
                return v;
            }
            double r = degrees * Math.PI / 180.0;
            double c = Math.Cos(r);
            double s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        // Used when a RectTransform replaces a plain Transform on the same object.
        internal virtual void TakeOver(Transform old)
        {
            parentTransform = old.parentTransform;
            if (parentTransform is not null)
            {
                int index = parentTransform.children.IndexOf(old);
                parentTransform.children[index] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
            old.children.Clear();
            CopyPose(old);
        }

        internal virtual void CopyPose(Transform source)
        {
            local = source.local;
            localAngle = source.localAngle;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// rect is built from sizeDelta alone, with anchors and pivot ignored, while in Unity its
        /// size equals sizeDelta only when the anchors meet.
        /// </summary>
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // Centred on the pivot.
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);

        internal override void CopyPose(Transform source)
        {
            base.CopyPose(source);
            if (source is RectTransform rt)
            {
                sizeDelta = rt.sizeDelta;
            }
        }
    }
}
