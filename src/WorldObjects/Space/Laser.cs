/*
 * Draws a beam from the owning ship along its current heading and makes it longer every physics
 * step. When the beam reaches a damageable object with a target tag, it stops at that object and
 * damages it for as long as it touches. Initialize has to run first, because it stores the ship,
 * the growth speed, the tags and the sprite's native size. OnEnable and OnDisable then reset the
 * beam each time it is turned on or off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WorldObjects.Space
{
    using Ships;
    using Ships.ShipAI;
    using Interfaces;

    public class Laser : MonoBehaviour
    {
        [SerializeField] private float damage;
        [SerializeField] private SpriteRenderer beamRenderer;
        private float currentSpeed;
        private Vector2 direction, spriteSize;
        private float length;
        private Vector2 nativeSize;
        private Ship ship;
        private float speed;
        private List<string> targetTags;

        private void FixedUpdate()
        {
            // Direction is read from the owning ship every step, so the beam turns as the ship
            // turns.
            direction = ship.GetMovementController().GetHeadingVector();
            var rayNo = Physics2D.Raycast(transform.position, direction);
            var rayNo2 = Physics2D.Raycast(transform.position, direction, length);
            var rayNo3 = Physics2D.Raycast(transform.position, direction, length);
            // Growth speed is restored every step. ProcessHit sets it to zero on a hit, which
            // freezes the beam for that step only.
            currentSpeed = speed;

            if (rayNo && Ship.CheckTargetTags(targetTags, rayNo.transform.gameObject.tag))
                ProcessHit(rayNo);
            else if (rayNo2 && Ship.CheckTargetTags(targetTags, rayNo.transform.gameObject.tag))
                ProcessHit(rayNo2);
            else if (rayNo3 && Ship.CheckTargetTags(targetTags, rayNo.transform.gameObject.tag))
                ProcessHit(rayNo3);

            // Sprite height is the native height plus the current length. With a native size of
            // (1, 2) and a starting length of 1, the size is (1, 3).
            beamRenderer.size = spriteSize + Vector2.up * length;

            // In FixedUpdate, Unity returns the fixed timestep as Time.deltaTime, so the beam
            // grows speed units per second.
            length += currentSpeed * Time.deltaTime;
        }

        /// <summary>
        /// Length starts at half the native sprite height. It is set from nativeSize, so Initialize
        /// must have run already.
        /// </summary>
        private void OnEnable()
        {
            spriteSize = nativeSize;
            length = nativeSize.y / 2;
        }

        private void OnDisable()
        {
            spriteSize = nativeSize;
            length = nativeSize.y / 2;
        }

        /// <summary>
        /// The object is deactivated first, then the renderer's current size is stored as the base
        /// size that OnEnable and FixedUpdate build on.
        /// </summary>
        public void Initialize(Ship _ship, float _speed, List<string> _targetTags)
        {
            gameObject.SetActive(false);
            nativeSize = beamRenderer.size;
            ship = _ship;
            speed = _speed;
            targetTags = _targetTags;
        }

        private void ProcessHit(RaycastHit2D _hit)
        {
            var target = _hit.transform.gameObject.GetComponent<IDamageable>();

            if (target != null && Ship.CheckTargetTags(targetTags, _hit.transform.gameObject.tag))
            {
                // Cutting the beam to the hit distance ends it at the target's surface.
                length = _hit.distance;
                currentSpeed = 0;

                if (target.CanDamage())
                {
                    var shipAI = _hit.transform.GetComponent<ShipAI>();
                    if (shipAI != null) shipAI.SetAttacker(ship);
                    // The ship's attack is multiplied by the frame time, so damage is dealt per
                    // second of contact and not per step.
                    var killCondition = target.Damage(ship.GetShipData().GetAttack(), Time.deltaTime);
                    var targetShip = _hit.transform.gameObject.GetComponent<Ship>();
                    if (killCondition && targetShip != null) ship.ProcessKill(targetShip);
                }
            }
        }
    }
}
