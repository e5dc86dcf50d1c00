/*
 * Holds one vendor entry: which item is sold, how many items each purchase unit grants, and the
 * stock, which refills to maxCount. The cost is not serialized. VendorInventory sets it from its
 * own price list, and the count stays zero until Reset runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Systems.ItemSystem;

namespace Systems.ShopSystem
{
    [Serializable]
    public class ShopListing
    {
        [SerializeField] private ItemType item;
        [SerializeField] private int multiplier = 1;
        [SerializeField] private int maxCount;
        
        private int cost;
        private int count;

        public bool CanAfford(int money, int amount = 1)
        {
            // Compares the money against the price of the whole amount. For example, a cost of 30
            // with 2 units needs at least 60.
            return money >= (cost * amount);
        }

        public int GetCount() { return count; }
        public int GetMultiplier() { return multiplier; }
        public int GetCost() { return cost; }
        public ItemType GetItem() { return item; }

        public void SetCost(int _cost) { cost = _cost; }
        /// <summary>
        /// Lowers stock by units but returns items granted. For example, removing 2 units at
        /// multiplier 5 reduces count by 2 and returns 10. Stock is not checked here.
        /// </summary>
        public int RemoveAmount(int amount)
        {
            Debug.Log("Removing " + amount + "units");
            count -= amount;
            return amount * multiplier;
        }

        public void Reset() { count = maxCount; }

    }
}
