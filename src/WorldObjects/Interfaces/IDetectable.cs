/*
 * Exposes a size and a tag for objects that can be detected.
 */
namespace WorldObjects.Interfaces
{
    public interface IDetectable
    {
        float GetSize();
        string GetTag();
    }
}
