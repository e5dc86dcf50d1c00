// Stand-in for Unity's API (UnityEngine.EventSystems): only the members the game's scripts call; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        // Enabled event systems, most recently enabled last.
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        private GameObject selected;

        public static EventSystem current
        {
            get
            {
                for (int i = enabledSystems.Count - 1; i >= 0; i--)
                {
                    EventSystem system = enabledSystems[i];
                    if (system != null && system.isActiveAndEnabled)
                    {
                        return system;
                    }
                }
                return null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected != null ? selected : null; }
        }

        // Selecting the object already selected does nothing; otherwise each active ISelectHandler
        // on the newly selected object gets OnSelect.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == this.selected)
            {
                return;
            }
            // The previously selected object gets no OnDeselect here, while Unity sends it before
            // selecting the new object.
            this.selected = selected;
            if (selected == null)
            {
                return;
            }
            BaseEventData eventData = new BaseEventData(this);
            foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
            {
                Behaviour behaviour = handler as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                handler.OnSelect(eventData);
            }
        }

        private void OnEnable()
        {
            enabledSystems.Remove(this);
            enabledSystems.Add(this);
        }

        private void OnDisable()
        {
            enabledSystems.Remove(this);
        }
    }
}
