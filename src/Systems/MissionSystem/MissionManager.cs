/*
 * Owns the list of missions in play. Each frame it lets every mission work out its progress again,
 * then redraws the MissionDisplay. SetMissions rewires the event subscriptions so mission events
 * show notices on the display. Any status change writes the list back into the active save and
 * raises OnStatusChange. Nothing runs until SetMissions has been given a non-null list.
 */
using Systems.CoreSystem.GameManagers;
using System.Collections.Generic;
using UnityEngine;

namespace Systems.MissionSystem
{
    public class MissionManager : MonoBehaviour
    {
        [SerializeField] private MissionDisplay display;
        
        private List<Mission> missions;
        
        public delegate void MissionEventHandler();

        public event MissionEventHandler OnStatusChange;

        public void Update()
        {
            if (missions == null) return;
            
            foreach (Mission mission in missions)
            {
                mission.UpdateMission();
            }

            display.UpdateDisplay(missions);
        }

        private void DispatchChange(string missionName)
        {
            // The list reference is stored in the save data, so later saves carry the current
            // mission state.
            GameManager.GetGameManager().GetActiveSaveData().SetMissions(missions);

            OnStatusChange?.Invoke();
        }

        public void SetMissions(List<Mission> _missions)
        {
            // Handlers are removed from the old missions first so they stop raising notices. A
            // null argument keeps the old list but leaves it unsubscribed.
            if (missions != null)
            {
                foreach (Mission oldMission in missions)
                {
                    Debug.Log("Unsubscribing from Mission " + oldMission.GetTitle());
                    oldMission.OnMissionBegun -= display.DispatchMissionStart;
                    oldMission.OnMissionUpdated -= display.DispatchMissionUpdate;
                    oldMission.OnMissionComplete -= display.DispatchMissionComplete;
                    oldMission.OnStatusChange -= DispatchChange;
                }
            }

            if (_missions == null)
            {
                Debug.LogWarning("Missions not found");
                return;
            }
            
            missions = _missions;
            
            foreach (Mission mission in missions)
            {
                mission.OnMissionBegun += display.DispatchMissionStart;
                mission.OnMissionUpdated += display.DispatchMissionUpdate;
                mission.OnMissionComplete += display.DispatchMissionComplete;
                mission.OnStatusChange += DispatchChange;
            }
        }

        public List<Mission> GetMissions()
        {
            return missions;
        }
    }
}
