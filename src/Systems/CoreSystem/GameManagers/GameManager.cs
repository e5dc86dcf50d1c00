/*
 * Runs an in-game scene. It wires dialogue, mission, menu and inventory events to saving, input
 * and UI displays, loads the active save in Start, and keeps that save in step with the scene
 * while it runs. Update copies mission state and dictionaries into the save data at most once per
 * updatePeriod, and adds frame time to the play clock every frame. Subclasses extend
 * UpdateActiveSaveData and the start and transition coroutines to store and restore their own
 * player state. The started flag is false for the first 1.5 seconds and during exits, and tells
 * other code whether play is live.
 */
using System.Collections;
using UnityEngine;
using Systems.InputSystem;
using Systems.PauseSystem;
using WorldObjects.Surface.Player;
using Systems.ItemSystem;
using Systems.SaveSystem.DataTypes;
using Systems.DialogueSystem;
using Systems.MissionSystem;
using Systems.GameMenuSystem;
using Systems.LevelSystem;
using Systems.ShopSystem;

namespace Systems.CoreSystem.GameManagers
{
    public abstract class GameManager : CoreManager
    {
        [SerializeField]
        private float updatePeriod = 1;

        [SerializeField]
        private SaveIcon saveIcon;

        [SerializeField]
        private InputBar inputBar;

        [SerializeField]
        private ItemDisplay itemDisplay;

        [SerializeField]
        private LocationDisplay locationDisplay;

        [SerializeField]
        private PlayerInteractor playerInteractor;

        [SerializeField]
        private ShopDisplay shopDisplay;

        [SerializeField]
        protected GameObject arrowKeyTip;

        private const float tipDisplayTime = 5f;

        /// <summary>
        /// Time.time of the last sync. Because it starts at zero, the first sync runs once
        /// Time.time passes updatePeriod.
        /// </summary>
        private float updateTime;

        protected Transform playerTransform;

        private PauseManager pauseManager;
        private GameMenuManager gameMenuManager;
        private DialogueManager dialogueManager;
        private MissionManager missionManager;

        protected SaveData saveData;

        /// <summary>
        /// Seconds since the last sync. For example, at Time.time 7.3 with updateTime 6.0 it is
        /// 1.3, which exceeds the default period of 1 and triggers a sync.
        /// </summary>
        private float timeSinceUpdate
        {
            get => Time.time - updateTime;
        }

        /// <summary>
        /// Undoes the nine subscriptions made in Awake and Start, then saves, so leaving the scene
        /// writes the latest state.
        /// </summary>
        private void OnDisable()
        {
            OnSave -= saveIcon.Display;
            dialogueManager.OnDialogueStart -= Save;
            missionManager.OnStatusChange -= Save;
            gameMenuManager.OnShow -= inputManager.DisablePlayerInput;
            gameMenuManager.OnHide -= inputManager.EnablePlayerInput;
            dialogueManager.OnDialogueStart -= inputManager.DisablePlayerInput;
            dialogueManager.GetDisplay().OnDialogueEnd -= inputManager.EnablePlayerInput;
            saveData.GetPlayerInventory().OnAddStockItem -= itemDisplay.Display;
            saveData.GetPlayerInventory().OnAddStock -= itemDisplay.Display;
            Save();
        }

        /// <summary>
        /// A dialogue start and a mission status change both trigger a save, and dialogue and the
        /// game menu switch player input off and back on. Inventory events are hooked in Start
        /// instead, because the save data is not loaded yet at this point.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            pauseManager = gameObject.GetComponent<PauseManager>();
            dialogueManager = gameObject.GetComponent<DialogueManager>();
            missionManager = gameObject.GetComponent<MissionManager>();
            gameMenuManager = gameObject.GetComponent<GameMenuManager>();

            OnSave += saveIcon.Display;
            dialogueManager.OnDialogueStart += Save;
            missionManager.OnStatusChange += Save;
            dialogueManager.OnDialogueStart += inputManager.DisablePlayerInput;
            dialogueManager.GetDisplay().OnDialogueEnd += inputManager.EnablePlayerInput;
            gameMenuManager.OnShow += inputManager.DisablePlayerInput;
            gameMenuManager.OnHide += inputManager.EnablePlayerInput;
        }

