// Shared set-up of a game scene (surface and space), owned by H8:
//   T GameSceneSetUp<T>(string managerName, out GameObject canvas) where T : GameManager
// Makes the manager object (CoreObjects with auto-save, PauseManager, DialogueManager, MissionManager,
// GameMenuManager) and the HUD canvas "Canvas" (Save Icon, Input Bar, Item Display with three
// indicators, Location Display, Shop Display with six slots and Return, Arrow Key Tip, Dialogue
// Display with Continue and Option 1-3, Game Menu with the mission log, Mission Indicator, Pause with
// Resume and "Save & Quit"), then adds T with the GameManager HUD fields set. The caller still sets
// T's own fields and "playerInteractor": Set(manager, "playerInteractor", interactor).
using Systems.CoreSystem.GameManagers;
using Systems.DialogueSystem;
using Systems.GameMenuSystem;
using Systems.InputSystem;
using Systems.ItemSystem;
using Systems.LevelSystem;
using Systems.MissionSystem;
using Systems.PauseSystem;
using Systems.ShopSystem;
using Systems.UISystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        public static T GameSceneSetUp<T>(string managerName, out GameObject canvas) where T : GameManager
        {
            var manager = Obj(managerName);
            CoreObjects(manager, true);
            canvas = Obj("Canvas");
            // The ItemRegistry asset is loaded once and handed to both the item display and the
            // shop display.
            var items = Asset<ItemRegistry>("ItemRegistry");

            var saveIcon = Obj("Save Icon", canvas);
            Add<SaveIcon>(saveIcon, "icon", saveIcon.AddComponent<Image>());
            var inputBar = Obj("Input Bar", canvas).AddComponent<InputBar>();
            Text("Input Tip", inputBar.gameObject);

            // The loop fills the array and then ItemDisplay gets it whole, so indicator i is
            // element i. Child names derive from the indicator's own name, e.g. "Item Indicator 2
            // Amount".
            var indicators = new ItemIndicator[3];
            var itemDisplay = Obj("Item Display", canvas);
            for (int i = 0; i < indicators.Length; i++)
            {
                var indicator = Obj("Item Indicator " + (i + 1), itemDisplay);
                indicator.AddComponent<Animator>();
                indicators[i] = Add<ItemIndicator>(indicator,
                    "amountText", Text(indicator.name + " Amount", indicator),
                    "increaseText", Text(indicator.name + " Increase", indicator),
                    "icon", Obj(indicator.name + " Icon", indicator).AddComponent<Image>());
            }
            // Increases show in an opaque light green (0.3, 1, 0.3) and decreases in an opaque
            // light red (1, 0.3, 0.3).
            Add<ItemDisplay>(itemDisplay, "itemIndicators", indicators, "itemRegistry", items,
                "increaseColor", new Color(0.3f, 1f, 0.3f, 1f), "decreaseColor", new Color(1f, 0.3f, 0.3f, 1f));

            // The location name text is parented to the canvas, not to the Location Display object
            // that holds the component.
            var location = Add<LocationDisplay>(Obj("Location Display", canvas), "scrambleRate", 10f, "revealTime", 1f,
                "displayTime", 2f, "fadeTime", 1f, "tmpText", Text("Location Name", canvas));

            var shop = Group("Shop Display", canvas).gameObject;
            var slots = new ShopSlot[6];
            for (int i = 0; i < slots.Length; i++)
            {
                var slot = Button("Slot " + (i + 1), shop, "").gameObject;
                // Each slot's texts and images are children of the slot button and are named after
                // it, e.g. "Slot 4 Cost". The finished array goes to ShopDisplay as shopSlots.
                slots[i] = Add<ShopSlot>(slot, "listingText", Text(slot.name + " Item", slot),
                    "quantityText", Text(slot.name + " Quantity", slot), "costText", Text(slot.name + " Cost", slot),
                    "itemImage", Obj(slot.name + " Image", slot).AddComponent<Image>(),
                    "iyraIcon", Obj(slot.name + " Iyra", slot).AddComponent<Image>());
            }
            // The expensive colour is the same light red used for item decreases, and the shop
            // shares the item registry loaded above.
            var shopDisplay = Add<ShopDisplay>(shop, "expensiveColor", new Color(1f, 0.3f, 0.3f, 1f),
                "itemName", Text("Shop Item Name", shop), "itemDescription", Text("Shop Item Description", shop),
                "itemQuote", Text("Shop Item Quote", shop), "itemImage", Obj("Shop Item Image", shop).AddComponent<Image>(),
                "playerIyra", Text("Player Iyra", shop), "returnButton", Button("Return", shop),
                "shopSlots", slots, "registry", items);

            var arrowKeyTip = Obj("Arrow Key Tip", canvas);
            Text("Arrow Key Tip Text", arrowKeyTip, "Arrow Keys - Move");
            // The tip starts inactive, and T receives it as arrowKeyTip at the end.
            arrowKeyTip.SetActive(false);

            var dialogue = Obj("Dialogue Display", canvas);
            dialogue.AddComponent<Animator>();
            var buttons = Group("Dialogue Buttons", dialogue);
            // The dialogue buttons start invisible and not interactable, and DialogueDisplay gets
            // this same group as buttonGroup.
            buttons.alpha = 0;
            buttons.interactable = false;
            // Option buttons are text buttons: their label is on the button's own object.
            Button Option(int n) => Text("Option " + n, buttons.gameObject).gameObject.AddComponent<Button>();
            // DialogueDisplay must be added before the DialogueManager call below, which finds it
            // with GetComponent on the dialogue object. Reversing the order would hand the manager
            // null.
            Add<DialogueDisplay>(dialogue, "dialogueAnimator", dialogue.GetComponent<Animator>(),
                "registry", Asset<CharacterRegistry>("CharacterRegistry"),
                "nameText", Text("Speaker Name", dialogue), "titleText", Text("Speaker Title", dialogue),
                "dialogueText", Text("Dialogue Text", dialogue), "dialogueImage", Obj("Speaker Image", dialogue).AddComponent<Image>(),
                "navigateButton", Button("Continue", buttons.gameObject), "option1Button", Option(1),
                "option2Button", Option(2), "option3Button", Option(3),
                "buttonGroup", buttons);
            Add<DialogueManager>(manager, "gameDialogue", Asset<GameDialogue>("GameDialogue"),
                "dialogueDisplay", dialogue.GetComponent<DialogueDisplay>());

            var menu = Group("Game Menu", canvas);
            // The game menu also starts hidden and not interactable.
            menu.alpha = 0;
            menu.interactable = false;
            var log = Group("Mission Log", menu.gameObject).gameObject;
            var descriptions = new TMP_Text[3];
            for (int i = 0; i < descriptions.Length; i++) descriptions[i] = Text("Mission Description " + (i + 1), log);
            var indicatorObject = Obj("Mission Indicator", canvas);
            indicatorObject.AddComponent<Animator>();
            // MissionDisplay starts with an empty slot array. Its indicator is a separate object
            // on the canvas with its own Animator, built inline as an argument.
            Add<MissionDisplay>(log, "oldColor", new Color(0.6f, 0.6f, 0.6f, 1f), "missionSlots", new MissionSlot[0],
                "title", Text("Mission Title", log), "descriptions", descriptions,
                "missionIndicator", Add<MissionIndicator>(indicatorObject, "animator", indicatorObject.GetComponent<Animator>(),
                    "missionText", Text("Mission Indicator Text", indicatorObject)));
            // The menu manages a single group, the mission log, which is marked as entry and has
            // no start button.
            Add<GameMenuDisplay>(menu.gameObject, "groupManagers",
                new[] { Add<CanvasGroupManager>(log, "startButton", null, "isEntry", true) });
            // Both lookups rely on MissionDisplay and GameMenuDisplay having been added just
            // above.
            Add<MissionManager>(manager, "display", log.GetComponent<MissionDisplay>());
            Add<GameMenuManager>(manager, "display", menu.GetComponent<GameMenuDisplay>());

            var pause = Group("Pause", canvas).gameObject;
            // The Resume button's label reads Continue. It serves as the pause display's continue
            // button and as the button the pause group starts on.
            var resume = Button("Resume", pause, "Continue");
            Add<PauseManager>(manager, "pauseDisplay", Add<PauseDisplay>(pause, "continueButton", resume,
                "saveQuitButton", Button("Save & Quit", pause),
                "pauseGroup", Add<CanvasGroupManager>(pause, "startButton", resume.gameObject, "isEntry", false)));

            // T is added last so that its HUD fields can point at displays that already exist.
            // SaveIcon and ItemDisplay are fetched back from their objects.
            return Add<T>(manager, "saveIcon", saveIcon.GetComponent<SaveIcon>(), "inputBar", inputBar,
                "itemDisplay", itemDisplay.GetComponent<ItemDisplay>(), "locationDisplay", location,
                "shopDisplay", shopDisplay, "arrowKeyTip", arrowKeyTip);
        }
    }
}
