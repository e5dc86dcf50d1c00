/*
 * Summary of one save slot for the menu: money, level name and a playtime TimeStamp, all filled in
 * by SetData.
 */
using UnityEngine;

namespace Systems.SaveSystem.DataTypes
{
    [System.Serializable]
    public class SaveSlotData
    {
        [SerializeField] private int index;

        [SerializeField] private float money;

        [SerializeField] private string levelName;
        [SerializeField] private TimeStamp playTime;

        [SerializeField] private bool isEmpty = true;

        public SaveSlotData(int index)
        {
            this.index = index;
        }

        public bool IsEmpty()
        {
            // The stored flag is ignored here. The method checks whether the slot's file exists,
            // building the path from SaveManager's constants, and caches the result in isEmpty.
            // For example, index 1 gives persistentDataPath + "/Save_Files/Save_Data1.json".
            string path = Application.persistentDataPath + SaveManager.SaveDirectoryName;
            isEmpty = !System.IO.File.Exists(path + SaveManager.SaveFilePrefix + index + SaveManager.FileExtension);
            return isEmpty;
        }

        public float GetMoney()
        {
            return money;
        }

        public string GetLevelName()
        {
            return levelName;
        }

        public TimeStamp GetPlayTime()
        {
            return playTime;
        }

        public void SetData(float moneyValue, string name, TimeStamp time)
        {
            money = moneyValue;
            levelName = name;
            playTime = time;
            // Marks the slot as used. IsEmpty can later reset this from the file system.
            isEmpty = false;
        }

        public void SetIndex(int _index)
        {
            index = _index;
        }
    }
}
