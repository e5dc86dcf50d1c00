// Stand-in for Unity's API (UnityEngine.Events): only the members the game's scripts call; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            // A copy, so listeners added or removed while invoking take effect next time.
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
