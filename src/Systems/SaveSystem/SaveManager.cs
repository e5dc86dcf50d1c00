using Systems.SaveSystem.DataTypes;
using System.IO;
using UnityEngine;
using Systems.CoreSystem.GameManagers;

namespace Systems.SaveSystem
{
    /// <summary>
    /// Owns the meta index file and the active slot's save file under persistentDataPath. Awake
    /// must run before any load or save, since it creates or reads the meta data that gives the
    /// active slot index.
    /// </summary>
    public class SaveManager : MonoBehaviour
    {
        [SerializeField] private float savePeriod = 30;

        [SerializeField] private bool autoSave;
        [SerializeField] private MetaData metaData;
        [SerializeField] private SaveData activeSave;

        private int saveIndex;

        private float saveTime;
        /// <summary>
        /// Seconds since the last meta write. Every save path ends in SaveMetaData, which resets
        /// saveTime, so auto-save is measured from any save, not only from the last auto-save.
        /// </summary>
        private float timeSinceSave => Time.time - saveTime;

        private const string MetaFilePrefix = "/Meta_Data";
        private string metaFilePath => Application.persistentDataPath + MetaFilePrefix + FileExtension;

        public const string SaveFilePrefix = "/Save_Data";
        public const string FileExtension = ".json";
        public const string SaveDirectoryName = "/Save_Files";
        private string saveDirectoryPath => Application.persistentDataPath + SaveDirectoryName;
        /// <summary>
        /// Slot file path, e.g. index 2 gives
        /// "&lt;persistentDataPath&gt;/Save_Files/Save_Data2.json". It reads saveIndex, which Awake
        /// takes from an existing meta file and SetActiveIndex sets.
        /// </summary>
        private string saveFilePath => saveDirectoryPath + SaveFilePrefix + saveIndex + FileExtension;

        private void Awake()
        {
            // An empty meta file, left by an interrupted first write, is made afresh as well.
            if (!File.Exists(metaFilePath) || new FileInfo(metaFilePath).Length == 0)
            {
                // The handle from File.Create is closed at once, so the WriteAllText in
                // SaveMetaData can open the file.
                File.Create(metaFilePath).Close();
                Debug.Log("Creating Meta File At: " + metaFilePath);
                metaData = new MetaData(Application.version);
                SaveMetaData();
            }
            else
            {
                metaData = LoadMetaData();
                // saveIndex is taken from the meta file here; SetActiveIndex changes both.
                saveIndex = metaData.GetSaveIndex();
            }

            // An empty version, or a differing second dot-separated part of the version (e.g.
            // "1.3.0" against "1.4.2"), wipes the save data. Either version string needs at least
            // one '.' or Split(...)[1] throws.
            if (metaData.GetVersion() == "") ResetMetaData();
            else if (metaData.GetVersion().Split('.')[1] != Application.version.Split('.')[1])
            {
                ResetMetaData();
            }
        }

        private void Update()
        {
            if (GameManager.GetGameManager() == null) return;
            UpdateAutoSave();
        }

        private void UpdateAutoSave()
        {
            // Fires every frame once the period has passed, until a save resets saveTime; it
            // relies on GameManager.Save ending in a write here.
            if (timeSinceSave > savePeriod && autoSave)
            {
                Debug.Log("Auto Save ...");
                GameManager.GetGameManager().Save();
            }
        }

        private void ResetMetaData()
        {
            Debug.LogWarning("Version Mismatch Between Current Build version " + Application.version + " and Save Data Version " + metaData.GetVersion());
            Debug.Log("Deleting Save Data...");
            // Every slot's file is deleted, so no slot keeps a save that the new meta data lists
            // as empty. Without the save folder there is nothing to delete.
            if (Directory.Exists(saveDirectoryPath))
            {
                for (int i = 0; i < MetaData.saveFileCount; i++)
                {
                    File.Delete(saveDirectoryPath + SaveFilePrefix + i + FileExtension);
                }
            }
            File.Delete(metaFilePath);
            File.Create(metaFilePath).Close();
            Debug.Log("Creating Meta File At: " + metaFilePath);
            metaData = new MetaData(Application.version);
            saveIndex = metaData.GetSaveIndex();
            SaveMetaData();
        }

        private MetaData LoadMetaData()
        {
            string readAllText = File.ReadAllText(metaFilePath);
            // An empty meta file gives null; Awake makes a new meta file instead of reading one.
            if (readAllText.Length == 0) return null;

            return JsonUtility.FromJson<MetaData>(readAllText);
        }

        public void LoadActiveSaveData()
        {
            if (!Directory.Exists(saveDirectoryPath))
            {
                Debug.Log("Creating Save File Directory At: " + saveDirectoryPath);
                Directory.CreateDirectory(saveDirectoryPath);
            }

            // An empty save file, left by an interrupted first write, is made afresh as well.
            if (!File.Exists(saveFilePath) || new FileInfo(saveFilePath).Length == 0)
            {
                Debug.Log("Creating Save File At: " + saveFilePath);
                File.Create(saveFilePath).Close();

                activeSave = new SaveData(this);
                SaveActiveSaveData();
            }
            else
            {
                string readAllText = File.ReadAllText(saveFilePath);
                // An empty save file would leave activeSave as it was; the branch above makes a
                // new one instead.
                if(readAllText.Length == 0) return;
                activeSave = JsonUtility.FromJson<SaveData>(readAllText);
            }
        }

        public void SaveMetaData()
        {
            saveTime = Time.time;
            string json = JsonUtility.ToJson(metaData);
            File.WriteAllText(metaFilePath, json);
        }

        public void SetActiveIndex(int index)
        {
            saveIndex = index;
            metaData.SetSaveIndex(index);
            SaveMetaData();
        }

        public void SaveActiveSaveData()
        {
            Debug.Log("Saving...");
            saveTime = Time.time;
            string json = JsonUtility.ToJson(activeSave);
            File.WriteAllText(saveFilePath, json);
            
            // The slot summary is written through the meta data's own activeSaveIndex, which
            // SetActiveIndex sets.
            metaData.UpdateActiveSlotData(activeSave);
            SaveMetaData();
        }

        public void DeleteFromIndex(int removeIndex)
        {
            // Builds the same path shape as saveFilePath, but for any slot index.
            string path = saveDirectoryPath + SaveFilePrefix + removeIndex + FileExtension;

            if (!File.Exists(path))
            {
                Debug.LogWarning("Attempting to remove file that does not exist");
                return;
            }

            // The slot entry is reset before the file is deleted, so the meta file never lists
            // data for a file that is gone.
            metaData.RemoveSaveSlotData(removeIndex);
            SaveMetaData();

            File.Delete(path);
        }

        public SaveData GetActiveSaveData()
        {
            return activeSave;
        }

        public MetaData GetMetaData()
        {
            return metaData;
        }
    }
}
