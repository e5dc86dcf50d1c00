/*
 * Runs the first space mission's dialogue from save flags each frame. It shows an intro on the
 * first arrival and a warning when Banneker's ship first enters ATTACKING. Once every mission ship
 * is destroyed, it shows the victory dialogue and then changes scene back to Salavan when that
 * dialogue ends.
 */
using System.Collections.Generic;
using Systems.CameraSystem;
using Systems.CoreSystem.GameManagers;
using Systems.CoreSystem.GameManagers.SpaceManager;
using UnityEngine;
using WorldObjects.Space.Ships.ShipAI;

namespace Location_Managers
{
    public class SpaceLocationManager : LocationManager
    {
        [SerializeField] private List<GameObject> mission1Ships;
        [SerializeField] private ShipAI bannekerShip;

        // Update is called once per frame
        protected  override void Update()
        {
            var dialogueManager = SpaceManager.instance.GetDialogueManager();
            
            base.Update();

            if (!saveData.GetState("HAS_BEEN_TO_SPACE"))
            {
                dialogueManager.DisplayDialogue("BANNEKER_SPACE_INTRO");
                saveData.SetState("HAS_BEEN_TO_SPACE", true);
            }

            if (!saveData.GetState("FIRST_THREAT_DETECTED")
                && bannekerShip.GetState() == ShipAI.ShipState.ATTACKING)
            {
                dialogueManager.DisplayDialogue("BANNEKER_ENEMY_ENCOUNTER");
                saveData.SetState("FIRST_THREAT_DETECTED", true);
            }

            if (!saveData.GetState("HAS_SAVED_SALAVAN"))
            {
                // Unity's overloaded null check treats destroyed objects as null. Any surviving
                // ship returns from Update, so the victory branch waits until all are gone.
                foreach (GameObject ship in mission1Ships)
                    if (ship.gameObject != null) return;
                
                saveData.SetState("HAS_SAVED_SALAVAN", true);
                dialogueManager.DisplayDialogue("BANNEKER_ENEMY_DEFEATED");
                // Registered once, because HAS_SAVED_SALAVAN is set just before. ReturnToSalavan
                // removes itself before switching scenes.
                dialogueManager.GetDisplay().OnDialogueEnd += ReturnToSalavan;
            }
            
        }

        private void ReturnToSalavan()
        {
            SpaceManager.instance.GetDialogueManager().GetDisplay().OnDialogueEnd -= ReturnToSalavan;
            SpaceManager.instance.Transition2Scene("Sen Salavan_Main Street");

        }
    }
}
