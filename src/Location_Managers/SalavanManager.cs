/*
 * Drives the Salavan story each frame from save flags and dialogue history. On the first visit it
 * plays the opening cutscene with an arrow-key tip. Reaching Banneker's halt point starts the
 * meeting dialogue. After the offer is accepted, Banneker moves to a second spot once the player
 * is over 30 units away. After the mission brief, the launch platform is activated. Awake hooks
 * every cutscene to the base dispatch handlers and OnDisable unhooks them, while Start also plays
 * rain ambience.
 */
using System.Collections.Generic;
using Systems.AudioSystem;
using Systems.SaveSystem.DataTypes;
using Systems.CoreSystem.GameManagers;
using Systems.ItemSystem;
using UnityEngine;
using UnityEngine.Playables;
using WorldObjects.Surface;

namespace Location_Managers
{
    public class SalavanManager : LocationManager
    {
        [SerializeField] private List<PlayableDirector> cutScenes;
        [SerializeField] private Transform BannekerHalt;
        [SerializeField] private Transform BannekerPos2;

        [SerializeField] private Transform Banneker;

        [SerializeField] private LaunchPlatform playerPlatform;
        
        protected void Awake()
        {
            foreach (PlayableDirector cutScene in cutScenes)
            {
                cutScene.played += DispatchPlay;
                cutScene.stopped += DispatchEnd;
            }
        }

        protected override void Start()
        {
            base.Start();
            Systems.CoreSystem.CoreManager.GetCoreManager().GetAudioManager().PlayClip(AudioID.ENV_SS_RAIN);

        }

        protected override void OnDisable()
        {
            base.OnDisable();
            foreach (PlayableDirector cutScene in cutScenes)
            {
                cutScene.played -= DispatchPlay;
                cutScene.stopped -= DispatchEnd;
            }
        }

        protected override void Update()
        {
            base.Update();

            // The flag is set right after Play, so the opening cutscene starts only once per save.
            if (!saveData.GetState("HAS_CRASHED_DOWN"))
            {
                cutScenes[0].Play(); // This triggers IInteractable.canInteract = false;
                saveData.SetState("HAS_CRASHED_DOWN", true);
                // The tip stays up for the cutscene's length in seconds, cast from double.
                GameManager.GetGameManager().ShowTip(TipID.ARROW_KEY, (float)cutScenes[0].duration);
            }

            Debug.Log(Banneker.position.x.ToString() + ","+ SurfaceManager.instance.GetPlayerTransform().position.x.ToString());
            // If the player gets close enough to Banneker, initiate "meet banneker"
            if (BannekerHalt.position.x - SurfaceManager.instance.GetPlayerTransform().position.x < 1.0f
                && !GameManager.GetGameManager().GetActiveSaveData().HasSpokenDialogue("ON_MEET_BANNEKER"))
            {
                SurfaceManager.instance.GetDialogueManager().DisplayDialogue("ON_MEET_BANNEKER");
            }

            // If the player has accepted the deal, and now banneker can take them to the ship
            // move banneker to the ship once the player is far enough away from him

            if (saveData.HasSpokenDialogue("ACCEPT_BANNEKER_OFFER"))
            {
                // Once the flag is set, Banneker is snapped back to the second spot if moved. The
                // else branch also runs when the flag is set and he is already there.
                if (saveData.GetState("BANNEKER_AT_SHIP") && Banneker.position != BannekerPos2.position)
                {
                    Banneker.position = BannekerPos2.position;
                }
                else
                {
                    // Uses full 3D distance. A player 31 units away triggers the move, 29 does
                    // not.
                    if ((SurfaceManager.instance.GetPlayerTransform().position - Banneker.position).magnitude > 30f)
                    {
                        Banneker.position = BannekerPos2.position;
                        saveData.SetState("BANNEKER_AT_SHIP", true);
                    }
                }
            }

            // When the player has been informed of the mission, allow the player to go to space
            if (saveData.HasSpokenDialogue("BANNEKER_MISSION_BRIEF"))
            {
                // Called every frame once the brief has been spoken.
                playerPlatform.Activate();
            }

        }


    }
}
