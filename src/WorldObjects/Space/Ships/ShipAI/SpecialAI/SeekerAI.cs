/*
 * A ShipAI whose shot launches a MissileAI from the spawn point at its current target, at most
 * once per fire rate.
 */
using UnityEngine;
using WorldObjects.Interfaces;

namespace WorldObjects.Space.Ships.ShipAI.SpecialAI
{
    public class SeekerAI : ShipAI
    {
        [SerializeField]
        private GameObject missilePrefab;
        [SerializeField]
        private float missileSpeed = 10.0f;

        protected override void Fire()
        {
            if (Time.time - fireTime <= shipData.GetFireRate())
            {
                return;
            }
            fireTime = Time.time;
            GameObject missile = Instantiate(missilePrefab, projectileSpawnPoint.position, shipController.transform.rotation);
            // The missile gets this ship's own targetTags list, not a copy, so tags added later
            // apply to both.
            missile.GetComponent<MissileAI>().Init(missileSpeed, targetTags, this, activeTarget);
        }

    }

}
