// Stand-in for Unity's API (core objects): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool prefabRoot;      // set by Engine.Prefab: this object and its children are a prefab
        internal bool pending;         // made while a scene is built or a copy is made: no messages yet
        internal bool destroying;
        internal Engine.SceneData scene;

        public GameObject(string name)
        {
            this.name = name;
            CreateComponent(typeof(Transform));
            Engine.Register(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelfValue && (parent is null || parent.gameObject.activeInHierarchy);
            }
        }

        internal bool IsPrefab
        {
            get
            {
                Transform t = transform;
                while (t.parentTransform is not null)
                {
                    t = t.parentTransform;
                }
                return t.gameObject.prefabRoot;
            }
        }

        public void SetActive(bool value)
        {
            Engine.SetActive(this, value);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transform;
            }
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    CreateComponent(typeof(RectTransform));
                }
                return transform;
            }
            Component c = CreateComponent(type);
            if (c is MonoBehaviour behaviour)
            {
                Engine.Added(behaviour);
            }
            return c;
        }

        // Makes the component (its constructor sees this as its gameObject) without any message.
        // A RectTransform takes the place of the plain Transform.
        internal Component CreateComponent(Type type)
        {
            GameObject previous = Engine.constructingOwner;
            Engine.constructingOwner = this;
            Component c;
            try
            {
                // A script with no parameterless constructor is made without running one.
                c = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? (Component)Activator.CreateInstance(type, true)
                    : (Component)RuntimeHelpers.GetUninitializedObject(type);
                // The engine's own state starts as Unity's does: a new behaviour is enabled.
                if (c is Behaviour behaviour) behaviour.enabledValue = true;
            }
            finally
            {
                Engine.constructingOwner = previous;
            }
            c.gameObject = this;
            if (c is Transform t)
            {
                if (transform is not null)
                {
                    t.TakeOver(transform);
                    components[0] = t;
                }
                else
                {
                    components.Insert(0, t);
                }
                transform = t;
            }
            else
            {
                components.Add(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Self first, then children depth-first; inactive objects only when asked.
        // Looks at the object itself, then at its children that are active (or all of them).
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform.children)
            {
                if (!includeInactive && !child.gameObject.activeSelf)
                {
                    continue;
                }
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        // Self first, then each parent up to the root.
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t is not null; t = t.parentTransform)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }
}
