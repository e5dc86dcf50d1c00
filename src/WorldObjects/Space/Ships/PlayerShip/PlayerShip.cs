/*
 * Player-controlled Ship: it reads the Move, Fire and Drift input actions, pays for thrust with
 * ResourceData energy, and fires through the ammo count and the Magazine. Each frame it scans the
 * detection collider to build radar Hits and to auto-aim. Start registers the ship and its
 * long-range distance with the HUD radar display. Auto-aim picks the contact most aligned with the
 * heading inside autoAngularRange, preferring the nearer contact when alignment is within 0.1. It
 * turns the ship toward that contact and raises OnTargetAcquired only when the contact is in
 * range, the player is not yawing and the contact's tag is a target tag.
 */
using System.Collections.Generic;
using System.Linq;
using Systems.CoreSystem.GameManagers.SpaceManager;
using UnityEngine;
using UnityEngine.InputSystem;

using WorldObjects.Surface.Player;
using WorldObjects.Space.Ships.PlayerShip.Magazine;
using WorldObjects.Interfaces;
using SpaceHUD.RadarSystem;



namespace WorldObjects.Space.Ships.PlayerShip
{
    public class PlayerShip : Ship
    {

        [SerializeField, Tooltip("How many degrees the auto aim system can adjust ship yaw")]
        [Range(0, 90)] private float autoAngularRange = 30;
        [SerializeField] private float maxAutoRange = 10;
        [SerializeField] private float minAutoRange = 5;

        [SerializeField] private ResourceData resourceData;

        private InputAction driftAction, fireAction;
        private PlayerInteractor interactor;
        private Magazine.Magazine magazine;
        private InputAction moveAction;
        private Vector2 moveValue;

        private List<Hit> hits = new List<Hit>();

        public delegate void PlayerShipEventHandler();
        public event PlayerShipEventHandler OnTargetAcquired, OnTargetLost;

        private void Awake()
        {
            // SetResourceData resizes this magazine, so it is fetched in Awake, which runs before
            // any Start.
            magazine = gameObject.GetComponent<Magazine.Magazine>();
        }

        protected override void Start()
        {
            base.Start();
            SpaceManager.instance.GetSpaceHUDManager().GetRadarDisplay().SetShip(this);
            SpaceManager.instance.GetSpaceHUDManager().GetRadarDisplay().SetLongRangeDistance(shipData.GetLongRangeDistance());
            moveAction = InputSystem.actions.FindAction("Move");
            fireAction = InputSystem.actions.FindAction("Fire");
            driftAction = InputSystem.actions.FindAction("Drift");
        }

        protected override void Update()
        {
            base.Update();
            UpdateContacts();
        }


        protected override void UpdateMove()
        {
            shipController.SetDrift(driftAction.IsPressed());
            moveValue = moveAction.ReadValue<Vector2>();

            yaw = moveValue.x;

            // Thrust is applied only if the battery can pay for it. Cost per frame is |y| *
            // efficiency * deltaTime, so full thrust at efficiency 1 and 60 fps costs about 0.0167
            // energy per frame. When the battery cannot pay, thrust is zero.
            thrust = 0;
            if (resourceData.ConsumeEnergy(Mathf.Abs(moveValue.y * resourceData.GetEngineEfficiency()) * Time.deltaTime))
            {
                thrust = moveValue.y;
            }

            base.UpdateMove();
        }

        protected override void UpdateFire()
        {
            // Only the frame the button is pressed counts, so holding the button fires once.
            if (!fireAction.WasPressedThisFrame()) return;
            if (resourceData.ConsumeProjectile())
            {
                // A projectile is taken first and refunded when the fire-rate cooldown has not
                // passed or the magazine refuses. The && skips magazine.Fire during the cooldown,
                // so no round is spent then. For example, a fire rate of 0.5 with the last shot
                // 0.3 seconds ago means a refund.
                if (Time.time - fireTime > shipData.GetFireRate() && magazine.Fire())
                {
                    Fire();
                }

                else resourceData.AddProjectile(1);
            }
        }

