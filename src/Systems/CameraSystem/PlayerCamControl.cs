using Unity.Cinemachine;
using UnityEngine;
using WorldObjects.Space.Ships.PlayerShip;

namespace Systems.CameraSystem
{
    /// <summary>
    /// Drives the Cinemachine Perlin noise gain as a half-sine pulse whenever the player ship fires
    /// or is damaged.
    /// </summary>
    public class PlayerCamControl : MonoBehaviour
    {
        [SerializeField] private float fireImpulseDuration = 1f;
        [SerializeField] private float fireImpulseAmplitude = 1f;

        [SerializeField] private float damageImpulseDuration = 0.5f;
        [SerializeField] private float damageImpulseAmplitude = 1f;

        [SerializeField] private CinemachineBasicMultiChannelPerlin perlin;

        private float impulseAmplitude;
        private float impulseDuration;
        private float impulseTimer;

        private PlayerShip playerShip;

        void Awake()
        {
            perlin = gameObject.GetComponent<CinemachineBasicMultiChannelPerlin>();
        }
        void Start()
        {
            playerShip = Systems.CoreSystem.GameManagers.SpaceManager.SpaceManager.instance.GetPlayerShip();
            playerShip.OnDamage += DamageImpulse;
            playerShip.OnFire += FireImpulse;
        }

        void Update()
        {
            // Below 10% health every pulse runs at amplitude 2.
            if (playerShip.GetHealthPercent() < .1) impulseAmplitude = 2f;
            UpdateImpulse();
        }

        /// <summary>
        /// A hit restarts the pulse from zero, replacing any fire pulse still running.
        /// </summary>
        private void DamageImpulse()
        {
            impulseTimer = 0;
            impulseDuration = damageImpulseDuration;
            impulseAmplitude = damageImpulseAmplitude;
        }

        private void FireImpulse()
        {
            impulseTimer = 0;
            impulseDuration = fireImpulseDuration;
            impulseAmplitude = fireImpulseAmplitude;
        }

        private void UpdateImpulse()
        {
            if (impulseTimer < impulseDuration)
            {
                impulseTimer += Time.deltaTime;
                // Snapping to the end within one frame makes the sine land exactly on zero, so the
                // shake settles instead of stopping at a small leftover gain.
                if (Mathf.Abs(impulseTimer - impulseDuration) < Time.deltaTime) // if the timer is close to the end of the duration
                {
                    impulseTimer = impulseDuration; // set amplitude to be 0
                }

                // Gain follows sin(pi * t / duration): 0 at the start, the full amplitude halfway,
                // 0 at the end. With duration 1 and t 0.5, gain equals the amplitude.
                perlin.AmplitudeGain = impulseAmplitude * Mathf.Sin(Mathf.PI * (impulseTimer / impulseDuration));
            }
        }

    }
}