        protected virtual void Start()
        {
            // The save must be loaded before anything below reads it. Update relies on saveData
            // being set here, since Unity runs Start before the first Update.
            saveManager.LoadActiveSaveData();

            saveData = GetActiveSaveData();

            // Records the scene now being played into the save, so the slot points at this level.
            saveData.SetLevelName(levelManager.GetCurrentLevelName());

            saveData.GetPlayerInventory().OnAddStockItem += itemDisplay.Display;
            saveData.GetPlayerInventory().OnAddStock += itemDisplay.Display;

            missionManager.SetMissions(saveData.GetMissions());

            playerInteractor.SetTipBar(inputBar);

            GetInputManager().EnablePlayerInput();

            // Saves right away, so the slot reflects the level name and the loaded state as soon
            // as the scene is entered.
            Save();

            StartCoroutine(DispatchStart());
        }

        protected void Update()
        {
            if (timeSinceUpdate > updatePeriod)
            {
                // Syncing is throttled, but play time below is accumulated every frame.
                UpdateActiveSaveData();
            }

            saveData.AddTime(Time.deltaTime);

            // Mission.canDisplay is false exactly while the dialogue display is active.
            Mission.canDisplay = !dialogueManager.DisplayActive();
        }

        protected virtual IEnumerator DispatchStart()
        {
            started = false;
            yield return new WaitForSeconds(1.5f);
            started = true;
            locationDisplay.DisplayText(levelManager.GetCurrentRegionName());
        }

        /// <summary>
        /// Copies missions, refreshes dictionaries and then resets the throttle clock. Overrides
        /// call this first and then add their own fields.
        /// </summary>
        protected virtual void UpdateActiveSaveData()
        {
            saveData.SetMissions(missionManager.GetMissions());
            saveData.UpdateDictionaries();
            updateTime = Time.time;
        }

        protected void SetPosition()
        {
            saveData.SetPosition(levelManager.GetCurrentLevelName(), playerTransform.position);
        }

        /// <summary>
        /// Stores the given transform's position under the current level, whereas the parameterless
        /// overload uses the player's transform.
        /// </summary>
        public void SetPosition(Transform _position)
        {
            saveData.SetPosition(levelManager.GetCurrentLevelName(), _position.position);

        }

        /// <summary>
        /// Only the active slot is saved here before the menu loads.
        /// </summary>
        public void QuitToMainMenu()
        {
            started = false;
            saveManager.SaveActiveSaveData();
            audioManager.PlayClip(Systems.AudioSystem.AudioID.UI_LOAD);
            levelManager.LoadMenu();
        }

        /// <summary>
        /// Only ARROW_KEY has a visual. Other tip IDs do nothing.
        /// </summary>
        public void ShowTip(TipID id, float delay = 0)
        {
            if (id == TipID.ARROW_KEY)
            {
                StartCoroutine(ShowIcon(arrowKeyTip, delay));
            }
        }

        public bool HasStarted()
        {
            return started;
        }

        /// <summary>
        /// A surface scene takes precedence. The result is null if neither kind of game manager has
        /// registered.
        /// </summary>
        public static GameManager GetGameManager()
        {
            if (SurfaceManager.instance != null)
            {
                return SurfaceManager.instance;
            }
            return SpaceManager.SpaceManager.instance;
        }

        public PauseManager GetPauseManager()
        {
            return pauseManager;
        }

        public DialogueManager GetDialogueManager()
        {
            return dialogueManager;
        }

        public Transform GetPlayerTransform()
        {
            return playerTransform;
        }

        public ShopDisplay GetShopDisplay()
        {
            return shopDisplay;
        }

        /// <summary>
        /// Waits for the delay, shows the icon for tipDisplayTime (5 seconds), then hides it. For
        /// example, a delay of 2 keeps it visible from 2 s to 7 s after the call.
        /// </summary>
        private IEnumerator ShowIcon(GameObject icon, float delay)
        {
            yield return new WaitForSeconds(delay);
            icon.SetActive(true);
            yield return new WaitForSeconds(tipDisplayTime);
            icon.SetActive(false);
        }
    }
}
