// Sen Salavan. The ground's top is at y = -0.5 and the player starts at x = 0, inside the Location
// Display Trigger; Interact reaches what is within about 2 units; Move 1 0 walks right (2 units/s, 4 after 4 s).
// Main Street x: Floating Platform -14 (lifts between y = -0.3, a low step to jump onto, and 4, waiting 3 s at
//   each stop), Market Door -8, Sign -4, Banneker 9 (walking past x = 7, near his halt point at 8, starts the meeting),
//   Dish Sweeper 15, Banneker's ship point 46 (he goes there once the player is over 30 units from him, past x = 39),
//   Launch Platform 49 (its Launch Pad shows after his mission brief).
// Market x: Main Street Door -4, Ray 4 (after his line: click Option 1 (Buy), Slot 1-3, Return, Continue).
using Location_Managers;
using Systems.CoreSystem.GameManagers;
using Systems.DialogueSystem;
using Systems.ItemSystem;
using Systems.LevelSystem;
using Systems.ShopSystem;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.Universal;
using WorldObjects.Surface;
using WorldObjects.Surface.Player;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        public static void BuildMainStreet()
        {
            Surface();
            var dialogue = Asset<GameDialogue>("GameDialogue");
            Interactable<Sign>("Sign", null, -4, "signDialogue", dialogue.GetDialogue("SALAVAN_SIGN"),
                "secondaryDialogue", dialogue.GetDialogue("SALAVAN_SIGN_AGAIN"), "cam", Obj("Sign Camera").AddComponent<CinemachineCamera>());
            Interactable<Door>("Market Door", null, -8, "levelName", "Sen Salavan_Market");
            var banneker = Interactable<NPC>("Banneker", null, 9, "characterName", "BANNEKER");

            var launchPlatform = Obj("Launch Platform", null, 49);
            Obj("Pad Light", launchPlatform).AddComponent<Light2D>();
            var launch = Director("Launch Sequence", 2);
            Interactable<LaunchPad>("Launch Pad", launchPlatform, 0, "launchSequence", launch, "launchDuration", 2f);
            Add<SalavanManager>(Obj("Salavan Manager"), "cutScenes", new[] { Director("Crash Cutscene", 2), launch },
                "BannekerHalt", Obj("Banneker Halt", null, 8).transform, "BannekerPos2", Obj("Banneker Ship Point", null, 46).transform,
                "Banneker", banneker.transform, "playerPlatform", launchPlatform.AddComponent<LaunchPlatform>());

            var lift = Obj("Floating Platform", null, -14, -0.3f);
            lift.tag = "Ground";
            Add<BoxCollider2D>(lift, "size", new Vector2(3, 0.4f));
            lift.AddComponent<AudioSource>();
            Add<FloatingPlatform>(lift, "waitTime", 3f, "speed", 1f, "hoverClip", new AudioClip { name = "Hover" },
                "stopClip", new AudioClip { name = "Stop" },
                "stops", new[] { Obj("Platform Stop Low", null, -14, -0.3f).transform, Obj("Platform Stop High", null, -14, 4).transform });
            Obj("Dish Sweeper", null, 15, 4).AddComponent<DishSweeper>();
        }

        public static void BuildMarket()
        {
            Surface();
            Interactable<Door>("Main Street Door", null, -4, "levelName", "Sen Salavan_Main Street");
            var inventory = new VendorInventory();
            Set(inventory, "listings", new[] { Listing(ItemType.ICE, 2, 5), Listing(ItemType.METALS, 1, 3), Listing(ItemType.SPICE, 1, 1) });
            Set(inventory, "prices", new[] { 20, 35, 60 });
            Interactable<Vendor>("Ray", null, 4, "characterName", "RAY", "inventory", inventory, "buyText", "Buy", "sellText", "Sell",
                "lines", Asset<VendorLines>("VendorLines"), "cam", Obj("Ray Camera").AddComponent<CinemachineCamera>(),
                "endLine", "Come back when your hold is empty.", "finishText", "Leave");
        }

        /// <summary>
        /// What both streets share: the SurfaceManager with its managers and HUD, the ground, the
        /// player at x = 0 and the Location Display Trigger around the spawn.
        /// </summary>
        private static void Surface()
        {
            var manager = GameSceneSetUp<SurfaceManager>("Surface Manager", out _);
            var ground = Obj("Ground", null, 20, -1);
            ground.tag = "Ground";
            Add<BoxCollider2D>(ground, "size", new Vector2(140, 1));
            Add<BoxCollider2D>(Obj("Location Display Trigger"), "isTrigger", true, "size", new Vector2(2, 2))
                .gameObject.AddComponent<LocationDisplayTrigger>();

            var player = Obj("Player");
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>();
            Add<BoxCollider2D>(player, "size", new Vector2(0.5f, 1));
            player.AddComponent<PlayerInput>();
            Add<PlayerPhysicsController>(player, "playerData", Asset<PlayerData>("PlayerData"));
            player.AddComponent<Animator>();
            player.AddComponent<PlayerAnimator>();
            Add<PlayerCommentDisplay>(player, "tmpText", Text("Player Comment", player), "displayTime", 2f, "fadeTime", 1f,
                "defaultLineBank", Bank("Huh.", "Where to now?", "Keep moving."),
                "salavanLineBank", Bank("So this is Sen Salavan.", "Smells like rain."),
                "spaceLineBank", Bank("Up and away.", "Stars again."),
                "sprintLineBank", Bank("Running!", "Faster!"),
                "liftLineBank", Bank("Going up.", "Don't look down."));
            var range = Add<BoxCollider2D>(Obj("Interaction Range", player), "isTrigger", true, "size", new Vector2(3, 1.5f));
            Set(manager, "playerInteractor", Add<PlayerInteractor>(player, "interactionCollider", range,
                "interactInput", Get(manager, "inputBar")));
            Set(manager, "playerController", player.AddComponent<PlayerController>());
            Set(manager, "playerCommentDisplay", player.GetComponent<PlayerCommentDisplay>());
        }

        /// <summary>
        /// An interactable T standing on the ground at x, with its trigger and hidden interact icon.
        /// </summary>
        private static T Interactable<T>(string name, GameObject parent, float x, params object[] fields) where T : Component
        {
            var go = Obj(name, parent, x);
            Add<BoxCollider2D>(go, "isTrigger", true, "size", new Vector2(1, 2));
            var icon = Obj(name + " Icon", go, 0, 1.5f);
            icon.SetActive(false);
            return Add<T>(go, ["interactIcon", icon, .. fields]);
        }

        private static Tools.ItemBank<string> Bank(params string[] lines)
        {
            var bank = new Tools.ItemBank<string>();
            Set(bank, "unusedItems", lines);
            Set(bank, "usedItems", new string[0]);
            return bank;
        }

        public static ShopListing Listing(ItemType item, int multiplier, int maxCount)
        {
            var listing = new ShopListing();
            Set(listing, "item", item);
            Set(listing, "multiplier", multiplier);
            Set(listing, "maxCount", maxCount);
            return listing;
        }

        private static PlayableDirector Director(string name, double duration)
        {
            var director = Obj(name).AddComponent<PlayableDirector>();
            director.playableAsset = ScriptableObject.CreateInstance<PlayableAsset>();
            director.playableAsset.name = name;
            director.duration = duration;
            return director;
        }
    }
}
