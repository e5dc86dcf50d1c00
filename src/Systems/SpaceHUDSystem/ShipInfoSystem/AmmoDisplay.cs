/*
 * Shows the ship's ammo count, its capacity and one icon per magazine round. UpdateAmmo stores the
 * values and the magazine, then redraws. Each icon's alpha follows its round's reload progress,
 * and the icons take a red tint while the magazine is slowed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WorldObjects.Space.Ships.PlayerShip.Magazine;
using TMPro;

namespace Systems.SpaceHUDSystem.ShipInfoSystem
{
    [System.Serializable]
    public class AmmoDisplay : ShipInfoDisplay
    {

        [SerializeField] private TMP_Text countText;
        [SerializeField] private TMP_Text capacityText;
        [SerializeField] private List<Image> roundImages;

        float ammoCount;
        float ammoCapacity;
        Magazine magazine;



        /// <summary>
        /// Called every frame. Having fewer icons than rounds logs a warning, and the rounds past
        /// the last icon are not shown.
        /// </summary>
        public void UpdateAmmo(int count, int capacity, Magazine _magazine)
        {
            ammoCount = count;
            ammoCapacity = capacity;
            magazine = _magazine;
            if (roundImages.Count < magazine.GetRounds().Count)
            {
                Debug.LogWarning("not enough round icons in display");
            }
            UpdateDisplay();
        }
        protected override void UpdateDisplay()
        {
            countText.text = ammoCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            capacityText.text = ammoCapacity.ToString(System.Globalization.CultureInfo.InvariantCulture);
            int i = 0;
            foreach (var round in magazine.GetRounds())
            {
                // Stops when the icons run out, so rounds past the last icon are not drawn.
                if (i == roundImages.Count) break;
                // Green and blue drop to zero while the magazine is slowed, which leaves only the
                // red channel.
                var red = (magazine.IsSlowed()) ? 0 : 255;
                // Raising the reload percent to the fourth power keeps an icon faint until its
                // round is nearly loaded. For example, 0.5 gives an alpha of 0.0625 and 0.9 gives
                // about 0.66.
                roundImages[i].color = new Color(255, red, red, Mathf.Pow(round.ReloadPercent(),4));
                i++;
            }
            // Icons with no matching round are made fully transparent.
            for (int j = i; j < roundImages.Count; j++)
            {
                roundImages[j].color = new Color(255, 255, 255, 0);
            }
        }
    }
}
