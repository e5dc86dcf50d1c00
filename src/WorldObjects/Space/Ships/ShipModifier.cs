/*
 * Holds the per-ship multipliers that ShipData applies to speed, turning, acceleration, attack,
 * health and fire rate. Each defaults to 1, which leaves the base stat unchanged. It is
 * serializable, so every Ship keeps its own values in the inspector. Ship passes them to its
 * ShipData each frame.
 */
using System;
using UnityEngine;

namespace WorldObjects.Space.Ships
{
    [Serializable]
    public class ShipModifier
    {
        [SerializeField] private float speedModifier = 1;
        [SerializeField] private float angularSpeedModifier = 1;
        [SerializeField] private float accelerationModifier = 1;
        [SerializeField] private float attackModifier = 1;
        [SerializeField] private float healthModifier = 1;
        /// <summary>
        /// Fire rate is multiplied before ShipData inverts it, so a value of 2 halves the time
        /// between shots.
        /// </summary>
        [SerializeField] private float fireRateModifier = 1;

        public float GetSpeedModifier() => speedModifier;
        public float GetAngularSpeedModifier() => angularSpeedModifier;
        public float GetAccelerationModifier() => accelerationModifier;
        public float GetAttackModifier() => attackModifier;
        public float GetHealthModifier() => healthModifier;
        public float GetFireRateModifier() => fireRateModifier;
    }
}
