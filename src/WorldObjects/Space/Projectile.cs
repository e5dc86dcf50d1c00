/*
 * A projectile that moves through the inherited MovementController and damages the first target it
 * touches. Start records where it spawned. Once Init has supplied its heading, speed, target tags
 * and owner, each physics step moves it, and it is destroyed after going more than destroyRadius
 * from the spawn point. A trigger hit on a damageable object with a target tag damages that object
 * once, gives the kill to the owner and removes the projectile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WorldObjects.Space
{
    using Ships;
    using Ships.ShipAI;
    using Interfaces;

    public class Projectile : MovementController
    {
        private bool hasOriginated;
        private List<string> targetTags;

        private const float destroyRadius = 50f;

        private Vector3 origin;
        private Ship ship;
        
        protected override void Start()
        {
            base.Start();
            origin = rb.position;
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // The range check runs only after Init, so a projectile that was never initialized is
            // never removed for range.
            if (hasOriginated)
            {
                base.FixedUpdate();

                if (Vector3.Distance(transform.position, origin) > destroyRadius) Destroy(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D hit)
        {
            var target = hit.gameObject.GetComponent<IDamageable>();

            if (target != null && Ship.CheckTargetTags(targetTags, hit.gameObject.tag))
            {
                if (target.CanDamage())
                {
                    var shipAI = hit.GetComponent<ShipAI>();
                    if (shipAI != null) shipAI.SetAttacker(ship);
                    var killCondition = target.Damage(ship.GetShipData().GetAttack());
                    var targetShip = hit.gameObject.GetComponent<Ship>();
                    if (killCondition && targetShip != null) ship.ProcessKill(targetShip);
                }

                // The projectile is destroyed on any matching damageable hit, even one where
                // CanDamage is false. Objects without a target tag are passed through.
                Destroy(gameObject);
            }
        }

        public void Init(float _heading, float _speed, List<string> _targetTags, Ship _ship)
        {
            heading = _heading;
            // The given speed is added to the speed the controller already has, not put in its
            // place.
            speed += _speed;
            hasOriginated = true;
            targetTags = _targetTags;
            acceleration = 101;
            ship = _ship;
        }
    }
}
