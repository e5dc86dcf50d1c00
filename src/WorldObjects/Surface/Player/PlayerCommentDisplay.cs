/*
 * Shows short spoken lines over the player. Each Display call picks a random string from one of
 * the line banks. DisplayText then passes a chance roll, sets the text fully opaque and stamps
 * startTime. Update holds the text visible for displayTime, fades its alpha to zero over fadeTime,
 * and clears the displaying flag when done. Only location comments wait for the current line to
 * finish; the other calls replace it.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using static Tools;

namespace WorldObjects.Surface.Player
{
    public class PlayerCommentDisplay : MonoBehaviour
    {

        [SerializeField]
        private TMP_Text tmpText;

        [SerializeField]
        [Tooltip("How long comment is displayed before fading")]
        private float displayTime;

        [SerializeField]
        [Tooltip("How long comment takes to fade out")]
        private float fadeTime;

        [SerializeField]
        private ItemBank<string> defaultLineBank;

        [SerializeField]
        private ItemBank<string> salavanLineBank;

        [SerializeField]
        private ItemBank<string> spaceLineBank;

        [SerializeField]
        private ItemBank<string> sprintLineBank;
        
        [SerializeField]
        private ItemBank<string> liftLineBank;


        /// <summary>
        /// True from a successful DisplayText until the fade ends; only DisplayLocationComment
        /// checks it.
        /// </summary>
        private bool displaying = false;
        private float startTime;

        private float timeSinceStart
        {
            get
            {
                return Time.time - startTime;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, 0f);
        }

        // Update is called once per frame
        void Update()
        {
            UpdateText();
        }

        private void UpdateText()
        {
            if (timeSinceStart < displayTime + fadeTime)
            {
                float alpha = 1f - (timeSinceStart - displayTime) / fadeTime;
                tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, alpha);
            }
            else
            {
                tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, 0f);
                displaying = false;
            }
        }

        private string GetLocationComment(string location)
        {
            // The int Random.Range yields 0 to 10, so a roll of 8, 9 or 10 (3 in 11) picks a
            // default line even at a known location.
            if (Random.Range(0, 11) > 7)
                return defaultLineBank.GetRandomItem();
            if (location == "Sen Salavan")
                return salavanLineBank.GetRandomItem();
            return defaultLineBank.GetRandomItem();
        }

        private string GetDestinationComment(string location)
        {
            if (location == "Space")
                return spaceLineBank.GetRandomItem();
            return defaultLineBank.GetRandomItem();
        }

        public void DisplayLocationComment(string location)
        {
            if (!displaying)
                DisplayText(GetLocationComment(location));
        }

        public void DisplayDepartureComment(string destination)
        {
            DisplayText(GetDestinationComment(destination));
        }

        public void DisplaySprintComment()
        {
            DisplayText(sprintLineBank.GetRandomItem(), 0.5f);
        }
        
        public void DisplayLiftComment()
        {
            DisplayText(liftLineBank.GetRandomItem(), 0.5f);
        }

        public void DisplayText(string _text, float probability = 1f)
        {
            // The roll is 0 to 10, so probability 1 always passes, while 0.5 passes on 0 to 5, six
            // times in eleven.
            if (Random.Range(0, 11) <= probability * 10)
            {
                tmpText.text = _text;
                tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, 1f);
                startTime = Time.time;
                displaying = true;
            }
        }

        /// <summary>
        /// Only the default, Salavan and space banks are returned, in that order, and SetLineBanks
        /// reads them back by the same indices. The sprint and lift banks stay as assigned.
        /// </summary>
        public List<ItemBank<string>> GetLineBanks()
        {
            List<ItemBank<string>> lineBanks = new List<ItemBank<string>>();
            lineBanks.Add(defaultLineBank);
            lineBanks.Add(salavanLineBank);
            lineBanks.Add(spaceLineBank);
            return lineBanks;
        }

        public void SetLineBanks(List<ItemBank<string>> _lineBanks)
        {
            // An empty list leaves every bank unchanged.
            if (_lineBanks.Count == 0)
                return;
            defaultLineBank = _lineBanks[0];
            salavanLineBank = _lineBanks[1];
            spaceLineBank = _lineBanks[2];
        }
    }
}
