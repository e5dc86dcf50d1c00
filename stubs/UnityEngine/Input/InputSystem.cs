// Stand-in for Unity's API (input): only the members the game's scripts call; not Unity's code.

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private static InputActionAsset projectActions;

        // The project-wide actions asset; the start sets it after loading it from JSON.
        public static InputActionAsset actions
        {
            get { return projectActions; }
            set
            {
                projectActions = value;
                if (value != null)
                {
                    value.Resolve(true);
                }
            }
        }
    }
}
