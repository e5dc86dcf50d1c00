/*
 * Identifies ship kinds: the player's ship, several enemy types, their prefixed variants, and a
 * TEST entry.
 */
namespace WorldObjects.Space.Ships
{
    public enum ShipID
    {
        PLAYER_SHIP,
        SCOUT,
        STRIKER,
        SENTRY,
        STALKER,
        SHIELDER,
        SEEKER,
        STINGER,
        SNIPER,
        NOBEL_STRIKER,
        NOBEL_SENTRY,
        TELLER_STRIKER,
        TELLER_SENTRY,
        NOBEL_STALKER,
        TEST
    }
}
