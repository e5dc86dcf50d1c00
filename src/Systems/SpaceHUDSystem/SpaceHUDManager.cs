/*
 * Routes the notification events of the radar, ship-info and landing displays into
 * ShipNotificationDisplay.Notify while this object is enabled, and removes the routes on disable.
 * It also hands the landing and radar displays to other code; PlayerShip, for example, registers
 * itself with the radar display.
 */
using UnityEngine;
using Systems.SpaceHUDSystem.NotificationSystem;
using Systems.SpaceHUDSystem.RadarSystem;
using Systems.SpaceHUDSystem.ShipInfoSystem;


namespace Systems.SpaceHUDSystem
{
    public class SpaceHUDManager:MonoBehaviour
    {
        [SerializeField] private LandingDisplay landingDisplay;
        [SerializeField] private RadarDisplay radarDisplay;
        [SerializeField] private ShipInfoManager shipInfoSystem;
        [SerializeField] private ShipNotificationDisplay shipNotificationDisplay;

        public void OnEnable()
        {
            radarDisplay.OnEnemyDetected += shipNotificationDisplay.Notify;
            // ShipInfoManager calls InfoNotification directly for its health, battery and lock
            // alerts, so this subscription must exist before those alerts run.
            shipInfoSystem.InfoNotification += shipNotificationDisplay.Notify;
            landingDisplay.OnApproach += shipNotificationDisplay.Notify;
        }
        
        public void OnDisable()
        {
            radarDisplay.OnEnemyDetected -= shipNotificationDisplay.Notify;
            shipInfoSystem.InfoNotification -= shipNotificationDisplay.Notify;
            landingDisplay.OnApproach -= shipNotificationDisplay.Notify;
        }
        
        public LandingDisplay GetLandingDisplay()
        {
            return landingDisplay;
        }

        public RadarDisplay GetRadarDisplay()
        {
            return radarDisplay;
        }
    }
}
