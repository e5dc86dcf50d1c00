/*
 * Base for every ship. It owns health, target tags, projectile firing and the effects for low
 * health and destruction. Start collects the child components and effect objects and links the
 * ShipData asset to this ship's ShipModifier. Each frame, Update runs the fire effect, the
 * detection radius, movement and then the subclass's firing logic, in that order. Lasers,
 * projectiles and other callers deal damage through Damage. That method either lowers health or,
 * on a lethal hit, shows the explosion and returns true, so the attacker can call ProcessKill.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WorldObjects.Space.Ships
{
    
    using Effects;
    using Interfaces;

    public abstract class Ship : MonoBehaviour, IDamageable
    {
        public delegate void EventHandler();
        
        [SerializeField] protected float health;
        [SerializeField] protected List<string> targetTags;
        [SerializeField] protected Transform projectileSpawnPoint;
        [SerializeField] protected CircleCollider2D detectionCollider;

        [SerializeField] protected MovementController shipController;
        [SerializeField] protected ShipModifier shipModifier;
        [SerializeField] protected ShipData shipData;
        [SerializeField] protected ShipID shipID;
        [SerializeField] protected Projectile projectilePrefab;

        private DamageFlash damageFlash;
        private GameObject explosion;

        public static readonly float maxSpeed = 10f;
        private SpriteMask spriteMask;
        private SpriteRenderer spriteRenderer;
        
        public event EventHandler OnDamage;
        public event EventHandler OnFire;

        protected float thrust;
        protected float yaw;
        protected float fireTime;
        protected GameObject fire;

        protected virtual void Start()
        {
            shipController = GetComponent<MovementController>();
            spriteMask = GetComponentInChildren<SpriteMask>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            damageFlash = GetComponentInChildren<DamageFlash>();
            spriteMask.sprite = spriteRenderer.sprite;
            // Layer 2 is Unity's built-in Ignore Raycast layer, so default Physics2D raycasts pass
            // through the detection circle.
            detectionCollider.gameObject.layer = 2;
            damageFlash.Init(this, spriteRenderer);

            // The modifier has to be set before GetHealth, because ShipData multiplies every stat
            // by it.
            shipData.SetModifier(shipModifier);
            health = shipData.GetHealth();
            fire = transform.Find("Ship Effects").Find("Fire").gameObject;
            fire.SetActive(false);
            explosion = transform.Find("Ship Effects").Find("Explosion").gameObject;
            explosion.SetActive(false);
        }

        /// <summary>
        /// Subclasses that override Update must call this base method, or movement, effects and
        /// firing all stop.
        /// </summary>
        protected virtual void Update()
        {
            UpdateFireEffect();
            UpdateDetector();
            UpdateMove();
            UpdateFire();
        }

        protected abstract void UpdateFire();

        private void UpdateDetector()
        {
            detectionCollider.radius = shipData.GetDetectionRange();
        }

        protected virtual void UpdateFireEffect()
        {
            // Fire shows below 40% health. For example, 30 out of a maximum of 100 gives 0.3.
            fire.SetActive(GetHealthPercent() < .4f);
        }

        protected virtual void UpdateMove()
        {
            // The modifier is applied again every frame, so a later SetShipModifier takes effect
            // on the next Update.
            shipData.SetModifier(shipModifier);
            shipController.SetSpeed(shipData.GetSpeed());
            // Yaw is negated and scaled by angular speed. Thrust scales acceleration, so a thrust
            // of 0 means no acceleration.
            shipController.SetAngularSpeed(-shipData.GetAngularSpeed() * yaw);
            shipController.SetAcceleration(shipData.GetAcceleration() * thrust);
        }

        protected virtual void Fire()
        {
            OnFire?.Invoke();

            Instantiate(projectilePrefab, projectileSpawnPoint.position,
                    shipController.transform.rotation)
                .Init(shipController.GetHeadingDegrees(), shipData.GetProjectileSpeed(), targetTags, this);

            // Records when this shot was fired, so subclasses can compare it with GetFireRate to
            // limit how often they fire.
            fireTime = Time.time;
        }

        /// <summary>
        /// Health is reduced only when the ship survives the hit. A lethal hit leaves it unchanged.
        /// For example, health 10 and damage 10 fails the test 0 &gt; 0, returns false and keeps
        /// health at 10.
        /// </summary>
        private bool TakeDamage(float damage)
        {
            var survivalCondition = health - damage > 0;
            if (survivalCondition) health -= damage;

            return survivalCondition;
        }

        public virtual bool Damage(float damage, float multiplier = 1f)
        {
            // Damage of zero or less is ignored. It fires no OnDamage and never kills.
            if (damage > 0)
            {
                OnDamage?.Invoke();

                var killCondition = !TakeDamage(damage * multiplier);
                if (killCondition) Destroy();
                return killCondition;
            }

            return false;
        }

        /// <summary>
        /// This only turns on the explosion effect. It does not remove the GameObject.
        /// </summary>
        public virtual void Destroy()
        {
            explosion.SetActive(true);
        }

        protected static bool CheckTargetTags(string targetTag, string _tag)
        {
            return targetTag == _tag;
        }

        /// <summary>
        /// Returns true as soon as one tag matches. An empty list matches nothing.
        /// </summary>
        public static bool CheckTargetTags(List<string> _targetTags, string _tag)
        {
            foreach (var tag in _targetTags)
                if (_tag == tag)
                    return true;

            return false;
        }

        public void SetShipModifier(ShipModifier _shipModifier)
        {
            shipModifier = _shipModifier;
        }

        public void SetHealth(float _health)
        {
            health = _health;
        }

        public float GetHealthPercent()
        {
            return health / shipData.GetHealth();
        }

        public ShipData GetShipData() => shipData;
        public ShipModifier GetShipModifier() => shipModifier;
        public MovementController GetMovementController() => shipController;

        public virtual bool CanDamage() => true;
        public ShipID GetShipID() => shipID;

        public abstract void ProcessKill(Ship _ship);
    }
}
