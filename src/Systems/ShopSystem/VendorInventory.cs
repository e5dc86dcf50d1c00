using System;
using System.Collections.Generic;
using UnityEngine;
using Systems.ItemSystem;

namespace Systems.ShopSystem
{
    /// <summary>
    /// Pairs listings with prices by index.
    /// </summary>
    [Serializable]
    public class VendorInventory
    { 
        [SerializeField] private List<ShopListing> listings;
        [SerializeField] private List<int> prices;
    
        public List<ShopListing> GetListings()
        {
            // A mismatch only logs a warning; fewer prices than listings will still index out of
            // range in the loop.
            if (listings.Count != prices.Count)
            {
                Debug.LogWarning("Unequal number of prices and listings");
            }
            
            int i = 0;
            foreach (ShopListing listing in listings)
            {
                listing.SetCost(prices[i]);
                ++i;
            }
            return listings;
         }

        public void Reset()
        {
            foreach (ShopListing listing in listings)
            {
                listing.Reset();
            }
        }
    }
}
