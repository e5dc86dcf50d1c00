/*
 * The opening mission. It begins on either of two dialogue IDs, records meeting Kyr, and completes
 * when the ship-purchase state is set.
 */
namespace Systems.MissionSystem.Missions
{
    [System.Serializable]
    public class WhereAmIMission : Mission
    {
        public override string GetTitle()
        {
            return "Where Am I?";
        }

        public override string GetInitialDescription()
        {
            return
                "You've arrived on an asteroid in an unknown system. You can't seem to remember where you were traveling from nor how you arrived here. You survived the crash and now need to try to find local habitation...";
        }

        public override void UpdateMission()
        {
            base.UpdateMission();

            if (!canDisplay) return;

            // Either dialogue starts the mission, so a player who reaches the meeting without the
            // crash log still gets it. BeginMission ignores repeat calls.
            if (saveData.HasSpokenDialogue("CRASH_LOG_REPORT") || saveData.HasSpokenDialogue("ON_MEET_KYR"))
                BeginMission();
            if (saveData.HasSpokenDialogue("ON_MEET_KYR"))
                AddDescription(
                    "After arriving at Sene Salavan, you meet with a young traveler named Kyr. He wants to purchase a ship and needs your help doing so. Together you could figure out how to get off this asteroid");

            // Completion does not depend on BeginMission having run, because CompleteMission only
            // checks isComplete.
            if (saveData.GetState("BOUGHT_FREE_DRIFT"))
            {
                AddDescription("You accepted Kyr's offer to purchase a ship you've named the 'Free Drift'. Your adventure awaits...");
                CompleteMission();
            }
        }
    }
}
