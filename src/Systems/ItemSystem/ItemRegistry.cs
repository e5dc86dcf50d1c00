/*
 * Asset that holds the list of item definitions and looks them up by ItemType.
 */
using UnityEngine;

namespace Systems.ItemSystem
{
    [CreateAssetMenu(fileName = "NewItemRegistry", menuName = "ItemRegistry", order = 0)]
    public class ItemRegistry : ScriptableObject
    {
        public ItemData[] itemData;

        /// <summary>
        /// Searches the array in order and returns the first entry with a matching type. If nothing
        /// matches, it logs a warning and returns null.
        /// </summary>
        public ItemData GetItemData(ItemType type) //IMPORTANT: finds and returns ItemData that matches type
        {
            foreach (ItemData itemData in itemData)
            {
                if (itemData.GetItemType() == type)
                {
                    return itemData;
                }
            }
            Debug.LogWarning($"{type} Not Found In Registry");
            return null;
        }
    }
}
