/*
 * A timed missile that flies at full thrust while ShipAI's state machine does the steering. It
 * blows up either when it touches a target ship, damaging that ship, or when its timer runs out. A
 * launcher must call Init, which supplies the speed, target tags, target, and the origin ship used
 * for damage and retaliation.
 */
using System.Collections.Generic;
using UnityEngine;
using WorldObjects.Interfaces;

namespace WorldObjects.Space.Ships.ShipAI.SpecialAI
{
    public class MissileAI : ShipAI
    {
        [SerializeField][Tooltip("Time Until Missile Explodes")]
        private float timer;
        protected Ship ship;
        protected const float detonationTime = 5;

        protected override void Update()
        {
            base.Update();
            UpdateDetonate();
        }

        private void OnCollisionStay2D(Collision2D _hit)
        {
            if ((_hit.gameObject.transform.position - transform.position).magnitude < 1)
            {
                IDamageable target = _hit.gameObject.GetComponent<IDamageable>();
                if (target != null && CheckTargetTags(targetTags, _hit.gameObject.tag))
                {
                    ShipAI enemy = _hit.gameObject.GetComponent<ShipAI>();
                    if(enemy != null)
                    {
                        // Marking the launcher as attacker makes the hit ship's Damage add the
                        // launcher's tag to its targets and turn on it.
                        enemy.SetAttacker(ship);
                    }
                    if (target.CanDamage())
                    {
                        target.Damage(ship.GetShipData().GetAttack());
                    }
                    Destroy();
                }
            }
        }

        public void Init(float _speed, List<string> _targetTags, Ship origin, Ship _target)
        {
            shipController.SetSpeed(_speed);
            targetTags = _targetTags;
            // ShipAI's contact scan clears this on the next frame unless the target lies within
            // the detection collider.
            activeTarget = _target;
            // Replaces any timer set in the inspector with the five-second constant.
            timer = detonationTime;
            ship = origin;
        }

        protected virtual void UpdateDetonate()
        {
            if (timer > 0f)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                Destroy();
            }
        }
        
        protected override void UpdateThrust()
        {
            thrust = 1;
        }

    }
}
