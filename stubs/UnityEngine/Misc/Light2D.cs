// Stand-in for Unity's API (UnityEngine.Rendering.Universal): only the members the game's scripts call; not Unity's code.

namespace UnityEngine.Rendering.Universal
{
    // The scripts only find it and switch its object on and off.
    public class Light2D : MonoBehaviour
    {
    }
}
