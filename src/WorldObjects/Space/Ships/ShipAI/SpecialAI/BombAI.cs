/*
 * A bomb that slows to a halt over five seconds while its tick light blinks faster and faster,
 * then detonates into a growing blast circle that damages matching targets each frame. Start
 * records the starting speeds and time. Update runs the missile and detonation steps inherited
 * from MissileAI, then the blink. Explode takes over once Destroy is called, whether by the
 * missile timer running out or by touching a target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldObjects.Interfaces;

namespace WorldObjects.Space.Ships.ShipAI.SpecialAI
{
    public class BombAI : MissileAI
    {
        [SerializeField][Tooltip("Time Until Bomb Stops")]
        private float haltTime;
        [SerializeField][Tooltip("Blast Expansion Time")]
        private float blastTime;
        [SerializeField][Tooltip("Blast Range")]
        private float blastRadius;
        [SerializeField]
        private Color tickColor1, tickColor2;
        [SerializeField]
        private SpriteRenderer tickRenderer;
        [SerializeField]
        private CircleCollider2D blastRadiusCollider2D;
        /// <summary>
        /// These are serialized, but UpdateTick overwrites all three every frame, so values set in
        /// the inspector do not last.
        /// </summary>
        [SerializeField]
        private float decayFactor, tickValue, frequency;
        /// <summary>
        /// Seconds over which the bomb slows to a stop and the blink speeds up.
        /// </summary>
        private const float detonateFrequency = 5.0f;

        private float originalAngularSpeed, originalSpeed, originTime;

        protected override void Start()
        {
            base.Start();
            originalSpeed = shipData.GetSpeed();
            originalAngularSpeed = shipData.GetAngularSpeed();
            originTime = Time.time;
        }
        protected override void Update()
        {
            base.Update();
            UpdateTick();
        }

        private void OnCollisionStay2D(Collision2D _hit)
        {
            if ((_hit.gameObject.transform.position - transform.position).magnitude<1)
            {
                if (_hit.gameObject.GetComponent<IDamageable>() != null)
                {
                    if (CheckTargetTags(targetTags, _hit.gameObject.tag))
                    {
                        Destroy();
                    }
                }
            }
        }

        /// <summary>
        /// Speed and turn rate fall linearly from their starting values: at 2.5 seconds both are
        /// half, and at 5 seconds both are zero. The checks read shipData's values, not the
        /// controller's current speed.
        /// </summary>
        protected override void UpdateDetonate()
        {
            base.UpdateDetonate();
            if(shipData.GetSpeed() > 0)
            {
                shipController.SetSpeed(originalSpeed - originalSpeed * (Time.time - originTime) / detonateFrequency);
            }
            else
            {
                shipController.SetSpeed(0);
            }
            if (shipData.GetAngularSpeed() > 0)
            {
                shipController.SetAngularSpeed(originalAngularSpeed - originalAngularSpeed * (Time.time - originTime) / detonateFrequency);
            }
            else
            {
                shipController.SetAngularSpeed(0);
            }
        }

        private void UpdateTick()
        {
            float elapsedTime = Time.time - originTime;
            // decayFactor is ln(0.2)/5, about -0.32, so frequency = e^(0.32t) climbs from 1 blink
            // per second at launch to 5 (1/0.2) at five seconds.
            decayFactor = Mathf.Log(0.2f)/detonateFrequency;
            frequency = 1.0f / Mathf.Exp(decayFactor*elapsedTime);
            tickValue = Mathf.Cos(2 * Mathf.PI * frequency* elapsedTime);
            // The colour follows the sign of the cosine, so each colour shows for half of each
            // cycle.
            tickRenderer.color = (tickValue > 0) ? tickColor1 : tickColor2;
        }

        protected override IEnumerator Explode()
        {
            // Destroy is called again each frame once the timer has run out, and while the bomb
            // touches its target; the bomb only explodes the first time.
            if (!shipController.enabled)
            {
                yield break;
            }
            shipController.enabled = false;
            gameObject.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
            gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            tickRenderer.enabled = false;
            // This is in radius units per second. A blastRadius of 6 over a blastTime of 2 grows 3
            // units a second, so a blast starting from zero radius lasts about 2 seconds.
            float blastSpeed = blastRadius / blastTime;
            while (blastRadiusCollider2D.radius<blastRadius)
            {
                Collider2D[] contacts = new Collider2D[200];

                blastRadiusCollider2D.radius += Time.deltaTime * blastSpeed;
                for (int i=0; i < blastRadiusCollider2D.GetContacts(contacts); i++)
                {
                    Collider2D contact = contacts[i];
                    IDamageable target = contact.gameObject.GetComponent<IDamageable>();
                    if (target != null && CheckTargetTags(targetTags, contact.gameObject.tag))
                    {
                        if (target.CanDamage())
                        {
                            // Each frame a target stays inside the blast, it is passed the attack
                            // value with that frame's deltaTime as the multiplier.
                            target.Damage(ship.GetShipData().GetAttack(), Time.deltaTime);
                        }
                    }
                }
                // The blast grows by one step each frame, with or without contacts.
                yield return null;
            }
            // The object is removed once the radius reaches blastRadius. If the collider already
            // starts at or beyond that radius, this happens at once and nothing is damaged.
            Destroy(gameObject);
        }


    }
}
