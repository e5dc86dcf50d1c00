/*
 * Serializable index of the save slots. It holds the build version, the active slot number and one
 * SaveSlotData summary per slot. The constructor creates saveFileCount entries numbered from 0.
 * Removal replaces an entry in place, so a slot's list position always matches its index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Systems.SaveSystem.DataTypes
{
    [System.Serializable]
    public class MetaData
    {
        [SerializeField] private string version;
        [SerializeField] private int activeSaveIndex;

        [SerializeField] private List<SaveSlotData> saveSlotData = new List<SaveSlotData>();

        public static int saveFileCount = 4;

        public MetaData(string _version)
        {
            version = _version;
            Debug.Log("Creating new meta data " + version);
            //Setup save slot data with appropriate index values
            for (int i = 0; i < saveFileCount; i++)
            {
                saveSlotData.Add(new SaveSlotData(i));
            }
        }

        public void UpdateActiveSlotData(SaveData activeSave)
        {
            TimeStamp time = new TimeStamp(activeSave.GetPlayTime());
            // activeSaveIndex is used as a list position, so it must lie between 0 and
            // saveFileCount - 1. Playtime is turned into a TimeStamp summary.
            GetSaveSlotData()[activeSaveIndex].SetData(activeSave.GetMoney(), activeSave.GetLevelName(), time);
        }

        public void SetSaveIndex(int saveIndex)
        {
            activeSaveIndex = saveIndex;
        }

        public void RemoveSaveSlotData(int removeIndex)
        {
            saveSlotData.RemoveAt(removeIndex);
            // Inserting a fresh entry at the same position keeps the list length at saveFileCount
            // and leaves the other slots in place.
            saveSlotData.Insert(removeIndex, new SaveSlotData(removeIndex));
        }

        public int GetSaveIndex()
        {
            return activeSaveIndex;
        }

        public string GetVersion()
        {
            return version;
        }

        public List<SaveSlotData> GetSaveSlotData()
        {
            return saveSlotData;
        }
    }
}
