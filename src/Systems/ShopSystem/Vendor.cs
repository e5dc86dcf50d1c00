/*
 * Makes a dialogue NPC into a shopkeeper. Enabling it adds a buy option to its dialogue choices,
 * names the speaker of its line set and restocks its inventory. Choosing buy switches to the shop
 * camera, hides the dialogue buttons and opens the shared ShopDisplay after a one-second delay.
 * ShopDisplay calls back into the Display…Line handlers on slot events and into Return to close.
 * Return restores the dialogue camera, focus and buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Unity.Cinemachine;
using TMPro;
using WorldObjects.Surface;
using Systems.DialogueSystem;
using Systems.CoreSystem.GameManagers;
using Systems.ItemSystem;

namespace Systems.ShopSystem
{
    public class Vendor : OptionNPC
    {
        [SerializeField] VendorInventory inventory = new VendorInventory();
        
        [SerializeField] private string buyText;
        [SerializeField] private string sellText;
        
        [SerializeField] private VendorLines lines;
        [SerializeField] private CinemachineCamera cam;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each option pairs its button text with the handler that gets the active
            // DialogueDisplay.
            options.Add((buyText, StartBuy));
            lines.SetSpeaker(characterName);
            // Refills every listing to its maximum each time the vendor is enabled.
            inventory.Reset();
        }

        //Event Handlers
        private void StartBuy(DialogueDisplay _dialogueDisplay)
        {
            dialogueDisplay = _dialogueDisplay;
            // Raising the shop camera above priority 0 lets Cinemachine blend to it. Return sets
            // it back to 0.
            cam.Priority = 2;
            dialogueDisplay.HideButtons(true);
            dialogueDisplay.DisplayLine(lines.GetBeginBuyLine());
            // The dialogue display is stored first, so the line handlers and Return have a target
            // once the shop opens.
            StartCoroutine(ActivateShopDisplay());
        }

        private void StartSell(DialogueDisplay _dialogueDisplay)
        {
            dialogueDisplay = _dialogueDisplay;
            dialogueDisplay.HideButtons(true);
            dialogueDisplay.DisplayLine(lines.GetBeginSellLine());
        }

        // Starts a delay then launches the shop
        IEnumerator ActivateShopDisplay()
        {
            yield return new WaitForSeconds(1f);
            GameManager.GetGameManager().GetShopDisplay().Show(this);
        }

        public void DisplayNoStockLine()
        {
            dialogueDisplay.DisplayLine(lines.GetNoStockLine());
        }
        
        public void DisplayBuyLine()
        {
            dialogueDisplay.DisplayLine(lines.GetBuyLine());
        }
        
        public void DisplaySellLine()
        {
            dialogueDisplay.DisplayLine(lines.GetSellLine());
        }
        
        public void DisplayCantAffordLine()
        {
            dialogueDisplay.DisplayLine(lines.GetCantAffordLine());
        }

        public void Return(ShopDisplay shopDisplay)
        {
            // Focus moves back to the dialogue before Hide deactivates the slots, so navigation
            // does not stay on a disabled slot.
            EventSystem.current.SetSelectedGameObject(dialogueDisplay.GetNavigateButton().gameObject);
            shopDisplay.Hide();
            cam.Priority = 0;
            dialogueDisplay.ShowButtons();
            dialogueDisplay.DisplayLine(lines.GetReturnLine());
        }

        public VendorInventory GetInventory() { return inventory; }
    }
}
