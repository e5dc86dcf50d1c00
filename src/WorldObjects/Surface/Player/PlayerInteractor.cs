/*
 * Each frame, finds the interactables touching the player's interaction collider and marks the
 * nearest one within reach as close through SetClose. It then shows that object's prompt in the
 * input bar, or clears the bar. The interact key's started, performed and canceled callbacks all
 * go to that nearest object, with this player as the actor. Hold-style interactions therefore see
 * the whole press-and-release cycle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Systems.InputSystem;
using WorldObjects.Interfaces;

namespace WorldObjects.Surface.Player
{
    public class PlayerInteractor : MonoBehaviour
    {
        [SerializeField]
        private float maximumInteractionDistance = 2f;
        /// <summary>
        /// Size of the contact buffer; any contacts past the fifth are not seen.
        /// </summary>
        private readonly int maxInteractables = 5;

        private delegate void DelegateHandler();


        [SerializeField]
        protected Collider2D interactionCollider;

        [SerializeField]
        private InputBar interactInput;

        private GameObject closestInteractable;

        private InputAction interactAction;

        private DelegateHandler interactHandler;

        private Transform playerTransform;

        // Start is called before the first frame update
        void Start()
        {
            playerTransform = GetComponent<Transform>();
            // Layer 2 is Unity's built-in Ignore Raycast layer, so default Physics2D raycasts,
            // including the ground probes, do not stop on this collider.
            interactionCollider.gameObject.layer = 2;
        }

        // Update is called once per frame
        void Update()
        {
            UpdateInteractables();
        }

        private void OnEnable()
        {
            interactAction = InputSystem.actions.FindAction("Interact", true);
            interactAction.performed += Interact;
            interactAction.started += Interact;
            interactAction.canceled += Interact;
            
        }

        private void OnDisable()
        {
            interactAction.performed -= Interact;
            interactAction.started -= Interact;
            interactAction.canceled -= Interact;
        }

        private void UpdateInteractables()
        {
            Collider2D[] findCollider = new Collider2D[maxInteractables];
            List<IInteractable> physicalInteractables = new List<IInteractable>();

            // Starts at the reach limit and shrinks to each nearer match. The pick is therefore
            // the nearest object strictly closer than maximumInteractionDistance, and on a tie the
            // earlier contact wins.
            var maxDistance = maximumInteractionDistance;

            GameObject lastClosest = closestInteractable;
            closestInteractable = null;
            for (int i = 0; i < interactionCollider.GetContacts(findCollider); i++)
            {
                IInteractable interactable = findCollider[i].GetComponent<IInteractable>();
                if (interactable != null)
                {
                    physicalInteractables = physicalInteractables.Append(interactable).ToList();

                    // Measured from the player to the centre of the target's collider.
                    Vector2 diff = (Vector2)findCollider[i].gameObject.transform.position
                        + findCollider[i].offset
                        - (Vector2)playerTransform.position;
                    // Example: player at (0, 0) and target at (1, 0) with offset (0, 0.5) gives
                    // about 1.12, inside the default reach of 2.
                    float distance = diff.magnitude;

                    if (distance < maxDistance)
                    {
                        maxDistance = distance;
                        closestInteractable = interactable.GetGameObject();
                    }
                }
                
            }

            interactAction = InputSystem.actions.FindAction("Interact", true);
            // Every touching interactable gets SetClose each frame, so exactly one of them, or
            // none, is flagged true. The last closest one is released too, in case it no longer
            // touches.
            foreach(IInteractable interactable in physicalInteractables)
            {
                bool closest = interactable.GetGameObject() == closestInteractable;
                interactable.SetClose(closest);
            }
            if (lastClosest != null && lastClosest != closestInteractable)
                lastClosest.GetComponent<IInteractable>().SetClose(false);

            // The prompt appears only when the nearest object also reports itself interactable;
            // otherwise the bar is reset.
            if (closestInteractable != null && closestInteractable.GetComponent<IInteractable>().IsInteractable())
                interactInput.SetText(closestInteractable.GetComponent<IInteractable>().GetInteractText());
            else
                interactInput.Reset();
        }

        private void Interact(InputAction.CallbackContext context)
        {
            // Key phases that arrive while nothing is close are dropped.
            if (closestInteractable != null && closestInteractable.GetComponent<IInteractable>() != null)
                closestInteractable.GetComponent<IInteractable>().Interact(gameObject, context);
        }

        public void SetTipBar(InputBar inputBar)
        {
            interactInput = inputBar;
        }

        public GameObject GetClosestInteractable()
        {
            return closestInteractable;
        }
    }
}
