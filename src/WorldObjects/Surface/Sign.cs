/*
 * Shows a fixed sign dialogue instead of looking one up by character name, and the icon follows
 * closeness and whether a dialogue display is open. On interact it uses secondaryDialogue once
 * signDialogue is recorded as spoken in the active save data and the secondary has a non-empty ID.
 * An optional Cinemachine camera gets priority 2 while the sign is read.
 */
using Systems.CoreSystem.GameManagers;
using Systems.DialogueSystem;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

namespace WorldObjects.Surface
{
    public class Sign : NPC
    {
        [SerializeField] protected Dialogue signDialogue;
        [SerializeField] protected Dialogue secondaryDialogue;
        [SerializeField] private CinemachineCamera cam;

        protected override void UpdateDialogue()
        {
            if (isClose)
            {
                interactIcon.SetActive(!dialogueManager.DisplayActive());
            }
            else
            {
                interactIcon.SetActive(false);
            }
            
            // Checked every frame, so the camera drops back to priority 0 as soon as no dialogue
            // display is active.
            if (!dialogueManager.DisplayActive() && cam != null)
            {
                cam.Priority = 0;
            }
        }

        public override void Interact(GameObject player, InputAction.CallbackContext context)
        {
            if (!context.started)
            {
                return;
            }
            
            if (SurfaceManager.instance.GetActiveSaveData().HasSpokenDialogue(signDialogue.GetID()) &&
                secondaryDialogue.GetID() != "")
            {
                dialogueManager.DisplayDialogue(secondaryDialogue);
            }
            else
            {
                dialogueManager.DisplayDialogue(signDialogue);
            }
            
            if (cam != null)
            {
                cam.Priority = 2;
            }
        }

        public override string GetInteractText()
        {
            return "Inspect";
        }
    }
}
