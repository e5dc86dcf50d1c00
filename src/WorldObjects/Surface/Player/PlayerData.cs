/*
 * Holds the player's movement tuning as an asset that PlayerPhysicsController reads through
 * getters on each physics step; the class has no logic of its own.
 */
using UnityEngine;

namespace WorldObjects.Surface.Player
{
    [CreateAssetMenu(fileName = "NewPlayerData", menuName = "PlayerData")]
    public class PlayerData : ScriptableObject
    {
        [SerializeField]
        private float runSpeed = 2f;

        [SerializeField]
        private float sprintSpeed = 4f;

        [SerializeField]
        private float sprintTime = 4f;

        /// <summary>
        /// Divides the acceleration when pushing along the current motion: speed rises by
        /// runSpeed/runStart per second, so a value of 1 reaches full run speed in one second.
        /// runStop plays the same role when turning or starting from rest.
        /// </summary>
        [SerializeField]
        private float runStart = 1f;

        [SerializeField]
        private float runStop = 1f;

        [SerializeField]
        private float jumpHeight = 1f;

        [SerializeField]
        private float fallSpeed = 1f;

        /// <summary>
        /// Jump grace windows: a jump still fires this long after leaving the ground, and a press
        /// is remembered this long before landing.
        /// </summary>
        [SerializeField]
        private float coyoteGroundTime = 0.1f;

        [SerializeField]
        private float coyoteJumpTime = 0.1f;

        public float GetRunSpeed()
        {
            return runSpeed;
        }
        
        public float GetSprintSpeed()
        {
            return sprintSpeed;
        }

        public float GetSprintTime()
        {
            return sprintTime;
        }

        public float GetRunStart()
        {
            return runStart;
        }

        public float GetRunStop()
        {
            return runStop;
        }

        public float GetJumpHeight()
        {
            return jumpHeight;
        }

        public float GetFallSpeed()
        {
            return fallSpeed;
        }

        public float GetCoyoteGroundTime()
        {
            return coyoteGroundTime;
        }

        public float GetCoyoteJumpTime()
        {
            return coyoteJumpTime;
        }
    }

}
