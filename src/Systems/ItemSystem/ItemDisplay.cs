/*
 * Shows changes in item counts as pop-up indicators. For a single change, it takes the first idle
 * ItemIndicator from the pool and gets the item's sprite from the registry. The pop-up is coloured
 * by the sign of the change. A whole stock addition is replayed as single changes in a coroutine,
 * a quarter second apart. Each old count comes from the snapshot inventory passed in.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine.InputSystem;
using System.Collections;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

namespace Systems.ItemSystem
{
    public class ItemDisplay : MonoBehaviour
    {
        [SerializeField] List<ItemIndicator> itemIndicators;
        [SerializeField] Color increaseColor;
        [SerializeField] Color decreaseColor;

        [SerializeField] ItemRegistry itemRegistry;

        /// <summary>
        /// Returns null when every indicator is still inside its display window.
        /// </summary>
        ItemIndicator GetIndicator()
        {
            foreach (ItemIndicator indicator in itemIndicators)
            {
                if (!indicator.IsActive()) { return indicator; } //returns first inactive displayIndicator
            }
            return null;
        }

        /// <summary>
        /// oldValue is the count before the change; the sign of increaseValue chooses the increase
        /// or decrease colour. With every indicator busy the pop-up is skipped.
        /// </summary>
        public void Display(ItemType _type, int oldValue, int increaseValue)
        {
            Debug.Log("Displaying stock item addition of" + increaseValue.ToString());
            if (increaseValue != 0)
            {
                Debug.Log(GetIndicator() == null);
                Debug.Log(itemRegistry.GetItemData(_type).GetSprite() == null);
                GetIndicator()?.Show(itemRegistry.GetItemData(_type).GetSprite(), increaseValue > 0 ? increaseColor : decreaseColor, oldValue, increaseValue);
            }
            else
            {
                Debug.LogWarning("0x " + _type.ToString() + "was added to PlayerInventory");
            }
        }

        public void Display(Inventory oldInventory, SerializedDictionary<ItemType, int> increaseStock) //plays out indicators sequentially
        {
            StartCoroutine(DisplayStockDelay(oldInventory, increaseStock));
        }
        private IEnumerator DisplayStockDelay(Inventory oldInventory, SerializedDictionary<ItemType, int> increaseStock)
        {
            foreach (KeyValuePair<ItemType, int> entry in increaseStock)
            {
                // GetItemCount adds a zero entry for a type that is missing, so an item absent
                // from the snapshot counts up from 0. For example, old 0 and +3 ends at x3.
                Display(entry.Key, oldInventory.GetItemCount(entry.Key), entry.Value);
                // The first pop-up shows at once and the wait comes after each one, so three
                // entries start at 0, 0.25 and 0.5 seconds.
                yield return new WaitForSeconds(0.25f);
            }
        }


    }
}
