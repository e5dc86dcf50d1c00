/*
 * Names the item categories as enum values.
 */
namespace Systems.ItemSystem
{
    public enum ItemType
    {
        IYRA,
        HARD_DRIVES,
        ICE,
        METALS,
        SPICE,
        TERRAN_BARLEY,
        SYNTHETICS
    }
}
