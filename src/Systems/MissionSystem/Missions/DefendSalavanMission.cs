/*
 * A mission driven entirely by save flags. It begins once the offer dialogue has been spoken, adds
 * a briefing line after the brief dialogue, and completes when a saved state flag is set.
 */
namespace Systems.MissionSystem.Missions
{
    [System.Serializable]
    public class DefendSalavanMission : Mission
    {
        public override string GetTitle()
        {
            return "Defend Salavan!";
        }

        public override string GetInitialDescription()
        {
            return "Governor General Banneker has recruited you to the emergency defense of Sen Salavan. In exchange for your service he'll overlook your suspicious origin and reward you upon completion of the mission Head to the ship yard to prepare for take off Hurry! Salavan Needs your help!";
        }

        public override void UpdateMission()
        {
            base.UpdateMission();

            // The base call must come first so saveData is current. While canDisplay is false, no
            // progress is checked.
            if (!canDisplay) return;

            if (saveData.HasSpokenDialogue("ACCEPT_BANNEKER_OFFER")) BeginMission();
            if (saveData.HasSpokenDialogue("BANNEKER_MISSION_BRIEF"))
                AddDescription(
                    "There are two striker-class enemy ships flying overhead. Help Banneker fend of those pirates.");

            // GetState adds an unknown key as false, so checking before the flag has ever been set
            // returns false rather than failing.
            if (saveData.GetState("HAS_SAVED_SALAVAN"))
            {
                AddDescription(
                    "You've rescued Salavan and received your reward! You'll have some explaining to do... once you've landed");
                CompleteMission();
            }
        }
    }
}
