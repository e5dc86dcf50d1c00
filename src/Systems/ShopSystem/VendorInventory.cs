/*
 * Holds a vendor's listings and a parallel list of prices, matched by index. GetListings applies
 * each price to the listing at the same position before handing listings out. Reset restocks them
 * all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Systems.ItemSystem;

namespace Systems.ShopSystem
{
    [Serializable]
    public class VendorInventory
    { 
        [SerializeField] private List<ShopListing> listings;
        [SerializeField] private List<int> prices;
    
        public List<ShopListing> GetListings()
        {
            // A mismatch logs a warning; listings past the last price are left out.
            if (listings.Count != prices.Count)
            {
                Debug.LogWarning("Unequal number of prices and listings");
            }
            
            // For example, with 3 listings and 2 prices, the first two get costs and i stops at 2.
            int i = 0;
            foreach (ShopListing listing in listings)
            {
                if (i == prices.Count) break;
                listing.SetCost(prices[i]);
                ++i;
            }
            // GetRange builds a new list, but it holds the same listing objects, so costs and
            // stock changes reach the stored listings.
            return listings.GetRange(0, i);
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
