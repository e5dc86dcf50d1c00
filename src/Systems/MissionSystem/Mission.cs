/*
 * Abstract base for a quest whose progress is worked out again from save data each time
 * UpdateMission runs. Subclasses first refresh saveData through the base UpdateMission, then call
 * BeginMission, AddDescription and CompleteMission. Each of these has a guard, so repeated calls
 * raise their events only once per state change. Every change also raises OnStatusChange, which
 * listeners can use to save or redraw.
 */
using System.Collections.Generic;
using Systems.SaveSystem.DataTypes;
using UnityEngine;

namespace Systems.MissionSystem
{
    [System.Serializable]
    public abstract class Mission
    {
        [SerializeField] protected bool isActive;
        [SerializeField] protected bool isComplete;
        protected SaveData saveData;
        
        [SerializeField] protected List<string> descriptions = new List<string>();
        
        public delegate void MissionEventHandler(string title);
        
        public event MissionEventHandler OnMissionBegun;
        public abstract string GetTitle();
        
        public event MissionEventHandler OnMissionUpdated;

        public event MissionEventHandler OnMissionComplete;

        public event MissionEventHandler OnStatusChange;

        /// <summary>
        /// canDisplay is static, so this one flag gates the progress checks of every mission
        /// subclass at once.
        /// </summary>
        public static bool canDisplay;

        public abstract string GetInitialDescription();

        public virtual void UpdateMission()
        {
            saveData = Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetActiveSaveData();
        }

        public virtual void BeginMission()
        {
            if (isActive)
            {
                return;
            }

            Debug.Log("Beginning Mission " + GetTitle());
            descriptions.Add(GetInitialDescription());

            OnMissionBegun?.Invoke(GetTitle());
            OnStatusChange?.Invoke(GetTitle());

            // isActive is set after the events, so a handler that calls IsActive during
            // OnMissionBegun still sees false.
            isActive = true;
        }

        protected virtual void AddDescription(string description)
        {
            // Duplicates are dropped. This lets subclasses add the same text again on every update
            // without raising the update events again.
            if (descriptions.Contains(description))
            {
                return;
            }

            descriptions.Add(description);

            OnMissionUpdated?.Invoke(GetTitle());
            OnStatusChange?.Invoke(GetTitle());
        }

        protected void CompleteMission()
        {
            if (isComplete) return;

            OnMissionComplete?.Invoke(GetTitle());
            OnStatusChange?.Invoke(GetTitle());

            isComplete = true;
        }

        public bool IsActive()
        {
            return isActive;
        }

        public bool IsComplete()
        {
            return isComplete;
        }

        public List<string> GetDescriptions()
        {
            return descriptions;
        }
    }
}
