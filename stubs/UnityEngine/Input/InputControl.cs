// Stand-in for Unity's API (input): only the members the game's scripts call; not Unity's code.

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        private readonly string display;

        internal InputControl(string displayName)
        {
            display = displayName;
        }

        public string displayName
        {
            get { return display; }
        }
    }
}
