using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The scenes of the build, each built in code as Unity would load it.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("Main Menu", BuildMainMenu);
            SceneManager.Register("Sen Salavan_Main Street", BuildMainStreet);
            SceneManager.Register("Sen Salavan_Market", BuildMarket);
            SceneManager.Register("Space", BuildSpace);
            SceneManager.Register("Dropdown Sample", BuildDropdownSample);
        }
    }
}
