/*
 * Lists the three top-level modes the game can be in.
 */
namespace GameSystem
{
    public enum GameState
    {
        MAIN_MENU,
        PAUSED,
        PLAYING
    }
}