        public override void ProcessKill(Ship _ship)
        {
            Debug.Log("Player has killed" + _ship.GetShipID().ToString());
            // Each kill is recorded by ship ID in the active save data.
            SpaceManager.instance.GetActiveSaveData().AddKill(_ship.GetShipID());
        }

        private void UpdateContacts()
        {
            hits.Clear();
            // GetContacts fills at most this array's 200 slots, so any further contacts are not
            // seen.
            var contacts = new Collider2D[200];
            float maxDotProduct = 0;
            float minDist = 0;
            Vector2 bestDirection = Vector2.zero;
            bool validTag = false;
            //check contacts in detection and gather them
            for (int i = 0; i < detectionCollider.GetContacts(contacts); i++)
            {
                // Contacts without IDetectable, or whose detectable tag is "Cloaked", are skipped
                // for both the radar and auto-aim.
                if (contacts[i].GetComponent<IDetectable>() != null && contacts[i].GetComponent<IDetectable>().GetTag() != "Cloaked")
                {
                    Vector2 direction = (Vector2)contacts[i].gameObject.transform.position - (Vector2)shipController.transform.position;
                    var dist = direction.magnitude;
                    var angle = Tools.Vector2ToDegree(direction);

                    // Hits are capped at ShipData.GetDetectionCount(). Contacts past the cap still
                    // take part in auto-aim.
                    if (hits.Count < ShipData.GetDetectionCount())
                        hits = hits.Append(new Hit(dist, angle, contacts[i].GetComponent<IDetectable>())).ToList();


                    var dotProduct = Vector3.Dot(shipController.GetHeadingVector(), direction.normalized);

                    // With the default 30 degrees the threshold is cos 30 ≈ 0.866, so only
                    // contacts within 30 degrees of the heading qualify.
                    if (dotProduct > Mathf.Cos(autoAngularRange * Mathf.Deg2Rad))
                    {
                        // Alignment within 0.1 of the current best is treated as a tie, and the
                        // nearer contact wins. For example, with the best at 0.90 and 8 units, a
                        // contact at 0.95 and 6 units replaces it, while one at 9 units does not.
                        if (Mathf.Abs(dotProduct - maxDotProduct) < 0.1f)
                        {
                            if(dist < minDist)
                            {
                                maxDotProduct = dotProduct;
                                minDist = dist;
                                bestDirection = direction.normalized;
                                validTag = CheckTargetTags(targetTags, contacts[i].gameObject.tag);
                            }
                        }
                        else if (dotProduct > maxDotProduct)
                        {
                            maxDotProduct = dotProduct;
                            minDist = dist;
                            bestDirection = direction.normalized;
                            validTag = CheckTargetTags(targetTags, contacts[i].gameObject.tag);
                        }
      
                    }
                }
            }

            // The range bounds are exclusive. With the defaults of 5 and 10, a contact at 7
            // passes, while one at 4 or 12, any steering input, or no candidate at all raises
            // OnTargetLost.
            if (bestDirection != Vector2.zero && minDist > minAutoRange && minDist < maxAutoRange && yaw == 0)
            {
                // An in-range contact with a non-target tag neither turns the ship nor raises
                // either event.
                if (validTag)
                {
                    Debug.DrawRay(this.transform.position, bestDirection * 2, Color.blue);

                    shipController.SetHeadingVector(bestDirection);
                    OnTargetAcquired?.Invoke();
                }
            }
            else
            {
                OnTargetLost?.Invoke();
            }
        }

        public ResourceData GetResourceData()
        {
            return resourceData;
        }

        public Magazine.Magazine GetMagazine()
        {
            return magazine;
        }

        /// <summary>
        /// UpdateContacts builds a new list on each append, so a reference held across frames does
        /// not update.
        /// </summary>
        public List<Hit> GetHits()
        {
            return hits;
        }

        public void SetResourceData(ResourceData _resourceData)
        {
            resourceData = _resourceData;
            // Resizing rebuilds the magazine's rounds fully loaded.
            magazine.SetClipSize(resourceData.GetMagazineSize());
        }
    }


}
