/*
 * Draws the mission log and shows short notices. UpdateDisplay clears the title and every
 * description label, then fills them from the mission at selectIndex. The three Dispatch methods
 * pass mission event text to the MissionIndicator.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.MissionSystem
{
    public class MissionDisplay : MonoBehaviour
    {
        private int selectIndex;
        private Mission selectedMission;

        [SerializeField] private Color oldColor;
        
        [SerializeField] private List<MissionSlot> missionSlots;
        [SerializeField] private TMP_Text title;
        [SerializeField] private List<TMP_Text> descriptions;
        [SerializeField] private MissionIndicator missionIndicator;

        public void UpdateDisplay(List<Mission> missions)
        {
            if (missions == null)
            {
                Debug.LogWarning("Missions not found");
                return;
            }
            
            // selectIndex is only read in this class, so the mission at index 0 is the one shown.
            selectedMission = missions[selectIndex];

            title.text = "";
            
            foreach (TMP_Text description in descriptions)
                description.text = "";
            
            // The labels are cleared before this check, so a null entry leaves an empty log rather
            // than the previous mission's text.
            if (selectedMission == null) return;
            
            title.text = selectedMission.GetTitle();
            
            int index = 0;
            // Each description fills the label with the same index, so the descriptions label list
            // needs at least as many entries as the mission has descriptions.
            foreach (string desc in selectedMission.GetDescriptions())
            {
                descriptions[index].text = desc;
                // With three descriptions, indices 0 and 1 keep oldColor, and index 2 meets the
                // check 2 + 1 == 3 below.
                descriptions[index].color = oldColor;
                
                // The newest description is drawn white.
                if (index + 1 == selectedMission.GetDescriptions().Count)
                    descriptions[index].color = Color.white;
                
                index++;
            }
        }

        public void DispatchMissionStart(string missionName)
        {
            missionIndicator.Display("New Mission: " + missionName + " Press M To Open Mission Log");
        }

        public void DispatchMissionUpdate(string missionName)
        {
            missionIndicator.Display(missionName + " Updated Press M To Open Mission Log");
        }

        public void DispatchMissionComplete(string missionName)
        {
            missionIndicator.Display(missionName + " Completed! Press M To Open Mission Log");
        }
    }
}
