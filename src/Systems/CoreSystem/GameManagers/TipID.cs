/*
 * Identifies which control tip GameManager.ShowTip displays.
 */
namespace Systems.CoreSystem.GameManagers
{
    public enum TipID
    {
        ARROW_KEY,
        SPACE_BAR,
        ENTER_KEY,
        JOYSTICK
    }

}
