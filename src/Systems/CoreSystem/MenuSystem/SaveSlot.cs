/*
 * Shows one save slot on the menu and handles loading or deleting it. UpdateSlot reads the slot's
 * data from the metadata by index and shows either a "New Game" placeholder or the region, play
 * time and money, with the delete button shown only for used slots. Clicking the slot asks the
 * menu manager to load it. Delete hooks this slot to the confirm and cancel buttons shared by all
 * slots, and only Confirm actually removes the save. SaveSlotManager must set the index and the
 * shared buttons before any of these run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Globalization;
using Systems.SaveSystem.DataTypes;

namespace Systems.CoreSystem.MenuSystem
{
    public class SaveSlot : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text nameText;
        [SerializeField]
        private TMP_Text timeText;
        [SerializeField]
        private TMP_Text moneyText;
        [SerializeField]
        private Image moneyImage;
        [SerializeField]
        private Button deleteButton;

        private int index;
        private Button cancelButton;
        private Button confirmButton;
        private LevelManager levelManager;
        private SaveSlotData saveSlotData;

        public void OnDisable()
        {
            gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        public void Awake()
        {
            deleteButton.onClick.AddListener(Delete);
            gameObject.GetComponent<Button>().onClick.AddListener(Load);
        }

        public void UpdateSlot()
        {

            // The index must already be set, since it selects the entry in the metadata's slot
            // list.
            saveSlotData = MenuManager.instance.GetMetaData().GetSaveSlotData()[index];

            if(saveSlotData.IsEmpty())
            {
                ShowDelete(false);
                ResetSlot();
                return;
            }

            ShowDelete(true);
            nameText.text = LevelManager.GetRegionName(saveSlotData.GetLevelName());
            timeText.text = saveSlotData.GetPlayTime().ToString();
            // The invariant culture keeps money formatted the same regardless of the system
            // locale.
            moneyText.text = saveSlotData.GetMoney().ToString(CultureInfo.InvariantCulture);
            moneyImage.color = Color.white;
        }

        private void ResetSlot()
        {
            nameText.text = "New Game";
            timeText.text = "";
            moneyText.text = "";
            moneyImage.color = Color.clear;
        }

        private void ShowDelete(bool show)
        {
            deleteButton.gameObject.SetActive(show);
        }

        /// <summary>
        /// An empty slot is passed as a new game, so the menu plays the auto-save warning instead
        /// of loading a level.
        /// </summary>
        private void Load()
        {
            MenuManager.instance.Load(saveSlotData.IsEmpty(), saveSlotData.GetLevelName(), index);
        }

        /// <summary>
        /// Deleting waits for confirmation. This only plays a warning and attaches handlers to the
        /// shared buttons, and the redraw leaves the slot unchanged since nothing has been deleted
        /// yet.
        /// </summary>
        private void Delete()
        {
            CoreManager.GetCoreManager().GetAudioManager().PlayClip(Systems.AudioSystem.AudioID.UI_DELETE_WARNING);
            confirmButton.onClick.AddListener(Confirm);
            cancelButton.onClick.AddListener(Cancel);
            UpdateSlot();
        }

        /// <summary>
        /// Deletes the slot in the save manager, then redraws so the slot shows as empty. Unhooks
        /// this slot from the shared buttons, as Cancel does.
        /// </summary>
        private void Confirm()
        {
            Cancel();
            MenuManager.instance.GetSaveManager().DeleteFromIndex(index);
            CoreManager.GetCoreManager().GetAudioManager().PlayClip(Systems.AudioSystem.AudioID.UI_DELETE);
            UpdateSlot();
        }

        /// <summary>
        /// Removes only this slot's handlers, so handlers other slots attached to the shared
        /// buttons stay in place.
        /// </summary>
        private void Cancel()
        {
            confirmButton.onClick.RemoveListener(Confirm);
            cancelButton.onClick.RemoveListener(Cancel);
        }

        public void SetIndex(int _index)
        {
            index = _index;
        }

        public void SetCancelButton(Button button)
        {
            cancelButton = button;
        }

        public void SetConfirmButton(Button button)
        {
            confirmButton = button;
        }
    }
}
