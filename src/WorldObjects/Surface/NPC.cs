/*
 * Makes a character talkable. SetClose marks the player as near, but only while the shared
 * IInteractable.canInteract flag is set. Each Update looks up this character's dialogue by
 * characterName from the DialogueManager that Start gets from SurfaceManager. The icon shows only
 * when the player is close, a dialogue exists and no dialogue display is active; IsInteractable
 * reads that icon state back. Interact hands the NPC to the manager on the input's started phase.
 */
using Systems.CoreSystem.GameManagers;
using Systems.DialogueSystem;
using UnityEngine;
using UnityEngine.InputSystem;
using WorldObjects.Interfaces;

namespace WorldObjects.Surface
{
    public class NPC : MonoBehaviour, IInteractable
    {
        [SerializeField] protected GameObject interactIcon;
        [SerializeField] protected string characterName;

        protected bool isClose;
        
        protected Dialogue dialogue;
        protected DialogueManager dialogueManager;
        protected void Start()
        {
            dialogueManager = SurfaceManager.instance.GetDialogueManager();
        }

        private void Update()
        {
            UpdateDialogue();
        }

        public void SetClose(bool _isClose)
        {
            isClose = (_isClose) && IInteractable.canInteract;
        }

        protected virtual void UpdateDialogue()
        {
            if (isClose)
            {
                // Looked up every frame while the player is close, not cached, so the result
                // follows whatever the manager returns for this name.
                dialogue = dialogueManager.GetCharacterDialogue(characterName);

                // With no dialogue for this character, the icon hides and Interact does nothing.
                if (dialogue == null)
                {
                    interactIcon.SetActive(false);
                    return;
                }
                
                interactIcon.SetActive(!dialogueManager.DisplayActive());
            }
            else
            {
                interactIcon.SetActive(false);
                dialogue = null;
            }
        }

        public virtual void Interact(GameObject player, InputAction.CallbackContext context)
        { 
            if (context.started && dialogue != null)
            {
                dialogueManager.DispatchNPCDialogue(this);
            }
        }

        public bool IsInteractable()
        {
            return interactIcon.activeSelf;
        }

        public virtual string GetInteractText()
        {
            // One specific dialogue ID gets the deal prompt; every other dialogue reads "Talk".
            if (dialogue.GetID() == "ACCEPT_BANNEKER_OFFER")
            {
                return "Agree to Deal?";
            }

            return "Talk";
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public Dialogue GetDialogue()
        {
            return dialogue;
        }
    }
}
