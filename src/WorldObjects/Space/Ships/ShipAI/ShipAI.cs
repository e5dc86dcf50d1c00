using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldObjects.Interfaces;

namespace WorldObjects.Space.Ships.ShipAI
{
    /*
     * ShipAI
     * @Description: an autonomous ship that is able to detect and roam the region
     * has cruise, combat, and fleet modes in which turning, thrust, and firing are determined by the weights defined in the ShipAIControls class.
     * Derived from Ship Class, forms base for all other enemy ship Ai classes.
     * Uses State Machine to transition between states
     */
    public class ShipAI : Ship, IDetectable
    {
        /// <summary>
        /// ShipState: Defines current state of ShipAI.
        /// Controls what behaviours are activated as follows:
        /// - CRUISING: turn yaw within range defined by ShipAIControls
        /// - ATTACKING: track active target. If in firing range and is onTarget, then fire continuously
        /// - FLEEING: turn away from target to get to a safe distance away.
        /// </summary>
        public enum ShipState { CRUISING, ATTACKING, FLEEING }

        [SerializeField]
        protected ShipAIControls controls;

        protected bool inFireRange = false, onTarget = false;
        protected ShipState shipState;
        protected Ship attacker, activeTarget;

        private bool inStopRange, targetAhead;
        private bool targetDetected, threatDetected, fleetDetected, fleetAvoiding, targetSeen;
        /// <summary>
        /// Health fraction below the flee threshold; with 100 max health and the default 0.5, a
        /// ship at 49 health counts as weak.
        /// </summary>
        private bool isWeak { get { return ((health / shipData.GetHealth()) < controls.GetFleeHealthPercent()); } }
        private float randomSeed, fleetThrust, fleetYaw;
        private Vector3 threatVector, activeTargetVector;
        private Ship nearestThreat;

        /// <summary>
        /// Unity Start Action. Do not use in derived components. Default start actions defined below
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // Per-ship phase offset so the aggro cycle and the cruise noise of fleet members do
            // not move in lockstep.
            randomSeed = Random.Range(0.0f, 1.0f);
            shipState = ShipState.CRUISING;
            // Health starts at the full value from shipData, so GetHealthPercent begins at 1.
            health = shipData.GetHealth();
        }

        /// <summary>
        /// Unity Update Action. Do not use in derived components. Default update actions defined below
        /// </summary>
        protected override void Update()
        {
            base.Update();
            // Order matters: contacts feed the state, the state picks the yaw, and the thrust
            // reads the yaw just set.
            UpdateContacts();
            UpdateState();
            UpdateYaw();
            UpdateThrust();
            // Cruising runs at the cruise speed percent of the shipData speed.
            shipController.SetSpeed((shipState == ShipState.CRUISING) ? (shipData.GetSpeed() * controls.GetCruiseSpeedPercent()) : shipData.GetSpeed());
        }

        /// <summary>
        /// IDetectable Interface Function for getting size of object
        /// </summary>
        /// <returns> Ship Mass</returns>
        public float GetSize()
        {
            return shipData.GetMass();
        }
        /// <summary>
        /// IDetectable Interface Function for getting Tag of object
        /// </summary>
        /// <returns> Ship Tag</returns>
        public string GetTag()
        {
            return gameObject.tag;
        }
        //
        // --- Fire Code Implementations --- below
        //
        /// <summary>
        /// Update action for firing weapon. Refer to attatched behaviours defined in the ShipAIControls class
        /// Eligble to fire if is not within the fire rate, is in the ATTACKING state, and is in fire range
        /// </summary>
        protected override void UpdateFire()
        {
            // All five conditions must hold; onTarget is refreshed only in the ATTACKING branch of
            // UpdateYaw, so it keeps its last value in other states.
            if ((Time.time - fireTime > shipData.GetFireRate()) && shipState == ShipState.ATTACKING && onTarget && controls.GetCanFire() && inFireRange)
            {
                Fire();
            }
        }

