/*
 * Runs the buy screen that a vendor opens. Show fills the pooled ShopSlot children with the
 * vendor's priced listings and hooks each slot's buy, no-stock and can't-afford events to the
 * vendor's dialogue lines. While the screen is active, Update follows the EventSystem's selection
 * so the detail panel always describes the focused slot. Hide reverses this by fading the
 * CanvasGroup, deactivating the slots and unhooking the vendor. Show must run before any display
 * refresh, because UpdateDisplay and GetPlayerIyra rely on the vendor, the selected slot and the
 * player inventory that it sets.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Systems.ItemSystem;
using Systems.CoreSystem.GameManagers;

namespace Systems.ShopSystem
{
    public class ShopDisplay : MonoBehaviour
    {
        [SerializeField] private Color expensiveColor;
        [SerializeField] private TMP_Text itemName;
        [SerializeField] private TMP_Text itemDescription;
        [SerializeField] private TMP_Text itemQuote;
        [SerializeField] private Image itemImage;
        [SerializeField] private TMP_Text playerIyra;
        [SerializeField] private Button returnButton;
        
        /// <summary>
        /// Set by Show to the first slot, then replaced whenever the EventSystem focuses another
        /// slot. UpdateDisplay reads it every frame, so it must never be null while the screen is
        /// active.
        /// </summary>
        [SerializeField] private ShopSlot selectedSlot;
        
        /// <summary>
        /// Pooled slots that are filled in listing order. Show indexes this list once per listing.
        /// </summary>
        [SerializeField] private List<ShopSlot> shopSlots;
        [SerializeField] private ItemRegistry registry;

        /// <summary>
        /// Tells whether vendor events are currently hooked up. Hide checks it, so the first call
        /// from Awake skips unhooking while no vendor exists yet.
        /// </summary>
        private bool isActive = false;
        private Vendor vendor;

        private ItemData displayData;
        private List<ShopListing> shopListings;
        private CanvasGroup canvasGroup;
        private EventSystem eventSystem;

        private PlayerInventory playerInventory;

        void OnEnable()
        {
            returnButton.onClick.AddListener(DispatchReturn);
        }

        void OnDisable()
        {
            returnButton.onClick.RemoveListener(DispatchReturn);
        }

        private void Awake()
        {
            // The CanvasGroup has to be fetched before Hide, because Hide writes its alpha and
            // interactable flags.
            canvasGroup = gameObject.GetComponent<CanvasGroup>();
            Hide();
        }

        private void Start()
        {
            eventSystem = EventSystem.current;
        }

        private void Update()
        {
            // Selections that are not slots, such as the return button, leave the last focused
            // slot shown.
            if (isActive)
            {
                if (eventSystem.currentSelectedGameObject != null && eventSystem.currentSelectedGameObject.GetComponent<ShopSlot>() != null)
                {
                    selectedSlot = eventSystem.currentSelectedGameObject.GetComponent<ShopSlot>();
                }
                UpdateDisplay();
            }
        }

        private void UpdateDisplay()
        {
            // Everything below comes from the selected slot's item data. Only the name adds the
            // slot's multiplier suffix, for example "x5".
            displayData = selectedSlot.GetListedItemData();

            itemName.text = displayData.GetItemName() + selectedSlot.GetMultiplierText();
            itemName.color = displayData.GetColor();
            itemDescription.text = displayData.GetDescription();
            itemImage.sprite = displayData.GetSprite();
            itemQuote.text = displayData.GetQuote();
            // Reads the live inventory count, so the balance updates right after a purchase.
            playerIyra.text = GetPlayerIyra().ToString();
        }

        private void DispatchReturn()
        {
            vendor.Return(this);
        }
        
        public void Show(Vendor _vendor)
        {
            isActive = true;
            vendor = _vendor;
            Debug.Log("Showing vendor : " + vendor.name + "'s Shop Display");

            // Copies the vendor's prices onto its listings. The result only covers listings that
            // have a price.
            shopListings = vendor.GetInventory().GetListings();
            // On either empty case the vendor's Return runs, and Return calls Hide. Because
            // isActive is already true, Hide also removes the vendor handlers, which is harmless
            // for slots that never had them.
            if (shopListings.Count == 0)
            {
                Debug.LogError("Empty Listings");
                vendor.Return(this);
                return;
            }
            if (shopSlots.Count == 0)
            {
                Debug.LogError("Empty Slots");
                vendor.Return(this);
                return;
            }
            Debug.Log("" + shopListings.Count + " Listings Obtained");

            int i = 0;
            // Slot i receives listing i and becomes clickable. Slots past the number of listings
            // stay inactive from the last Hide.
            foreach (ShopListing listing in shopListings)
            {
                Debug.Log("Setting Slot: " + i + " active listing: " + listing);
                shopSlots[i].gameObject.SetActive(true);
		        shopSlots[i].SetListing(listing);
		        shopSlots[i].GetComponent<Button>().interactable = true;
                ++i;
            }
            Debug.Log("" + shopListings.Count + " Listing Slots Activated");

            // Only active slots are hooked. The loop stops at the first inactive slot, which
            // depends on filled slots forming an unbroken prefix of the list.
            foreach (ShopSlot shopSlot in shopSlots)
            {
                Debug.Log("Subscribing Slot: " + i);
                if (!shopSlot.gameObject.activeSelf)
                    break;
                shopSlot.OnNoStock += vendor.DisplayNoStockLine;
		        shopSlot.OnCantAfford += vendor.DisplayCantAffordLine;
		        shopSlot.OnBuy += vendor.DisplayBuyLine;
            }
            Debug.Log("Subscribing Active Slots");

            selectedSlot = shopSlots[0];
            // Gives keyboard and gamepad navigation a starting point, so Update selects a slot on
            // the very first frame.
            eventSystem.SetSelectedGameObject(selectedSlot.gameObject);
            Debug.Log("Selecting first slot");

            // The inventory has to be set before UpdateDisplay, because UpdateDisplay reads the
            // player's balance from it.
            playerInventory = GameManager.GetGameManager().GetActiveSaveData().GetPlayerInventory();
            UpdateDisplay();
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
        }

        public void Hide()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;

            // Deactivating a slot triggers its OnDisable, which removes its button's buy listener.
            foreach (ShopSlot shopSlot in shopSlots)
            {
                if (shopSlot.gameObject.activeSelf)
                {
                    shopSlot.GetComponent<Button>().interactable = false;
                    shopSlot.gameObject.SetActive(false);
                }
            }

            if (!isActive)
                return;
            // Removes handlers from every slot, active or not. This matches the subscriptions made
            // in Show and keeps a reused slot from firing a previous vendor's lines.
            foreach (ShopSlot shopSlot in shopSlots)
            {
                shopSlot.OnNoStock -= vendor.DisplayNoStockLine;
		        shopSlot.OnCantAfford -= vendor.DisplayCantAffordLine;
		        shopSlot.OnBuy -= vendor.DisplayBuyLine;
            }
            isActive = false;
            Debug.Log("Unsubscribing and Deactivating Listing Slots");

        }
        
        public Color GetExpensiveColor()
        {
            return expensiveColor;
        }

        public ItemRegistry GetItemRegistry()
        {
            return registry;
        }

        /// <summary>
        /// The player's balance is the inventory count of the IYRA item type.
        /// </summary>
        public int GetPlayerIyra()
        {
            return playerInventory.GetItemCount(ItemType.IYRA);
        }
        
        public PlayerInventory GetPlayerInventory()
        {
            return playerInventory;
        }
    }
}
