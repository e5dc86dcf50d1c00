/*
 * The channel a clip plays on; AudioManager maps each value to one AudioSource.
 */
namespace Systems.AudioSystem
{
    public enum AudioType
    {
        UI,
        SFX,
        OST,
        ENV
    }
}