        /// <summary>
        /// Update for the fire effect. Starts fire when 10% health. override to change effect behaviour.
        /// </summary>
        protected override void UpdateFireEffect()
        {
            fire.SetActive((GetHealthPercent() < 0.1f));
        }

        //
        // --- Sensor and State Code Implementations --- below
        //

        /// <summary>
        /// Updates detected targets, fleet members, and threats
        ///     Targets are objects with Tags that match the targetTags list
        ///     Fleet members share the Tags with this ShipAI
        ///     Threats are objects with Tags that match the targetTags list with a distance less than the closest detected so far
        /// This routine is computationaly heavy, as it loops through detected objects every time step
        /// 
        /// </summary>
        private void UpdateContacts()
        {
            //initialize values
            Collider2D[] contacts = new Collider2D[200];
            // detectionCount counts targets and fleet members together, so fleet contacts use up
            // the target budget from GetDetectionCount.
            int detectionCount = 0, fleetCount = 0;
            // Infinity means no fleet speed or threat distance has been seen yet this frame.
            float closestDistance = float.PositiveInfinity, slowestSpeed = float.PositiveInfinity;
            Vector2 fleetHeading = Vector2.zero, fleetPosition = Vector2.zero;
            // The nearest threat is found again each frame, so one that has left range is dropped.
            nearestThreat = null;
            fleetAvoiding = false;
            targetSeen = false;

            //loop through contacted game objects
            for (int i = 0; i < detectionCollider.GetContacts(contacts); i++)
            {
                //get ship
                Ship s = contacts[i].GetComponent<Ship>();
                // Contacts without a Ship component, such as debris, are ignored.
                if (s != null)
                {
                    //check for target
                    if (CheckTargetTags(targetTags, s.tag) && detectionCount < ShipData.GetDetectionCount())
                    {
                        // Once the detection limit is reached, further target-tagged ships are
                        // skipped, and they are not counted as fleet members either.
                        detectionCount++;
                        closestDistance = UpdateTarget(s, closestDistance);
                    }
                    //check for fleet member
                    else if (CompareTag(s.tag))
                    {
                        // Only fleet members within the gather radius add to the sums, so only
                        // they count toward the averages below.
                        detectionCount++;
                        if (Vector2.Distance(s.transform.position, shipController.transform.position) < controls.GetFleetGatherRadius())
                        {
                            fleetCount++;
                        }
                        (slowestSpeed, fleetHeading, fleetPosition) = UpdateFleet(s, slowestSpeed, fleetHeading, fleetPosition);
                    }
                }
            }
            //update contact flags
            // An active target not in contact this frame has left detection range, so it is dropped.
            if (!targetSeen)
            {
                activeTarget = null;
            }
            targetDetected = activeTarget != null;
            threatDetected = nearestThreat != null;
            // Zero fleet members skips the division below, so there is no divide-by-zero.
            fleetDetected = fleetCount > 0;

            //update fleet controls
            if (fleetDetected)
            {
                // fleetHeading is a sum of unit headings, so this average can be shorter than 1
                // when the members point different ways.
                fleetHeading /= fleetCount;
                fleetPosition /= fleetCount;
                // fleetYaw and fleetThrust keep their last values on frames with no fleet; they
                // are only blended in when fleetDetected is true.
                UpdateFleetControls(slowestSpeed, fleetHeading, fleetPosition);
            }
        }

