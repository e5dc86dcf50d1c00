// Stand-in for Unity's API (core objects): only the members the game's scripts call; not Unity's code.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        protected Component()
        {
            gameObject = Engine.constructingOwner;
        }

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        /// <summary>
        /// Getter only: Unity's Component.tag can also be set, and setting it sets the tag of the
        /// GameObject.
        /// </summary>
        public string tag
        {
            get { return gameObject.tag; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInParent<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (this is MonoBehaviour behaviour)
                {
                    Engine.Refresh(behaviour);
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
    }

    // Messages (Awake, OnEnable, Start, Update...) are found by name through reflection; see Engine.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnabled;    // OnEnable ran and OnDisable has not yet
        internal bool started;
        internal bool startQueued;

        /// <summary>
        /// Takes only an IEnumerator, while Unity also has overloads that start a coroutine by its
        /// method name.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }
}
