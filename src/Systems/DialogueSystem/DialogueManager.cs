/*
 * Starts dialogues and picks which dialogue a named character should say next. Starting a dialogue
 * records its ID as spoken in the active save (unless the ID is "N/A"), hands it to the display
 * and raises OnDialogueStart, which the game manager uses to save and disable player input.
 * GetCharacterDialogue reads those spoken flags and save states to step each character through a
 * fixed order of conversations.
 */
using UnityEngine;
using Systems.SaveSystem.DataTypes;
using WorldObjects.Surface;
using Systems.CoreSystem.GameManagers;

namespace Systems.DialogueSystem
{
    public class DialogueManager : MonoBehaviour
    {
        [SerializeField]
        private GameDialogue gameDialogue;
        [SerializeField]
        private DialogueDisplay dialogueDisplay;

        public delegate void EventHandler();
        public event EventHandler OnDialogueStart;

        public void DisplayDialogue(Dialogue dialogue)
        {
            string id = dialogue.GetID();
            // The ID is marked spoken before OnDialogueStart fires, so the save that the event
            // triggers already includes it.
            if(id != "N/A")
            {
                GameManager.GetGameManager().GetActiveSaveData().SetSpokenDialogue(id);
            }
            
            dialogueDisplay.StartDialogue(dialogue);
            OnDialogueStart?.Invoke();
        }

        public void DisplayDialogue(string id)
        {
            if (id != "N/A")
            {
                GameManager.GetGameManager().GetActiveSaveData().SetSpokenDialogue(id);
            }

            // An unknown id is still marked spoken, and the null result from GetDialogue is passed
            // to the display.
            dialogueDisplay.StartDialogue(gameDialogue.GetDialogue(id));
            OnDialogueStart?.Invoke();
        }

        public void DispatchNPCDialogue(NPC _requester)
        {
            DisplayDialogue(_requester.GetDialogue());
        }

        public void DispatchOptionNPCDialogue(OptionNPC _requester)
        {
            this.DispatchNPCDialogue(_requester);
            // The requester is handed to the display after the dialogue has started.
            dialogueDisplay.SetRequester(_requester);
        }

        public bool DisplayActive()
        {
            return dialogueDisplay.IsActive();
        }

        public DialogueDisplay GetDisplay()
        {
            return dialogueDisplay;
        }

        /// <summary>
        /// Returns null for names other than BANNEKER and RAY. Because starting a dialogue marks it
        /// spoken, each one-time line is offered only until it has been shown once.
        /// </summary>
        public Dialogue GetCharacterDialogue(string characterName)
        {
            SaveData saveData = GameManager.GetGameManager().GetActiveSaveData();

            switch (characterName)
            {
                // Banneker steps through the meeting line, then the offer. While HAS_SAVED_SALAVAN
                // is unset, he gives the mission brief (once, then its exhausted form) if
                // BANNEKER_AT_SHIP is set, or the exhausted offer otherwise. After that comes the
                // completion line once, then the exhausted line. For example, met and accepted,
                // not at the ship and Salavan unsaved gives BANNEKER_OFFER_EXHAUSTED.
                case "BANNEKER":
                    if(!saveData.HasSpokenDialogue("ON_MEET_" + characterName))
                    {
                        return gameDialogue.GetDialogue("ON_MEET_" + characterName);
                    }
                    if (!saveData.HasSpokenDialogue("ACCEPT_BANNEKER_OFFER"))
                    {
                        return gameDialogue.GetDialogue("ACCEPT_BANNEKER_OFFER");
                    }
                    if (!saveData.GetState("HAS_SAVED_SALAVAN"))
                    {
                        if (saveData.GetState("BANNEKER_AT_SHIP"))
                        {
                            if (!saveData.HasSpokenDialogue("BANNEKER_MISSION_BRIEF"))
                            {
                                return gameDialogue.GetDialogue("BANNEKER_MISSION_BRIEF");
                            }
                            else
                            {
                                return gameDialogue.GetDialogue("BANNEKER_MISSION_BRIEF_EXHAUSTED");
                            }
                        }
                        else
                        {
                            return gameDialogue.GetDialogue("BANNEKER_OFFER_EXHAUSTED");
                        }
                    }
                    if(!saveData.HasSpokenDialogue("BANNEKER_MISSION_COMPLETE"))
                    {
                        return gameDialogue.GetDialogue("BANNEKER_MISSION_COMPLETE");
                    }
                    return gameDialogue.GetDialogue("BANNEKER_EXHAUSTED");

                case "RAY":
                    // Ray has only a meeting line, then RAY_EXHAUSTED on every later call.
                    if (!saveData.HasSpokenDialogue("ON_MEET_" + characterName))
                    {
                        return gameDialogue.GetDialogue("ON_MEET_" + characterName);
                    }
                    return gameDialogue.GetDialogue(characterName + "_EXHAUSTED");
                default:
                    break;
            }

            return null;
        }
    }
}
