/*
 * Game manager for space scenes. It registers itself as the single SpaceManager instance, restores
 * the player ship's resources, modifier and health from the save on start, and writes them back on
 * each periodic sync. Starting a dialogue pauses ship movement, and ending one resumes it.
 */
using UnityEngine;
using Systems.SpaceHUDSystem;
using WorldObjects.Space;
using WorldObjects.Space.Ships.PlayerShip;
using Location_Managers;
using Systems.AudioSystem;

namespace Systems.CoreSystem.GameManagers.SpaceManager
{
    public class SpaceManager : GameManager
    {
        [SerializeField]
        private PlayerShip playerShip;

        [SerializeField]
        private SpaceHUDManager spaceHUDManager;

        [SerializeField]
        private ShipRegistry shipRegistry;

        private SpaceLocationManager locationManager;

        public static SpaceManager instance;

        protected override void Awake()
        {
            base.Awake();

            // Only the first instance registers. A second one logs an error and destroys its own
            // GameObject.
            if(instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Singleton defined more than once");
                Destroy(gameObject);
            }

            locationManager = gameObject.GetComponentInChildren<SpaceLocationManager>();
            // The ship starts at speed 1, and the base class's player transform points at the
            // ship.
            playerShip.GetMovementController().SetCurrentSpeed(1);
            playerTransform = playerShip.gameObject.transform;
        }

        protected override void Start()
        {
            base.Start();
            CoreManager.GetCoreManager().GetAudioManager().PlayClip(AudioID.OST_MARTOS_PELAGOS);
            playerShip.SetResourceData(saveData.GetPlayerResourceData());
            playerShip.SetShipModifier(saveData.GetPlayerShipModifier());
            playerShip.SetHealth(saveData.GetHealth());

            // Ship movement is frozen for the length of each dialogue.
            GetDialogueManager().OnDialogueStart += MovementController.Pause;
            GetDialogueManager().GetDisplay().OnDialogueEnd += MovementController.Resume;
        }

        protected override void UpdateActiveSaveData()
        {
            base.UpdateActiveSaveData();

            saveData.SetPlayerResourceData(playerShip.GetResourceData());
            saveData.SetPlayerShipModifier(playerShip.GetShipModifier());
            // Health is saved as an absolute value: the percentage times the ship data's health.
            // For example, 0.25 × 400 = 100.
            saveData.SetHealth(playerShip.GetHealthPercent() * playerShip.GetShipData().GetHealth());
        }

        public PlayerShip GetPlayerShip()
        {
            return playerShip;
        }

        public SpaceHUDManager GetSpaceHUDManager()
        {
            return spaceHUDManager;
        }
    }
}
