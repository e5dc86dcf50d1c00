/*
 * Shows landing progress as the player ship nears this body, and sends the player into its level
 * once close enough. Each frame, the player's distance is mapped onto the band between
 * approachRadius and enterRadius, and the result goes to the HUD landing display. When the player
 * reaches enterRadius, LoadScene slows the ship, moves it to exitPoint and hands over to the
 * Portal scene load.
 */
using UnityEngine;

namespace WorldObjects.Space
{
    using Systems.CoreSystem.GameManagers.SpaceManager;
    using Systems.LevelSystem;
    using Interfaces;
    using Systems;

    public class CelestialBody : Portal, IDetectable
    {
        [SerializeField] private Transform exitPoint;
        [SerializeField] private float enterRadius, approachRadius;
        [SerializeField] private float mass;
        private bool nearBy;

        protected void Update()
        {
            UpdateEntry();
        }

        private void UpdateEntry()
        {
            var distance = Vector2.Distance(SpaceManager.instance.GetPlayerTransform().position, transform.position);
            nearBy = distance < approachRadius;

            if (nearBy)
            {
                // Progress goes from 0 at approachRadius to 1 at enterRadius, and grows past 1
                // further in. For example, with enterRadius 10, approachRadius 30 and distance 20:
                // 1 - (20 - 10) / 20 = 0.5.
                var percentage =  1-(distance - enterRadius) / (approachRadius - enterRadius);
                var regionName = LevelManager.GetRegionName(levelName);
                SpaceManager.instance.GetSpaceHUDManager().GetLandingDisplay().DisplayLandPercent(percentage, regionName);

                // Checking entered stops the scene from loading again on each later frame while
                // the player stays inside enterRadius.
                if (percentage >= 1f && !entered)
                {
                    LoadScene();
                }
            }
        }

        /// <summary>
        /// The player is slowed and moved to exitPoint before the base load runs, so the ship keeps
        /// that state in the loaded scene. After that, entered is set.
        /// </summary>
        protected override void LoadScene()
        {
            SpaceManager.instance.GetPlayerShip().GetMovementController().SetCurrentSpeed(.1f);
            SpaceManager.instance.SetPosition(exitPoint);
            base.LoadScene();
            entered = true;
        }

        /// <summary>
        /// Returns the serialized mass as this body's size for detection.
        /// </summary>
        public float GetSize()
        {
            return mass;
        }

        public string GetTag()
        {
            return gameObject.tag;
        }
    }
}
