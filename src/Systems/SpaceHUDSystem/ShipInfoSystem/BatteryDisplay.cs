/*
 * Shows battery charge as whole-number percent text and a fill mask, both drawn from the 0–1 value
 * set through UpdateValue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Systems.SpaceHUDSystem.ShipInfoSystem
{
    [System.Serializable]
    public class BatteryDisplay : ShipInfoDisplay
    {
        [SerializeField] private float maxAngle;
        /// <summary>
        /// ShipInfoManager compares the energy fraction against this threshold for its low-battery
        /// warnings.
        /// </summary>
        public static float lowBattery = .2f;
        [SerializeField] private TMP_Text batteryPercentText;
        [SerializeField] private Image batteryPercentFillMask;

        protected override void UpdateDisplay()
        {
            batteryPercentText.text = ((int)Tools.Round(value*100,0)).ToString();
            batteryPercentFillMask.fillAmount = Tools.Map(value, 0, maxAngle, 0,1);
        }
        
    }
}
