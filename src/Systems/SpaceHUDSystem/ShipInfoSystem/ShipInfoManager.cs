/*
 * Feeds the player ship's health, energy, speed and ammo to their displays every frame and raises
 * InfoNotification warnings. Start fetches the ship from SpaceManager and subscribes to its
 * target, damage, magazine and ammo events, and OnDestroy removes those same subscriptions. Alert
 * flags make the health and battery warnings go out once each time a value drops below its
 * threshold. A flag is set only when the notification call returns true, so a refused warning is
 * tried again on the next frame.
 */
using Systems.CoreSystem.GameManagers.SpaceManager;
using Systems.SpaceHUDSystem.NotificationSystem;
using UnityEngine;
using UnityEngine.Serialization;
using WorldObjects.Space.Ships;
using WorldObjects.Space.Ships.PlayerShip;
using WorldObjects.Space.Ships.PlayerShip.Magazine;
using Systems.AudioSystem;

namespace Systems.SpaceHUDSystem.ShipInfoSystem
{
    public class ShipInfoManager : MonoBehaviour
    {
        [SerializeField] private AmmoDisplay ammoDisplay;
        [SerializeField] private BatteryDisplay batteryDisplay;
        [SerializeField] private HealthDisplay healthDisplay;
        [SerializeField] private SpeedDisplay speedDisplay;

        public event ShipNotificationDisplay.NotificationEvent InfoNotification;



        /// <summary>
        /// Each flag records that its warning was accepted. It is cleared only when the condition
        /// ends, which lets the warning be sent again after the next dip.
        /// </summary>
        private bool healthAlerted;
        private bool batteryAlerted;
        private bool lowBatteryAlerted;
        private bool lockAlerted;


        PlayerShip playerShip;
        /// <summary>
        /// Holds the exact delegate value added in Start, so OnDestroy removes the same value.
        /// </summary>
        private Ship.EventHandler damageHandler;

        /// <summary>
        /// Subscriptions are made once in Start, so they are removed only on destroy.
        /// </summary>
        private void OnDestroy()
        {
            playerShip.OnTargetAcquired -= DispatchTargetAcquired;
            playerShip.OnTargetLost -= DispatchTargetLost;
            playerShip.OnDamage -= damageHandler;
            playerShip.GetMagazine().OnMagazineEnabled -= DispatchMagazineEnabled;
            playerShip.GetMagazine().OnMagazineDisabled -= DispatchMagazineDisabled;
            playerShip.GetResourceData().OnAmmoDepleted -= DispatchAmmoDepleted;
        }
        
        private void Start()
        {
            playerShip = SpaceManager.instance.GetPlayerShip();
            playerShip.OnTargetAcquired += DispatchTargetAcquired;
            playerShip.OnTargetLost += DispatchTargetLost;
            // Copies healthDisplay's handler as it is now, and keeps the copy to remove it later.
            // HealthDisplay.OnEnable must have run before this for damage to animate.
            damageHandler = healthDisplay.DisplayEventHandler;
            playerShip.OnDamage += damageHandler;
            playerShip.GetMagazine().OnMagazineEnabled += DispatchMagazineEnabled;
            playerShip.GetMagazine().OnMagazineDisabled += DispatchMagazineDisabled;
            playerShip.GetResourceData().OnAmmoDepleted += DispatchAmmoDepleted;

        }

        private void Update()
        {
            var resourceData = playerShip.GetResourceData();

            healthDisplay.UpdateValue(playerShip.GetHealthPercent());

            batteryDisplay.UpdateValue(resourceData.GetEnergyPercent());

            speedDisplay.UpdateValue(playerShip.GetMovementController().GetCurrentSpeed());

            ammoDisplay.UpdateAmmo(resourceData.GetProjectileCount(), resourceData.GetProjectileCapacity(), playerShip.GetMagazine());

            // The alerts run after the displays so that both read the same frame's values.
            UpdateHealthAlert();

            UpdateBatteryAlert(resourceData);
        }

