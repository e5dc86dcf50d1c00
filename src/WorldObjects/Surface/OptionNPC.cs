/*
 * Extends NPC for characters whose conversation offers choices. Interact sends the NPC through the
 * manager's option-dialogue path instead of the plain one. Subclasses fill the options list with
 * labels paired with handlers, and the list is recreated empty on each OnEnable. At the end,
 * DispatchEnd shows the configured end line with no typing delay, then a coroutine waits until
 * typing stops and EndPause seconds more before hiding the display.
 */
using System.Collections;
using System.Collections.Generic;
using Systems.CoreSystem.GameManagers;
using Systems.DialogueSystem;
using UnityEngine;
using UnityEngine.InputSystem;
using DialogueDisplay = Systems.DialogueSystem.DialogueDisplay;

namespace WorldObjects.Surface
{
    public abstract class OptionNPC : NPC
    {
        [SerializeField] private string endLine;
        [SerializeField] protected string finishText;
        
        protected DialogueDisplay dialogueDisplay;
        protected List<(string, DialogueDisplay.OptionHandler)> options;

        protected virtual void OnEnable()
        {
            options = new List<(string, DialogueDisplay.OptionHandler)>();
        }

        public override void Interact(GameObject player, InputAction.CallbackContext context)
        {
            if (context.started && dialogue != null)
            {
                dialogueManager.DispatchOptionNPCDialogue(this);
            }
        }

        public string GetFinishText() => finishText;

        public void DispatchEnd(DialogueDisplay _dialogueDisplay)
        {
            dialogueDisplay = _dialogueDisplay;
            dialogueDisplay.HideButtons(false);
            dialogueDisplay.DisplayLine(new Line(characterName, endLine), 0f);
            StartCoroutine(DeactivateDialogueDisplay());
        }

        public List<(string, DialogueDisplay.OptionHandler)> GetOptionHandlers() => options;

        private IEnumerator DeactivateDialogueDisplay()
        {
            // The display is kept open until the end line has finished typing, so the 1-second
            // pause counts from the last character.
            yield return new WaitUntil(() => !dialogueDisplay.IsTyping());
            yield return new WaitForSeconds(EndPause);
            dialogueDisplay.HideDisplay();
        }

        private const float EndPause = 1;
    }
}
