/*
 * Game manager for surface scenes. It registers the single SurfaceManager instance, puts the
 * player at the saved position, marks the surface as visited, and saves comment banks and position
 * on each sync. Its coroutine overrides run the base start and transition sequences alongside the
 * player's arrival and departure comments.
 */
using System.Collections;
using UnityEngine;
using WorldObjects.Surface.Player;

namespace Systems.CoreSystem.GameManagers
{
    public class SurfaceManager : GameManager
    {
        [SerializeField]
        private PlayerCommentDisplay playerCommentDisplay;

        [SerializeField]
        private PlayerController playerController;

        public static SurfaceManager instance;

        protected override void Awake()
        {
            base.Awake();

            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Singleton defined more than once");
                Destroy(gameObject);
            }

            playerTransform = playerController.gameObject.transform;
        }

        protected override void Start()
        {
            base.Start();

            Vector2 position = GetActiveSaveData().GetPosition();

            // A zero vector counts as no saved position, so the player keeps the scene's own
            // placement. A player saved at exactly the origin is also left in place.
            if(position != Vector2.zero)
            {
                playerController.gameObject.transform.position = position;
            }

            saveData.SetState("HAS_BEEN_TO_SURFACE", true);
        }

        protected override void UpdateActiveSaveData()
        {
            base.UpdateActiveSaveData();
            saveData.SetCommentBanks(playerCommentDisplay.GetLineBanks());
            SetPosition();
        }

        protected override IEnumerator DispatchTransition(string destination)
        {
            // The base transition runs as its own coroutine, so the departure comment shows at
            // once, during the base's 1.5 second wait.
            _ = StartCoroutine(base.DispatchTransition(destination));
            playerCommentDisplay.DisplayDepartureComment(destination);
            yield return null;
        }

        protected override IEnumerator DispatchStart()
        {
            // In the same way, the location comment appears immediately, while the base coroutine
            // handles the started flag and the region banner.
            _ = StartCoroutine(base.DispatchStart());
            playerCommentDisplay.DisplayLocationComment(levelManager.GetCurrentRegionName());
            yield return new WaitForSeconds(1);
        }
    }
}
