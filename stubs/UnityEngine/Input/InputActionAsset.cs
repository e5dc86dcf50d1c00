// Stand-in for Unity's API (input): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
#pragma warning disable CS0649 // set only by JsonUtility, from src/Data/InputActions.json
        [SerializeField] private List<InputActionMap> maps;
#pragma warning restore CS0649

        // name is "Map/Action" or just "Action" (first match over the maps in order).
        public InputAction FindAction(string name, bool throwIfNotFound = false)
        {
            Resolve();
            InputAction found = null;
            if (name != null && maps != null)
            {
                int slash = name.IndexOf('/');
                if (slash >= 0)
                {
                    InputActionMap map = FindMap(name.Substring(0, slash));
                    if (map != null)
                    {
                        found = map.Find(name.Substring(slash + 1));
                    }
                }
                else
                {
                    foreach (InputActionMap map in maps)
                    {
                        if (map == null)
                        {
                            continue;
                        }
                        found = map.Find(name);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + name + "' in input action asset '" + this.name + "'", nameof(name));
            }
            return found;
        }

        public InputActionMap FindActionMap(string name, bool throwIfNotFound = false)
        {
            Resolve();
            InputActionMap found = FindMap(name);
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action map '" + name + "' in input action asset '" + this.name + "'", nameof(name));
            }
            return found;
        }

        private InputActionMap FindMap(string name)
        {
            if (name == null || maps == null)
            {
                return null;
            }
            foreach (InputActionMap map in maps)
            {
                if (map != null && string.Equals(map.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return map;
                }
            }
            return null;
        }

        // Tells every action its map (the JSON reader only fills the serialized fields).
        // Set as the project-wide asset (reset), its actions also start released, as at the start of a run.
        internal void Resolve(bool reset = false)
        {
            if (maps == null)
            {
                return;
            }
            foreach (InputActionMap map in maps)
            {
                if (map != null)
                {
                    map.Resolve(reset);
                }
            }
        }
    }
}
