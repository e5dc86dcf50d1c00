/*
 * Checks vendor listings, writing private fields through Example.Kit's Set and building listings
 * with Example.Scenes.Listing. Reset gives each listing the price at its own position in the
 * prices array and restores its count, both at setup and after a sale.
 */
using Systems.ItemSystem;
using Systems.ShopSystem;
using Xunit;
using static Example.Kit;
using static Example.Scenes;

namespace Game.Tests
{
    public class ShopRulesTests
    {
        [Fact]
        public void VendorInventoryPricesListingsByIndexAndResetRefillsTheStock()
        {
            var inventory = new VendorInventory();
            Set(inventory, "listings", new[] { Listing(ItemType.ICE, 5, 4), Listing(ItemType.METALS, 1, 2) });
            Set(inventory, "prices", new[] { 20, 35 });
            inventory.Reset();
            var listings = inventory.GetListings();

            Assert.Equal((20, 35), (listings[0].GetCost(), listings[1].GetCost()));
            Assert.Equal((4, 2), (listings[0].GetCount(), listings[1].GetCount()));
            // Removing 2 of the 4 units returns 10 and leaves 2.
            Assert.Equal(10, listings[0].RemoveAmount(2));
            Assert.Equal(2, listings[0].GetCount());

            inventory.Reset();
            // A second Reset refills the same listing objects to their starting count of 4.
            Assert.Equal(4, listings[0].GetCount());
        }

        [Fact]
        public void CanAffordNeedsTheCostTimesTheAmount()
        {
            var listing = Listing(ItemType.SPICE, 3, 1);
            listing.SetCost(30);

            // With a cost of 30, three units need 90: exactly 90 passes and 89 fails.
            Assert.True(listing.CanAfford(90, 3));
            Assert.False(listing.CanAfford(89, 3));
        }
    }
}
