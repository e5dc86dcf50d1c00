/*
 * Draws the ship's radar. Each physics step turns a sweep line, points the heading needle and
 * writes the heading. Each late frame spawns a fading blip for every ship hit within
 * sweepResolution degrees of the sweep. Distances scale onto the radar face and cap at
 * longRangeDistance, with long-range hits drawn without a border. Enemy hits inside long range
 * raise one alert per stretch of sweeps that contain enemies.
 */
using System;
using System.Collections.Generic;
using Systems.SpaceHUDSystem.NotificationSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WorldObjects.Space.Ships.PlayerShip;

namespace Systems.SpaceHUDSystem.RadarSystem
{
    public class RadarDisplay : MonoBehaviour
    {
        #region Inspector Fields
        public event ShipNotificationDisplay.NotificationEvent OnEnemyDetected;
        /// <summary>
        /// Half-width, in degrees, of the wedge around the sweep angle where hits are drawn.
        /// </summary>
        [Header("Config")] [SerializeField] private float sweepResolution = 5f;
        /// <summary>
        /// Divides the sweep rate to give the blip fade rate passed to BlipRenderer, so 1 makes a
        /// blip last one sweep period and 2 makes it last two.
        /// </summary>
        [SerializeField, Tooltip("Duration of blip life time as percentage of the sweep period")] private float blipLifeTimePercent = 1f;

        /// <summary>
        /// Measured in revolutions per second, since UpdateRadar multiplies it by 360. Its sign
        /// sets the sweep direction.
        /// </summary>
        [SerializeField] private float sweepAngularSpeed;
        [Header("Style")]
        [SerializeField] private Color defaultColor;
        [SerializeField] private Color tellerColor;
        [SerializeField] private Color nobelColor;
        [SerializeField] private Color enemyColor;

        [Header("UI Elements")]
        [SerializeField] private PlayerShip ship;
        [SerializeField] private RectTransform background;
        [SerializeField] private RectTransform radarImage;
        [SerializeField] private Image pointerImage;
        [SerializeField] private TMP_Text headingText;
        [SerializeField] private GameObject blipPrefab;
        #endregion

        #region Private Fields
        private Notification enemyNotification = new Notification("Alert: ", "Enemy Ship(s) Detected Nearby", priority: 0, 1f);
        /// <summary>
        /// Set once a raised alert is accepted. It is cleared only at a new sweep if the previous
        /// sweep found no close enemy.
        /// </summary>
        private bool enemyAlerted = false;
        private bool newSweep = false;
        private bool enemyOnSweep = false;

        private float pointerHeading;
        /// <summary>
        /// Hits at or beyond this distance are drawn at the rim as long-range blips. It has to be
        /// set before blips render, because positions divide by it.
        /// </summary>
        private float longRangeDistance;
        private float sweepAngle;
        private List<SpaceHUD.RadarSystem.Hit> hits;
        #endregion

        private void FixedUpdate()
        {
            UpdateRadar();
            UpdatePointer();
            UpdateScreenText();
        }
        private void LateUpdate()
        {
            RenderBlips();
        }
        void UpdateRadar()
        {
            sweepAngle += sweepAngularSpeed * 360f * Time.deltaTime; //Update rotation in degrees
            sweepAngle %= 360; //Clamp to +-360
            radarImage.rotation = Quaternion.Euler(0, 0, sweepAngle); //Add rotation to radarDisplay
            // A sweep counts as new on the step that brings the angle back within one step of
            // zero, so a fast sweep cannot skip it.
            newSweep = Math.Abs(sweepAngle) <= Math.Abs(sweepAngularSpeed * 360f * Time.deltaTime);
        }

        /// <summary>
        /// Uses the same heading as UpdateScreenText, so the needle and the text agree.
        /// </summary>
        void UpdatePointer()
        {
            pointerHeading = ship.GetMovementController().GetHeadingDegrees();
            pointerImage.transform.rotation = Quaternion.Euler(0, 0, pointerHeading);
        }

        void UpdateScreenText()
        {
            int heading = (int)ship.GetMovementController().GetHeadingDegrees();
            // Negative headings are wrapped, so -90 shows as 270°.
            headingText.text = "HDG: " + (heading < 0 ? 360 + heading : heading) + "°";
        }

        void RenderBlips()
        {
            // Runs before this frame's hits, so a sweep with no close enemy re-arms the alert for
            // the next sighting.
            if (newSweep)
            {
                if (!enemyOnSweep) { enemyAlerted = false; }
                enemyOnSweep = false;
            }
            hits = ship.GetHits();
            foreach (SpaceHUD.RadarSystem.Hit hit in hits)
            {
                if (Math.Abs(hit.GetAngle() - sweepAngle) <= sweepResolution)
                {
                    var clampedDist = Mathf.Clamp(hit.GetDistance(), 0, longRangeDistance);
                    var isLongRange = hit.GetDistance() >= longRangeDistance;

                    // The usable radius is 90% of half the background width. For a 200-wide
                    // background, a hit at half of longRangeDistance sits 45 units from the
                    // center.
                    float radarMaxSize = background.rect.width / 2f * 0.9f;
                    float radarDist = (clampedDist / longRangeDistance) * radarMaxSize;
                    Vector2 position = Tools.DegreeToVector2(hit.GetAngle()) * radarDist;

                    // Long-range hits start at 1.75, but a MEDIUM or LARGE size class overwrites
                    // this. For example, a large long-range hit ends up at 1.5.
                    float sizeMultiplier = isLongRange ? 1.75f : 1f;
                    switch (hit.GetSizeClass())
                    {
                        case SpaceHUD.RadarSystem.Hit.SizeClass.MEDIUM: sizeMultiplier = 1.25f; break;
                        case SpaceHUD.RadarSystem.Hit.SizeClass.LARGE: sizeMultiplier = 1.5f; break;
                        default: break;
                    }

                    Color c = defaultColor;
                    switch (hit.GetSignature())
                    {
                        case SpaceHUD.RadarSystem.Hit.TellerString: c = tellerColor; break;
                        case SpaceHUD.RadarSystem.Hit.NobelString: c = nobelColor; break;
                        case SpaceHUD.RadarSystem.Hit.EnemyString:
                            if (!isLongRange)
                            {
                                enemyOnSweep = true;
                                if (!enemyAlerted)
                                {
                                    // The alert is marked only when the notification display
                                    // accepts it, so a refused alert is retried on later hits.
                                    if (OnEnemyDetected(enemyNotification))
                                        enemyAlerted = true;
                                }
                                c = enemyColor;
                            }
                            break;
                        default: break;
                    }

                    //Spawn BLip Trail
                    float lifeTime = Math.Abs(sweepAngularSpeed) / blipLifeTimePercent;
                    
                    // Each frame that a hit stays inside the wedge spawns another blip, which
                    // leaves a fading trail behind the sweep.
                    GameObject renderObj = Instantiate(blipPrefab, Vector3.zero, Quaternion.identity);
                    renderObj.transform.SetParent(background.transform);
                    renderObj.GetComponent<BlipRenderer>().Init(position, isLongRange, lifeTime, sizeMultiplier, c);
                }
            }
        }

        public void SetShip(PlayerShip _ship) { ship = _ship; }
        public void SetLongRangeDistance(float _longRangeDistance) { longRangeDistance = _longRangeDistance; }
    }
}
