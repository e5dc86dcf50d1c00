// Stand-in for Unity's API (input): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public class InputActionMap
    {
        public string name;
#pragma warning disable CS0649 // set only by JsonUtility, from src/Data/InputActions.json
        [SerializeField] private List<InputAction> actions;
#pragma warning restore CS0649

        // Maps start enabled, as the project-wide actions do; "off" defaults to false even when
        // the JSON reader skips constructors.
        [NonSerialized] private bool off;

        public bool enabled
        {
            get { return !off; }
        }

        public void Enable()
        {
            off = false;
        }

        // Held actions are canceled as the map goes off.
        public void Disable()
        {
            if (actions != null)
            {
                foreach (InputAction action in actions)
                {
                    action.Release();
                }
            }
            off = true;
        }

        internal InputAction Find(string actionName)
        {
            if (actions == null)
            {
                return null;
            }
            foreach (InputAction action in actions)
            {
                if (action != null && string.Equals(action.name, actionName, StringComparison.OrdinalIgnoreCase))
                {
                    return action;
                }
            }
            return null;
        }

        internal void Resolve(bool reset = false)
        {
            if (actions == null)
            {
                return;
            }
            foreach (InputAction action in actions)
            {
                if (action != null)
                {
                    action.map = this;
                    if (reset) action.ResetState();
                }
            }
        }
    }
}
