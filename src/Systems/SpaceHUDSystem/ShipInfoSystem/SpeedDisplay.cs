/*
 * Shows the ship's speed as whole-number text and sets the speedometer fill from the inherited
 * value through Tools.Map, using maxAngle and Ship.maxSpeed as ranges.
 */
using System;
using Systems.ItemSystem;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using WorldObjects.Space.Ships;

namespace Systems.SpaceHUDSystem.ShipInfoSystem
{
    [Serializable]
    public class SpeedDisplay : ShipInfoDisplay
    {
        [SerializeField] private float maxAngle;
        [SerializeField] private TMP_Text speedText;
        [SerializeField] private Image speedometerFillMask;

        protected override void UpdateDisplay()
        {
            // The invariant culture keeps the number free of locale-specific formatting.
            speedText.text = Tools.Round(value, 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            speedometerFillMask.fillAmount = Tools.Map(value, 0, maxAngle, 0, Ship.maxSpeed);
        }
    }
}
