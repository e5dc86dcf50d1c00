// Stand-in for Unity's API (Animator): only the members the game's scripts call; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    // Parameters are stored; nothing animates.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }
}