        private void UpdateHealthAlert()
        {
            if (playerShip.GetHealthPercent() < HealthDisplay.lowHealth)
            {
                if (!healthAlerted)
                {
                    var healthPercent = (int)(playerShip.GetHealthPercent() * 100);
                    var notification = new Notification("Warning: ", $"Critical Hull Damage [Integrity: {healthPercent}%]", 3, 1);
                    // When several handlers are attached, only the last handler's return value
                    // decides the result. For example, health 0.15 is below 0.2 and produces
                    // "Integrity: 15%".
                    if (InfoNotification(notification))
                    {
                        healthAlerted = true;
                    }
                }
            }
            else
            {
                // Health at or above the threshold re-arms the warning.
                healthAlerted = false;
            }
        }
        
        private void UpdateBatteryAlert(ResourceData resourceData)
        {
            
            // There are two tiers below 20 percent. For example, energy at 0.03 gives 3, which
            // sends the critical message once; the low-battery message is then also sent once,
            // unless it has already gone out.
            if (resourceData.GetEnergyPercent() < BatteryDisplay.lowBattery)
            {
                var energyPercent = (int)(resourceData.GetEnergyPercent() * 100);

                if (energyPercent < 5)
                {
                    var notification = new Notification("Warning: ", $"Critically Low Battery[{energyPercent}%] - Reduce Activity", 2, 1);
                    if (!lowBatteryAlerted)
                    {
                        if (InfoNotification(notification))
                        {
                            lowBatteryAlerted = true;
                        }

                    }
                }
                else
                {
                    // Rising back to 5 percent or more, while still under 20 percent, clears only
                    // the critical flag, so a new drop under 5 percent sends it again.
                    lowBatteryAlerted = false;
                }


                // Returning here skips only the low-battery message; the critical check above has
                // already run.
                if (batteryAlerted)
                {
                    return;
                }

                var notificationLowBattery = new Notification("Warning: ", $"Low Battery: [{energyPercent}%]", 2, 1);
                if (InfoNotification(notificationLowBattery))
                {
                    batteryAlerted = true;
                }
            }
            else
            {
                // Only recovery to 20 percent or more re-arms the low-battery message.
                batteryAlerted = false;
            }

        }

        private void DispatchTargetLost()
        {
            // PlayerShip raises OnTargetLost in every frame where its auto-aim conditions fail, so
            // this re-arms the lock alert for the next acquisition.
            lockAlerted = false;
        }
        private void DispatchTargetAcquired()
        {
            var notification = new Notification("System Alert", "Target Lock", 0, 1);
            // OnTargetAcquired fires in every locked frame, and this flag limits the alert to once
            // per lock.
            if (lockAlerted) return;
            if (InfoNotification(notification))
            {
                lockAlerted = true;
            }
        }

        private void DispatchMagazineDisabled()
        {
            // Magazine.Fire raises this when it is called while slowed. The same sound as ammo
            // depletion plays here.
            InfoNotification?.Invoke(new Notification("System Alert: ", "Weapon Systems Offline", 0, 1));
            SpaceManager.instance.GetAudioManager().PlayClip(AudioID.SFX_AMMO_DEPLETED);
        }
        private void DispatchMagazineEnabled()
        {
            // Magazine.Update raises this once a slowed magazine has every round fully reloaded.
            InfoNotification?.Invoke(new Notification("System Alert: ", "Weapon Systems Online", 3, 1));
        }

        private void DispatchAmmoDepleted()
        {
            Debug.Log("Invoking Ammo Depletion Notification");
            // ResourceData raises this on every fire attempt made with zero projectiles, so it can
            // repeat.
            InfoNotification?.Invoke(new Notification("System Alert: ", "Ammo Depleted", 0, 1));
            SpaceManager.instance.GetAudioManager().PlayClip(AudioID.SFX_AMMO_DEPLETED);
        }
    }
}
