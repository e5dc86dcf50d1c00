/*
 * Drives one pooled button in the buy screen. SetListing binds it to a listing and fills in name,
 * cost and sprite from the parent ShopDisplay's item registry. Each frame it recolors itself from
 * stock and from the player's balance. A click runs Buy, which checks stock and then
 * affordability, changes the player's inventory and raises one of three events that the vendor
 * listens to.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Systems.ItemSystem;

namespace Systems.ShopSystem
{
    public class ShopSlot : MonoBehaviour
    {
        /// <summary>
        /// Units bought per click. Both the stock taken and the money charged scale with this
        /// value.
        /// </summary>
        private int purchaseAmount = 1;

        [SerializeField] private TMP_Text listingText;
        [SerializeField] private TMP_Text quantityText;
        [SerializeField] private TMP_Text costText;
        [SerializeField] private Image itemImage;
        [SerializeField] private Image iyraIcon;

        private Button button;
        /// <summary>
        /// Found in the parent hierarchy, so a slot has to sit under a ShopDisplay.
        /// </summary>
        private ShopDisplay shopDisplay;
        private ShopListing listing;
        private ItemType listedItemType;
        private ItemData listedItemData;

        public event EventHandler OnCantAfford;
        public event EventHandler OnNoStock;
        public event EventHandler OnBuy;
        public delegate void EventHandler();

        // One must watch the subscribe and unsubscribe here incase of Game Object Pooling
        // because this object is often deactivated, and so it keeps the OnBuy subscriptions
        // even when it un-fires
        private void OnEnable()
        {
            // Uses the button cached in Awake, which runs before the first OnEnable.
            button.onClick.AddListener(Buy);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(Buy);
        }

        private void Awake()
        {
            shopDisplay = GetComponentInParent<ShopDisplay>();
            button = gameObject.GetComponent<Button>();
        }

        /// <summary>
        /// Refreshes every frame while active. This relies on SetListing having run, and Show does
        /// that before any slot is activated.
        /// </summary>
        private void Update()
        {
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            quantityText.text = listing.GetCount().ToString();
            Color inStock = listing.GetCount() > 0 ? Color.white : Color.grey;
            // The expensive color marks listings the player can't afford even one unit of.
            // Otherwise cost and icon use the same white or grey as the stock state.
            Color canAfford = listing.CanAfford(shopDisplay.GetPlayerIyra()) ? inStock : shopDisplay.GetExpensiveColor();

            button.image.color = inStock;
            itemImage.color = inStock;
            quantityText.color = inStock;

            iyraIcon.color = canAfford;
            costText.color = canAfford;
        }

        private void Buy()
        {
            if (listing.GetCount() > 0)
            {
                if (listing.CanAfford(shopDisplay.GetPlayerIyra(), purchaseAmount))
                {
                    // The player receives items at the listing multiplier but pays cost per unit.
                    // For example, at cost 30 and purchaseAmount 2, 60 IYRA is removed however
                    // many items the multiplier grants.
                    shopDisplay.GetPlayerInventory().AddStockItem(listedItemType, listing.RemoveAmount(purchaseAmount));
                    shopDisplay.GetPlayerInventory().AddStockItem(ItemType.IYRA, - (purchaseAmount * listing.GetCost()));
                    OnBuy?.Invoke();
                }
                else
                {
                    OnCantAfford?.Invoke();
                }
            }
            else
            {
                OnNoStock?.Invoke();
            }
        }

        public ItemData GetListedItemData() { return listedItemData; }
        
        public string GetMultiplierText() 
        { 
            return (listing.GetMultiplier() > 1) ? "x" + listing.GetMultiplier() : ""; 
        }

        public void SetListing(ShopListing _listing)
        {
            listing = _listing;
            listedItemType = listing.GetItem();
            // The item data comes from the registry at bind time. GetListedItemData then returns
            // this cached value to ShopDisplay.
            listedItemData = shopDisplay.GetItemRegistry().GetItemData(listedItemType);

            listingText.text = listedItemData.GetItemName();
            costText.text = listing.GetCost().ToString();
            itemImage.sprite = listedItemData.GetSprite();
            listingText.text += GetMultiplierText();
        }

        public void SetPurchaseAmount(int _purchaseAmount) { purchaseAmount = _purchaseAmount; }
    }
}
