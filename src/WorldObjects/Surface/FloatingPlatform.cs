/*
 * Moves a platform up and down between a list of stop transforms, pausing waitTime seconds at each
 * stop and reversing at the first and last stops, and carries a player who lands on it. Update
 * moves the platform first and stores this frame's translation, then applies that same translation
 * to the boarded player, so the two calls must stay in this order. The collision callbacks set and
 * clear the boarded player. Audio plays a hover clip while nothing else is playing and the stop
 * clip on each arrival.
 */
using System.Collections.Generic;
using UnityEngine;
using WorldObjects.Surface.Player;

namespace WorldObjects.Surface
{
    public class FloatingPlatform : MonoBehaviour
    {
        [SerializeField] private float waitTime;
        [SerializeField] private float speed;
        [SerializeField] private List<Transform> stops;
        [SerializeField] private float boardHeight;
        [SerializeField] private PlayerPhysicsController playerPhysics;
        [SerializeField] private AudioClip hoverClip;
        [SerializeField] private AudioClip stopClip;
        private int activeStop;
        private int travelDirection;
        private int stopDirection;
        private float stopTime;
        /// <summary>
        /// Seconds since the last arrival; stopTime starts at 0, so the first move begins only once
        /// Time.time exceeds waitTime.
        /// </summary>
        private float wait => Time.time - stopTime;

        [SerializeField] private float snap = 0.1f;
        private bool boarded;
        private bool liftingPlayer;

        private Vector3 translation;
        private Transform platform;
        private AudioSource audioSource;

        private void Awake()
        {
            platform = gameObject.GetComponent<Transform>();
            audioSource = gameObject.GetComponent<AudioSource>();
        }

        private void Update()
        {
            UpdatePlatform();
            UpdatePlayerPhysics();
        }

        private void UpdatePlatform()
        {
            if (wait > waitTime)
            {
                float finalYPosition = stops[activeStop].position.y;
                float currentYPosition = platform.position.y;
                float delta = finalYPosition - currentYPosition;
                translation = Vector3.zero;

                // Gives +1 when the stop is above the platform and -1 when it is below; Mathf.Sign
                // returns 1 for zero.
                travelDirection = (int)Mathf.Sign(delta);
                
                // Within snap of the stop, the platform is placed exactly on it and translation
                // stays zero, so a boarded player does not move this frame either.
                if (Mathf.Abs(delta) < snap)
                {
                    platform.position = new Vector2(platform.position.x, finalYPosition);
                    ProcessTarget();
                }
                else
                {
                    translation = Vector3.up * (speed * travelDirection * Time.deltaTime);
                }
                
                if (!audioSource.isPlaying)
                {
                    audioSource.clip = hoverClip;
                    audioSource.Play();
                }

                platform.Translate(translation);
            }
        }

        private void ProcessTarget()
        {
            stopTime = Time.time;

            // Direction changes only at the two ends, so with 3 stops activeStop runs 0→1→2→1→0→1;
            // stopDirection starts at 0 but is set on the first arrival because activeStop starts
            // at 0.
            if (activeStop == 0)
            {
                stopDirection = 1;
            } else if (activeStop == stops.Count - 1)
            {
                stopDirection = -1;
            }

            activeStop += stopDirection;

            audioSource.clip = stopClip;
            audioSource.Play();
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            PlayerPhysicsController boardedPlayer = other.gameObject.GetComponent<PlayerPhysicsController>();

            // Only a player who lands moving downward relative to the platform faster than 1 unit
            // per second boards, and their height on landing becomes the reference for the lift
            // check.
            if (boardedPlayer != null && other.relativeVelocity.y < -1)
            {
                playerPhysics = boardedPlayer;
                boarded = true;
                boardHeight = playerPhysics.transform.position.y;
            }

        }

        private void OnCollisionExit2D(Collision2D other)
        {
            if (playerPhysics == null)
            {
                return;
            }

            if (other.gameObject.GetComponent<PlayerPhysicsController>() != playerPhysics)
            {
                return;
            }

            playerPhysics.SetPlatform(false);
            playerPhysics = null;
            boarded = false;
        }
        
        private void UpdatePlayerPhysics()
        {
            if (boarded)
            {
                playerPhysics.SetPlatform(true);
                playerPhysics.transform.Translate(translation);

                // Once the player is more than 2 units above their boarding height, the platform's
                // vertical step for this frame is also passed to the player controller.
                if (playerPhysics.transform.position.y - boardHeight > 2)
                {
                    playerPhysics.DispatchPlatformLift(translation.y);
                }
            }
        }
    }
}
