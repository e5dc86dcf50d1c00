/*
 * A ScriptableObject asset that holds a ship's base stats and combines them with the ShipModifier
 * set by SetModifier. Every getter that uses the modifier reads it directly, so SetModifier must
 * be called before any of them. Ship does this in Start and again in every UpdateMove.
 */
using UnityEngine;

namespace WorldObjects.Space.Ships
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "NewShipData", menuName = "ShipData", order = 0)]
    public class ShipData : ScriptableObject
    {
        [SerializeField] private float speed = 5;
        [SerializeField] private float angularSpeed = 100;
        [SerializeField] private float acceleration = 1;
        [SerializeField] private float attack = 1;
        [SerializeField] private float fireRate = 3;
        [SerializeField] private float projectileSpeed = 30;
        [SerializeField] private float drillSpeed;
        [SerializeField] protected float mass = 1;

        [SerializeField] protected float detectionRange = 100f;
        private static int detectionCount = 100;
        private ShipModifier modifier;
        /// <summary>
        /// Base health is not serialized, so it is always 100 before the health modifier is
        /// applied.
        /// </summary>
        private float health = 100;

        public virtual float GetMass() => mass;
        public float GetSpeed() => speed * modifier.GetSpeedModifier();

        public float GetAngularSpeed() => angularSpeed * modifier.GetAngularSpeedModifier();

        public float GetAcceleration()
        {
            // The result comes from speed, not from the serialized acceleration. It is also
            // written back to that field. With speed 5 and a modifier of 1, it gives 3.75.
            acceleration = speed*.75f * modifier.GetAccelerationModifier();
            return acceleration;
        }

        public float GetAttack() => attack * modifier.GetAttackModifier();
        /// <summary>
        /// Returns the time between shots in seconds. A fireRate of 3 with a modifier of 1 gives
        /// about 0.333.
        /// </summary>
        public float GetFireRate() => 1 / (fireRate * modifier.GetFireRateModifier());

        public float GetProjectileSpeed() => projectileSpeed;

        public float GetDrillSpeed() => drillSpeed;

        public float GetDetectionRange() => detectionRange;
        /// <summary>
        /// Long range is 20% of detection range. A range of 100 gives 20.
        /// </summary>
        public float GetLongRangeDistance() => detectionRange * .2f;
        public float GetHealth() => health * modifier.GetHealthModifier();

        /// <summary>
        /// The count is static, so it is shared by every ShipData asset.
        /// </summary>
        public static int GetDetectionCount() => detectionCount;

        public void SetModifier(ShipModifier _modifier)
        {
            modifier = _modifier;
        }

        public void SetAttack(float _attack)
        {
            attack = _attack;
        }
    }
}
