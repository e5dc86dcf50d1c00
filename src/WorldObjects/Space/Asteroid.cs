/*
 * Runs a drifting asteroid that the player can mine. Start randomises its mass, stock and sprite,
 * and each physics step hands driftSpeed to the inherited movement logic. The player's interactor
 * calls SetClose every frame and forwards the interact key to Interact, which starts mining on
 * press and stops it on release. Each frame, UpdateUI switches between the prompt icon and the
 * drill animation with its bar. UpdateMine grows massMined at the ship's drill speed until it
 * reaches mass. Mine then adds the stock to the player's save inventory, counts the asteroid and
 * destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Systems.CoreSystem.GameManagers.SpaceManager;
using Systems.ItemSystem;

namespace WorldObjects.Space
{
    public class Asteroid : MovementController, Interfaces.IDetectable, Interfaces.IInteractable
    {
        [SerializeField]
        private float mass;

        [SerializeField]
        private float driftSpeed;

        [SerializeField]
        private float driftHeading;

        [SerializeField]
        private List<Sprite> asteroidSprites;

        [SerializeField]
        private SpriteRenderer fill;

        [SerializeField]
        private GameObject icon;

        [SerializeField]
        private GameObject anim;

        [SerializeField]
        private GameObject bar;

        [SerializeField]
        private Inventory resources;

        /// <summary>
        /// Copied from the ship's data when mining starts and zeroed whenever mining stops, so the
        /// rate stays fixed for one press.
        /// </summary>
        private float drillSpeed;
        private bool isClose = false;
        private bool isMining = false;

        private float massMined = 0f;
        private Vector2 nativeSize;

        private Ships.PlayerShip.PlayerShip playerShip;
        private SpriteRenderer spriteRenderer;

        protected override void Start()
        {
            base.Start();
            InitializeResources();
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = asteroidSprites[Random.Range(0, asteroidSprites.Count)];
            rb.rotation = driftHeading;
            // Captured before UpdateMine ever resizes fill, so the bar width always scales from
            // the authored size.
            nativeSize = fill.size;
        }

        private void Update()
        {
            UpdateUI();
            UpdateMine();
        }

        protected override void FixedUpdate()
        {
            // Set before the base step runs, so the inherited movement logic sees driftSpeed on
            // every physics step.
            currentSpeed = driftSpeed;
            base.FixedUpdate();
        }

        public string GetTag()
        {
            return gameObject.tag;
        }

        public float GetSize()
        {
            return mass;
        }

        public void Interact(GameObject _player, InputAction.CallbackContext _context)
        {
            playerShip = _player.GetComponent<Ships.PlayerShip.PlayerShip>();

            if (playerShip == null)
                Debug.LogWarning("Interacting GameObject is not player Ship");

            // Only the press and release phases act here, and both are ignored unless this is the
            // close asteroid; performed callbacks pass through with no effect.
            if(_context.started && isClose)
            {
                isMining = true;
                drillSpeed = playerShip.GetShipData().GetDrillSpeed();
            }

            if (_context.canceled && isClose)
            {
                isMining = false;
            }
        }

        public bool IsInteractable()
        {
            return true;
        }

        public void SetClose(bool _isClose)
        {
            // Closeness also requires the shared canInteract flag, so globally disabled
            // interaction hides the UI and blocks mining. Mining stops once the asteroid is no
            // longer the close one, as the key's release then goes elsewhere.
            isClose = _isClose && Interfaces.IInteractable.canInteract;
            if (!isClose) isMining = false;
        }

        public string GetInteractText()
        {
            return "Mine";
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        private void UpdateMine()
        {
            // Releasing the key or losing closeness discards all progress, so the key must be held
            // for the whole duration.
            if (isMining == false)
            {
                drillSpeed = 0;
                massMined = 0;
            }


            // Progress is read before this frame's increment, so the bar lags one frame and Mine
            // runs on the frame after massMined reaches mass. Example: mass 20 and drill speed 4
            // per second need about five seconds of held input.
            float percentMined = massMined / mass;

            if(percentMined >= 1)
            {
                Mine();
                return;
            }

            massMined += Time.deltaTime * drillSpeed;
            // The width is the progress fraction plus one percent, so an unstarted bar still shows
            // a sliver; at 50% progress it is 0.51 of the native width.
            fill.size = new Vector2(nativeSize.x * (percentMined + 0.01f), nativeSize.y);
            
        }

        private void UpdateUI()
        {
            if(isClose)
            {
                if (isMining)
                {
                    icon.SetActive(false);
                    anim.SetActive(true);
                    bar.SetActive(true);
                }
                else
                {
                    icon.SetActive(true);
                    anim.SetActive(false);
                    bar.SetActive(false);
                }
            }
            else
            {
                icon.SetActive(false);
                anim.SetActive(false);
                bar.SetActive(false);
            }
        }

        private void InitializeResources()
        {
            // The int overload excludes the upper bound, so mass is a whole number from 10 to 49.
            // It replaces any Inspector value, and GetSize returns this random value.
            mass = Random.Range(10, 50);
            resources.AddStockItem(ItemType.ICE, Random.Range(4, 5));
            resources.AddStockItem(ItemType.METALS, Random.Range(1, 2));
        }

        private void Mine()
        {
            // Reached through the SpaceManager singleton, which must exist by the time an asteroid
            // finishes mining.
            SpaceManager.instance.GetActiveSaveData().GetPlayerInventory().AddStock(resources.GetStock());
            SpaceManager.instance.GetActiveSaveData().AddMinedAsteroid();
            Destroy(gameObject);
        }

        public bool GetClose()
        {
            return isClose;
        }
    }
}