        /// <summary>
        /// Action to update target given contact
        /// </summary>
        /// <param name="targetShip">Ship object of contact</param>
        /// <param name="closestDistance">Distance to closest target detected this frame</param>
        /// <returns>Closest Distance to object </returns>
        private float UpdateTarget(Ship targetShip, float closestDistance)
        {
            //check for valid target
            if (targetShip != null)
            {
                // Positions are measured from the controller's transform, which is not always the
                // same as this object's transform.
                Vector2 deltaPosition = targetShip.transform.position - shipController.transform.position;
                float distance = deltaPosition.magnitude;
                //check if already tracking target
                if (targetShip == activeTarget)
                {
                    //if the target stops appearing, stop tracking
                    if(activeTarget.CompareTag("Cloaked")){
                        // A tracked target that takes the "Cloaked" tag is dropped; a cloaked ship
                        // found later can still be taken as a new target.
                        Debug.Log(gameObject + "abandoning target" + activeTarget.gameObject);
                        activeTarget = null;
                    }
                    else{
                        targetSeen = true;
                        //update flags and target vector
                        activeTargetVector = deltaPosition.normalized;
                        // A positive dot product means the target lies in the front half-plane of
                        // the heading.
                        targetAhead = Vector3.Dot(shipController.GetHeadingVector(), deltaPosition) > 0;
                        // These range flags update only while the active target is in contact, so
                        // they keep stale values after it is lost.
                        inStopRange = distance < controls.GetStopRange();
                        inFireRange = distance < controls.GetFireRange();
                    }
                }
                //setting target
                else if (activeTarget == null)
                {
                    // The first target seen is kept until it cloaks or leaves range, rather than
                    // switching to the nearest one.
                    activeTarget = targetShip;
                    targetSeen = true;
                }

                //check closest threat
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    // The nearest target-tagged contact is what FLEEING steers away from.
                    nearestThreat = targetShip;
                    threatVector = deltaPosition;
                }
            }
            return closestDistance;
        }

        /// <summary>
        /// Action for updating fleet members given contact
        /// </summary>
        /// <param name="fleetShip">Ship of contact</param>
        /// <param name="slowestSpeed">Speed of slowest fleet member</param> 
        /// <param name="fleetHeading">average heading of fleet members</param> 
        /// <param name="fleetPosition">average position of fleet member</param> 
        /// <returns>Tuple of (slowestSpeed, fleetHeading, fleetPosition)</returns>
        private (float, Vector2, Vector2) UpdateFleet(Ship fleetShip, float slowestSpeed, Vector2 fleetHeading, Vector2 fleetPosition)
        {
            //get difference in position vector
            Vector2 dFleetPosition = fleetShip.transform.position - shipController.transform.position;
            //if the fleet is too close, run collision procedure
            if (dFleetPosition.magnitude < controls.GetFleetGatherRadius())
            {
                //get collision threshold
                if (dFleetPosition.magnitude < controls.GetFleetAvoidRadius())
                {
                    Debug.DrawLine(shipController.transform.position, fleetShip.transform.position, Color.red);
                    // Repulsion grows as the gap shrinks: at a third of the avoid radius, the yaw
                    // is 1.5 times the steer-away yaw. The last contact inside the radius wins, and
                    // UpdateFleetControls keeps it this frame.
                    fleetYaw = (CalcYaw(dFleetPosition * -1) * controls.GetFleetAvoidRadius() / dFleetPosition.magnitude)*0.5f;
                    fleetAvoiding = true;
                }

                //get minimum speed
                slowestSpeed = (fleetShip.GetShipData().GetSpeed() < slowestSpeed) ? fleetShip.GetShipData().GetSpeed() : slowestSpeed;
                //get average position, heading
                fleetHeading += fleetShip.GetMovementController().GetHeadingVector();
                // This is a position sum; the caller divides it by fleetCount.
                fleetPosition += (Vector2)fleetShip.transform.position;
            }
            return (slowestSpeed, fleetHeading, fleetPosition);
        }

        /// <summary>
        /// Updates the fleet yaw and thrust given average heading and position, as well as the slowest speed in the fleet
        /// </summary>
        /// <param name="slowestSpeed">Speed of slowest fleet member</param> 
        /// <param name="fleetHeading">average heading of fleet members</param> 
        /// <param name="fleetPosition">average position of fleet member</param> 
        private void UpdateFleetControls(float slowestSpeed, Vector2 fleetHeading, Vector2 fleetPosition)
        {
            //align vector with heading
            Vector2 dFleetPosition = fleetPosition - (Vector2)shipController.transform.position;
            //if the desired direction is out of the swarm radius, set swarm direction
            if (dFleetPosition.magnitude > controls.GetFleetSwarmRadius())
            {
                // Outside the swarm radius, steer toward the fleet centre at full thrust, unless
                // avoiding a member.
                fleetYaw = fleetAvoiding ? fleetYaw : CalcYaw(dFleetPosition);
                fleetThrust = 1;
            }
            //otherwise set fleet direction to avg fleet heading
            else
            {
                // Inside the swarm radius, match the average heading of the fleet, unless avoiding
                // a member.
                fleetYaw = fleetAvoiding ? fleetYaw : CalcYaw(fleetHeading);
                //if moving faster than slowest boat in the fleet and not already turning, then slow down.
                if (shipController.GetCurrentSpeed() > slowestSpeed && shipState == ShipState.CRUISING)
                {
                    // Braking to the slowest member's speed applies only while cruising, so
                    // attacking ships are not held back.
                    fleetThrust = -1;
                }
                else
                {
                    fleetThrust = 1;
                }
            }
        }

        /// <summary>
        /// Action to update the state given detected contacts
        /// </summary>
        private void UpdateState()
        {
            //get aggro time step
            bool isAggro = (Mathf.Sin((Time.time / controls.GetAggroCycle()) * 2 * Mathf.PI + randomSeed) + 1) / 2 >= 1 - controls.GetAggro();
            //check if in threatened and weak state
            if (threatDetected && isWeak)
            {
                // Fleeing takes priority over attacking.
                shipState = ShipState.FLEEING;
            }
            //check if in aggressive state with target detected
            else if (targetDetected & isAggro)
            {
                // The bitwise & evaluates both sides; for bools the result matches &&.
                shipState = ShipState.ATTACKING;
            }
            //otherwise default to cruise
            else
            {
                // Example: with aggro 0.75, the ship is aggressive when the wave is at least 0.25,
                // which is about two thirds of each 5 s cycle.
                shipState = ShipState.CRUISING;
            }
        }

        /// <summary>
        /// State Machine to update the yaw for implemented state based on sensor readings.
        /// If there are boats in the fleet, the yaw will be a combination between movement decisions and fleet decisions.
        /// Will cruise or attack depending on readings.
        /// </summary>
        private void UpdateYaw()
        {
            float direction;
            switch (shipState)
            {
                //start fleeing from towards the closest target
                case ShipState.FLEEING:
                    // Steering toward the opposite of the threat turns the ship away from it.
                    direction = CalcYaw(threatVector * -1);
                    yaw = direction;
                    break;
                //start attacking in direction of target with random walk about
                case ShipState.ATTACKING:
                    direction = CalcYaw(activeTargetVector);
                    // Default targetRange 0.1 is about a 5.7° cone, since the yaw is the sine of
                    // the angle.
                    onTarget = targetAhead && Mathf.Abs(direction) < controls.GetTargetRange();
                    // With attackAdhesion at 0.25, the target drives 75% of the yaw.
                    yaw = fleetDetected ? (fleetYaw * controls.GetAttackAdhesion() + direction * (1 - controls.GetAttackAdhesion())) : direction;
                    break;
                //cruise in a random walk
                case (ShipState.CRUISING):
                    // A lower turnDuration makes the noise advance faster, giving shorter turns;
                    // the result is mapped into [-1, 1].
                    direction = Mathf.PerlinNoise1D(randomSeed * 1000.0f + (Time.time * (1.1f - controls.GetTurnDuration()))) * 2.0f - 1.0f;
                    // Small noise values are zeroed, so the ship turns only when |noise| exceeds 1
                    // − turnFrequency (0.4 by default).
                    direction = Mathf.Abs(direction) > 1.0f - controls.GetTurnFrequency() ? direction : 0.0f;
                    yaw = fleetDetected ? (fleetYaw * controls.GetCruiseAdhesion() + direction * (1 - controls.GetCruiseAdhesion())) : direction;
                    break;
            }
        }
        /// <summary>
        /// State Machine to update the thrust for implemented state based on sensor readings.
        /// If there are boats in the fleet, the thrust will be a combination between movement decisions and fleet decisions.
        /// Will cruise or attack depending on readings.
        /// </summary>
        protected virtual void UpdateThrust()
        {
            float direction = CalcThrust();
            switch (shipState)
            {
                // start fleeing from towards the closest target
                case ShipState.FLEEING:
                    // When fleeing, fleet cohesion is ignored and the ship always moves at full
                    // forward thrust.
                    thrust = direction;
                    break;
                case ShipState.ATTACKING:
                    thrust = fleetDetected ? (fleetThrust * controls.GetAttackAdhesion() + direction * (1 - controls.GetAttackAdhesion())) : direction;
                    break;
                case ShipState.CRUISING:
                    thrust = fleetDetected ? (fleetThrust * controls.GetCruiseAdhesion() + direction * (1 - controls.GetCruiseAdhesion())) : direction;
                    break;
            }
        }

        /// <summary>
        /// Determines the extent to which the object should turn based on the difference between heading and required heading
        /// </summary>
        /// <param name="_targetVector"> The vector towards the required target</param>
        /// <returns>A positive or negative yaw fraction.</returns>
        private float CalcYaw(Vector2 _targetVector)
        {
            // Returns the sine of the signed angle, negated; the result is in [-1, 1], 0 dead ahead,
            // and a full turn for anything in the rear half, dead astern included.
            return -Mathf.Sin(Mathf.Clamp(Vector2.SignedAngle(shipController.GetHeadingVector().normalized, _targetVector.normalized), -90, 90) * Mathf.PI / 180);
        }
        private float CalcThrust()
        {
            // A hard turn or being inside the stop range reverses thrust, except while fleeing.
            if (Mathf.Abs(yaw) > 0.75 || inStopRange)
            {
                if(shipState != ShipState.FLEEING)
                {
                    return -1.0f;
                }
            }
            return 1.0f;
        }
        //ACTIONS UPON DEATH
        /// <summary>
        /// Processes the object's kill event. Default behaviour is to log kill. Override to add other behaviours
        /// </summary>
        /// <param name="_ship">Ship object killed</param>
        public override void ProcessKill(Ship _ship) {
            Debug.Log(gameObject.name + " has killed" + _ship.GetShipID().ToString());
        }

        /// <summary>
        /// Returns the current state of the object's state machine.
        /// </summary>
        /// <returns>The ShipAI AttackState's state</returns>
        public ShipState GetState()
        {
            return shipState;
        }

        /// <summary>
        /// Sets the attacker attribute for the ShipAI
        /// </summary>
        /// <param name="ship">Ship object attacking</param>
        public void SetAttacker(Ship ship) {
            attacker = ship;
        }
        //DAMAGING + ETC
        public override bool Damage(float damage, float multiplier = 1.0f)
        {
            // Being hit makes the attacker's tag a target tag and forces a switch to the attacker,
            // even when another target was locked.
            if (attacker != null)
            {
                if (!targetTags.Contains(attacker.tag))
                {
                    targetTags.Add(attacker.tag);
                }
                activeTarget = attacker;
            }
            return base.Damage(damage, multiplier);
        }


        protected virtual IEnumerator Explode()
        {
            shipController.enabled = false;
            // The physics body and sprite are disabled at once, but the object stays alive 3 s so
            // children can finish playing.
            gameObject.GetComponent<Rigidbody2D>().simulated = false;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            yield return new WaitForSeconds(3.0f);
            Destroy(gameObject);
        }
        /// <summary>
        /// Destroys the ship and starts the explosion sequence.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            StartCoroutine(Explode());
        }
    }
    /// <summary>
    /// ShipAIControls
    /// @description: defines the each decision metric and its weighting for the ShipAI class.
    /// tune these variables to manipulate the behaviour of the AI.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "NewShipAIControl", menuName = "ShipAIControl", order = 0)]
    public class ShipAIControls : ScriptableObject
    {
        //cruise controls
        [Header("Cruise Controls")]
        [SerializeField][Range(0.0f, 1.0f)][Tooltip("How often ship turns while cruising")]
        private float turnFrequency = 0.6f;//turn freq
        [SerializeField][Range(0.0f, 1.0f)][Tooltip("Percent of normal speed used while cruising")]
        private float cruiseSpeedPercent = 0.5f;
        [SerializeField][Range(0.0f, 1.0f)]
        private float turnDuration = 0.5f;
        [SerializeField][Range(0.0f, 1.0f)][Tooltip("Factor that determines extent to which ship sticks to fleet members while cruising")]
        private float cruiseAdhesion = 0.95f;
        [Space(10)]
        //Combat Controls
        [Header("Combat Controls")]
        [SerializeField][Range(0.0f, 1.0f)][Tooltip("Factor that determines extent to which ship sticks to fleet members while attacking")]
        private float attackAdhesion = 0.25f;
        [SerializeField]
        private bool canFire = true;
        [SerializeField][Range(0.0f, 1.0f)][Tooltip("Time step attacking each aggro cycle")]
        private float aggro = 0.75f;
        [SerializeField][Tooltip("Duration of each aggro cycle")]
        private float aggroCycle = 5.0f;
        [SerializeField]
        private float fireRange = 100.0f;//range at full fire
        [SerializeField]
        private float fleeHealthPercent = 0.5f;
        [SerializeField][Tooltip("Degree to which ship predicts players movement")]
        private float lookAhead = 1f;//fixed constant for lead
        [SerializeField][Tooltip("Range at which Ship stop moving closer to player")]
        private float stopRange = 5f;//stop range
        [SerializeField][Range(0f, 1f)][Tooltip("Angular range of targeting, increase for wider range")]
        private float targetRange = 0.1f;//angular range
        [SerializeField][Tooltip("Range at which ship will pivot from player")]
        private float disengageRange = 2.0f;
        [SerializeField][Tooltip("Range at which ship will return to player")]
        private float engageRange = 10.0f;
        [Space(10)]
        //Fleet Controls
        [Header("Fleet Controls")]
        [SerializeField][Tooltip("Distance at which Ship will gather other fleet members")]
        private float fleetGatherRadius = 50.0f;
        [SerializeField][Tooltip("Distance at which Ship will swarm other fleet members")]
        private float fleetSwarmRadius = 10.0f;
        [SerializeField][Tooltip("Distance at which Ship will avoid other fleet members")]
        private float fleetAvoidRadius = 1.0f;

        public float GetTurnFrequency() { return turnFrequency; }
        public float GetTurnDuration() { return turnDuration; }
        public float GetCruiseSpeedPercent() { return cruiseSpeedPercent; }
        public float GetCruiseAdhesion() { return cruiseAdhesion; }
        public float GetAttackAdhesion() { return attackAdhesion; }
        public bool GetCanFire() { return canFire; }
        public float GetAggro() { return aggro; }
        public float GetAggroCycle() { return aggroCycle; }
        public float GetFireRange() { return fireRange; }
        public float GetFleeHealthPercent() { return fleeHealthPercent; }
        public float GetLookAhead() { return lookAhead; }
        public float GetStopRange() { return stopRange; }
        public float GetTargetRange() { return targetRange; }
        public float GetDisengageRange() { return disengageRange; }
        public float GetEngageRange() { return engageRange; }
        public float GetFleetGatherRadius() { return fleetGatherRadius; }
        public float GetFleetSwarmRadius() { return fleetSwarmRadius; }
        public float GetFleetAvoidRadius() { return fleetAvoidRadius; }
    }
}
