namespace Systems.AudioSystem
{
    public enum AudioID
    {
        /// <summary>
        /// Fallback entry returned when an ID is missing from the registry. It must be listed
        /// there.
        /// </summary>
        NULL, // null sound
        UI_BUTTON_SELECT, // plays every time a button is selected
        UI_DELETE_WARNING, // warns the user of deleting save file
        UI_DELETE, // sound when the user deletes a file
        UI_PAUSE, // sound plays when the game is paused
        UI_PLAY, // sound plays whenever the game is unpaused
        UI_LOAD, // sound played when the user presses load file
        UI_QUIT, // sound played when the user presses "quit game"
        OST_MAIN_THEME, // main theme of the game, music when user in main menu
        OST_MARTOS_PELAGOS,   // music while inside the supply station
        /// <summary>
        /// Registry entries store these names as text, so renaming a member breaks every entry that
        /// uses it.
        /// </summary>
        OST_MARTOS_PELAGOS_LOOP,
        SFX_NUPEK_VOICE, // babbling sounds of the nupek
        SFX_SHOOT, // sound when the character sprite shoots
        SFX_AMMO_DEPLETED, // sound when the character tries to shoot when they have no ammo
        SFX_PLATFORM_STOP, // sound played when the player completes the platforming game at martos
        SFX_PLATFORM_HOVER, // sound played when the platform is moving vertically
        SFX_FOOTSTEP, // simple footstep sound
        SFX_JUMP, // sound of a jump
        ENV_SS_RAIN
    }
}
