/*
 * Sets up the menu's save slots at start, numbering them by their order in the array and giving
 * each the shared confirm and cancel buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Systems.CoreSystem.MenuSystem
{
    public class SaveSlotManager : MonoBehaviour
    {
        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        private SaveSlot[] _saveSlots;

        public void Start()
        {
            int i = 0;
            foreach (SaveSlot saveSlot in _saveSlots)
            {
                // The index has to be set before UpdateSlot, which reads the slot data by index.
                saveSlot.SetIndex(i);
                saveSlot.UpdateSlot();
                saveSlot.SetCancelButton(cancelButton);
                saveSlot.SetConfirmButton(confirmButton);
                i++;
            }
        }
    }
}
