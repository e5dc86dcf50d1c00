/*
 * A ShipAI that fires a continuous laser instead of projectiles, showing a sight beam first as a
 * lock-on. UpdateFire replaces the fire-rate check. While attacking, on target and in range, it
 * goes through EngageLaser, which moves from sight to laser; otherwise it switches both off.
 */
using UnityEngine;
using WorldObjects.Interfaces;

namespace WorldObjects.Space.Ships.ShipAI.SpecialAI
{
    public class SniperAI : ShipAI
    {
        [SerializeField][Tooltip("minimum lase duration")]
        private float minLaseDuration = 1f;
        [SerializeField][Tooltip("minimum lase duration")]
        private float maxLaseDuration = 4f;
        [SerializeField][Tooltip("percent of nominal angular when firing")]
        private float fireAngularSpeed = 0.5f;
        [SerializeField][Tooltip("backwards thrust caused by firing")]
        private float recoil = 0.5f;
        [SerializeField]
        private Laser laser;
        [SerializeField]
        private Laser sight;
        [SerializeField][Tooltip("how long to target before firing laser")]
        private float targetDuration=1f;

        private float laseTime, sightTime;
        protected override void Start()
        {
            base.Start();
            laser.Initialize(this, shipData.GetProjectileSpeed(), targetTags);
            sight.Initialize(this, 100, targetTags);
        }
        protected override void UpdateFire()
        {
            // This is measured from the last time the laser lit, so after the target is lost the
            // laser shuts off at once if it lit more than minLaseDuration ago.
            float laseDuration = Time.time - laseTime;
            if (shipState == ShipState.ATTACKING && onTarget && controls.GetCanFire() && inFireRange)
            {
                EngageLaser();
            }
            else if (laseDuration > minLaseDuration || shipState == ShipState.CRUISING)
            {
                DisengageLaser();
            }
            if (laser.gameObject.activeSelf)
            {
                if (laseDuration > maxLaseDuration)
                {
                    // With the defaults, a 1 s lock is followed by up to 4 s of laser. After that
                    // the laser turns off, and the next call to EngageLaser starts a new sight
                    // lock.
                    laser.gameObject.SetActive(false);
                    sightTime = Time.time;
                }
                // While the laser is on, turning is scaled by fireAngularSpeed and thrust becomes
                // a backward push of recoil.
                yaw = (fireAngularSpeed * yaw);
                thrust = -recoil;
            }
        }

        private void EngageLaser()
        {
            if (!laser.gameObject.activeSelf)
            {
                if (!sight.gameObject.activeSelf)
                {
                    sight.gameObject.SetActive(true);
                    sightTime = Time.time;
                }
                float sightDuration = Time.time - sightTime;


                if (sight.gameObject.activeSelf)
                {
                    // A target whose tag fails the "Player" check gets the laser without waiting
                    // out the sight time.
                    if (sightDuration > targetDuration || !CheckTargetTags("Player", activeTarget.transform.gameObject.tag))
                    {
                        laser.gameObject.SetActive(true);
                        sight.gameObject.SetActive(false);
                        laseTime = Time.time;
                    }
                }
            }
            
        }

        private void DisengageLaser()
        {
            laser.gameObject.SetActive(false);
            sight.gameObject.SetActive(false);
        }

    }

}
