/*
 * Builds the main menu scene: a root with the core objects (passed false where game scenes pass
 * true), and a canvas of groups for the title, the save slots, a delete-confirm pop-up and the
 * auto-save warning. Buttons move between groups through CanvasGroupButton components, each naming
 * a group to leave and one to enter. MenuManager on the root gets the warning sequence, the
 * version text and the Exit button.
 */
using Systems.CoreSystem.MenuSystem;
using Systems.UISystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Title with Play, the four save slots with their delete buttons, the confirm pop-up, the
        /// auto-save notice, the version text and Exit.
        /// </summary>
        public static void BuildMainMenu()
        {
            var root = Obj("Menu Manager");
            CoreObjects(root, false);
            var canvas = Obj("Canvas");

            var title = Group("Title", canvas);
            var play = Button("Play", title.gameObject);
            var slots = Group("Slots", canvas);
            var popUp = Group("Confirm Pop-Up", canvas);
            var confirm = Button("Confirm", popUp.gameObject);
            var cancel = Button("Cancel", popUp.gameObject);
            Text("Confirm Question", popUp.gameObject, "Delete this save?");

            var saveSlots = new SaveSlot[4];
            for (int i = 0; i < 4; i++)
            {
                var name = "Slot " + (i + 1);
                var slot = Button(name, slots.gameObject, "");
                var delete = Button(name + " Delete", slot.gameObject, "Delete");
                // Delete buttons open a pop-up, but the groups they move between can't exist yet,
                // since the slot group starts on the first slot built in this loop. The last loop
                // sets them.
                Add<CanvasGroupButton>(delete.gameObject, "popUp", true, "exitGroup", null, "enterGroup", null);
                saveSlots[i] = Add<SaveSlot>(slot.gameObject,
                    "nameText", Text(name + " Name", slot.gameObject),
                    "timeText", Text(name + " Time", slot.gameObject),
                    "moneyText", Text(name + " Money", slot.gameObject),
                    "moneyImage", Obj(name + " Money Icon", slot.gameObject).AddComponent<Image>(),
                    "deleteButton", delete);
            }
            Add<SaveSlotManager>(slots.gameObject, "cancelButton", cancel, "confirmButton", confirm, "_saveSlots", saveSlots);

            var titleGroup = Add<CanvasGroupManager>(title.gameObject, "startButton", play.gameObject, "isEntry", true);
            // The pop-up starts on Cancel, not Confirm, and of the three groups only the title is
            // an entry group.
            var slotGroup = Add<CanvasGroupManager>(slots.gameObject, "startButton", saveSlots[0].gameObject, "isEntry", false);
            var popUpGroup = Add<CanvasGroupManager>(popUp.gameObject, "startButton", cancel.gameObject, "isEntry", false);
            Add<CanvasGroupButton>(play.gameObject, "exitGroup", titleGroup, "enterGroup", slotGroup);
            // Confirm and Cancel make the same transition, closing the pop-up and returning to the
            // slots.
            Add<CanvasGroupButton>(confirm.gameObject, "exitGroup", popUpGroup, "enterGroup", slotGroup);
            Add<CanvasGroupButton>(cancel.gameObject, "exitGroup", popUpGroup, "enterGroup", slotGroup);
            foreach (var slot in saveSlots)
            {
                // Finds the delete button by the name given in the first loop, such as "Slot 2
                // Delete" under "Slot 2". Renaming either one breaks this lookup.
                var deleteTransition = slot.transform.Find(slot.name + " Delete").GetComponent<CanvasGroupButton>();
                Set(deleteTransition, "exitGroup", slotGroup);
                Set(deleteTransition, "enterGroup", popUpGroup);
            }

            var warning = Group("Auto Save Warning", canvas).gameObject;
            var sequence = Add<AutoSaveWarningSequence>(warning,
                "iconImage", Obj("Auto Save Icon", warning).AddComponent<Image>(),
                "line1", Text("Auto Save Line 1", warning, "This game saves your progress automatically."),
                "line2", Text("Auto Save Line 2", warning, "Do not quit while the save icon shows."),
                "acceptButton", Button("Accept", warning));

            Add<MenuManager>(root,
                "autoSaveWarning", sequence,
                "versionIcon", Text("Version", canvas),
                "exitButton", Button("Exit", canvas));
        }
    }
}
