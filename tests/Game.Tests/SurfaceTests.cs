/*
 * Drives the Main Street and Market scenes through simulated input and timed waits, checking
 * player physics, animator flags, dialogue text, HUD prompts, scene changes and save slot 0.
 * Arrive starts a new game with a fixed seed and waits out the crash intro. Saved instead writes a
 * save with chosen story states and spoken dialogue IDs and boots into it, for tests that need
 * later progress. WalkTo and Interact are the movement and E-press steps the tests are built from.
 * PlayerInput tells whether the Move action's map is enabled, which the tests treat as cutscenes
 * and dialogue having handed control back.
 */
using System.IO;
using System.Text.Json;
using Systems.ItemSystem;
using Systems.SaveSystem;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;
using WorldObjects.Interfaces;
using WorldObjects.Surface.Player;
using Xunit;

namespace Game.Tests
{
    public class SurfaceTests
    {
        /// <summary>
        /// Used both as the scene to load and as the key for the saved position.
        /// </summary>
        private const string MainStreet = "Sen Salavan_Main Street";

        private static Transform Player => Play.Find("Player").transform;

        /// <summary>
        /// False while a cutscene, dialogue or scene change holds the player.
        /// </summary>
        private static bool PlayerInput => Play.Action("Move").actionMap.enabled;

        private static string Said => Play.Text("Dialogue Text");

        /// <summary>
        /// A new game on Main Street, past the crash cutscene.
        /// </summary>
        private static void Arrive(int seed = 1)
        {
            // The seed must be set before loading, because the scene draws random comments and
            // layouts as it starts.
            Random.InitState(seed);
            Play.Fresh(MainStreet);
            // 2.2 s is the point at which the crash test sees input and interaction unlocked.
            Play.Wait(2.2f);
        }

        /// <summary>
        /// A slot past the crash, with Banneker at his ship and the given dialogue heard, loaded at x
        /// on Main Street.
        /// </summary>
        private static void Saved(float x, params string[] spoken)
        {
            Play.Fresh();
            var saveManager = new GameObject("Save Manager").AddComponent<SaveManager>();
            saveManager.LoadActiveSaveData();
            var save = saveManager.GetActiveSaveData();
            // Marks the crash and the NPC's move to his ship as done, so the scene skips the
            // intro. The position is stored under the scene name, at y = 0.
            save.SetState("HAS_CRASHED_DOWN");
            save.SetState("BANNEKER_AT_SHIP");
            foreach (var id in spoken) save.SetSpokenDialogue(id);
            save.SetLevelName(MainStreet);
            save.SetPosition(MainStreet, new Vector2(x, 0));
            saveManager.SaveActiveSaveData();
            // Booting after SaveActiveSaveData is what lets the scene read the prepared slot.
            Example.Program.Boot(MainStreet, Play.Folder);
        }

        /// <summary>
        /// Holds Move toward x until the player passes it, then lets go and lets him stop.
        /// </summary>
        private static void WalkTo(float x)
        {
            // Direction is +1 or -1. The loop condition (x - position) * direction is positive
            // while the target still lies ahead; from 0 toward -3 it gives (-3)(-1) = 3.
            int direction = x > Player.position.x ? 1 : -1;
            Play.Do("press Move " + direction + " 0");
            // Capped at 2000 steps of 0.02 s (40 s). The player stops only after passing x, and
            // then coasts during the 1.5 s wait, so the end position overshoots slightly.
            for (int i = 0; i < 2000 && (x - Player.position.x) * direction > 0; i++) Play.Wait(0.02f);
            Play.Do("release Move");
            Play.Wait(1.5f);
        }

        private static void Interact(float wait = 3)
        {
            // The default 3 s gives dialogue time to finish typing before Said is read.
            Play.Do("press Interact", "release Interact");
            Play.Wait(wait);
        }

        [Fact]
        public void ArrivingPlaysTheCrashOnceThenRevealsTheRegionWithALocationComment()
        {
            Random.InitState(1);
            Play.Fresh(MainStreet);
            // During the crash intro both input and interaction are locked.
            Assert.False(PlayerInput);
            Assert.False(IInteractable.canInteract);
            Play.Wait(1.6f);
            // At 1.6 s the location label holds a string shaped like the final name but different
            // from it. The real name appears by 2.6 s and fades to alpha 0 about 3.5 s later.
            Assert.Matches("^S[A-Za-z]{2} [A-Za-z]{7}$", Play.Text("Location Name"));
            Assert.NotEqual("Sen Salavan", Play.Text("Location Name"));
            Play.Wait(0.6f);
            Assert.True(PlayerInput && IInteractable.canInteract);
            Assert.True(Play.Find("Arrow Key Tip").activeSelf);
            Play.Wait(0.4f);
            Assert.Equal("Sen Salavan", Play.Text("Location Name"));
            Play.Wait(3.5f);
            Assert.Equal(0, Play.Get<TMP_Text>("Location Name").color.a);
            // After the reveal one of two location comments shows; which one depends on the seed.
            Assert.Contains(Play.Text("Player Comment"), new[] { "So this is Sen Salavan.", "Smells like rain." });

            // Booting again on the same save skips the intro, so input is on at once.
            Example.Program.Boot(MainStreet, Play.Folder);
            Assert.True(PlayerInput);
        }

        [Fact]
        public void MoveRunsThenSprintsAndJumpLandsBackOnTheGround()
        {
            Arrive();
            var body = Play.Get<Rigidbody2D>("Player");
            var animator = Play.Get<Animator>("Player");
            Play.Do("press Move -1 0");
            Play.Wait(3f);
            // After 3 s of holding left, the player runs at about -2. After 1.2 s more he sprints
            // faster than -2.1 and a sprint comment appears.
            Assert.InRange(body.linearVelocity.x, -2.05f, -1.95f);
            Play.Wait(1.2f);
            Assert.True(body.linearVelocity.x < -2.1f);
            Assert.Contains(Play.Text("Player Comment"), new[] { "Running!", "Faster!" });
            Play.Do("release Move");
            Play.Wait(2f);
            Play.Do("press Jump");
            Play.Wait(0.2f);
            // 0.2 s into the jump the player is above 0.5 and not grounded, and facingLeft is kept
            // from the last run. Two seconds after release he is back within 0.05 of y = 0 and
            // grounded again.
            Assert.True(Player.position.y > 0.5f);
            Assert.False(animator.GetBool("grounded"));
            Assert.True(animator.GetBool("facingLeft"));
            Play.Do("release Jump");
            Play.Wait(2f);
            Assert.InRange(Player.position.y, -0.05f, 0.05f);
            Assert.True(Play.Get<PlayerPhysicsController>("Player").IsGrounded() && animator.GetBool("grounded"));
            // Turning while Move is held follows the new direction.
            Play.Do("press Move -1 0");
            Play.Wait(0.5f);
            Play.Do("press Move 1 0");
            Play.Wait(1.5f);
            Assert.True(body.linearVelocity.x > 1f);
        }

        [Fact]
        public void JumpingAtALedgeGrabsItAndHangsThere()
        {
            Arrive();
            // Builds a Ground-tagged box 0.6 by 1.5 at (1, 0.25). Running into it while jumping
            // must set grab and hold y within 0.01 over a full second.
            var ledge = new GameObject("Ledge") { tag = "Ground" };
            ledge.transform.position = new Vector2(1, 0.25f);
            ledge.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.5f);
            Play.Do("press Move 1 0", "press Jump");
            Play.Wait(0.3f);
            Play.Do("release Jump");
            Play.Wait(1f);
            float y = Player.position.y;
            Play.Wait(1f);
            Assert.True(Play.Get<Animator>("Player").GetBool("grab"));
            Assert.InRange(Player.position.y, y - 0.01f, y + 0.01f);
        }

        [Fact]
        public void InteractPromptNamesTheNearestInteractable()
        {
            Arrive();
            // With nothing in reach the tip is empty. At -3 it names the sign (Inspect) and at
            // -7.5 the door (Enter); back at 0 both icons are hidden.
            Assert.Equal("", Play.Text("Input Tip"));
            WalkTo(-3f);
            Assert.Equal("Inspect-E", Play.Text("Input Tip"));
            WalkTo(-7.5f);
            Assert.Equal("Enter-E", Play.Text("Input Tip"));
            WalkTo(0f);
            Assert.False(Play.Find("Market Door Icon").activeSelf || Play.Find("Sign Icon").activeSelf);
        }

        [Fact]
        public void BannekerMeetsOffersMovesToHisShipAndBriefs()
        {
            Arrive();
            // Walking to 7.2 starts the meeting on its own. It locks input and writes the dialogue
            // ID to save slot 0 at once.
            WalkTo(7.2f);
            Assert.False(PlayerInput);
            Assert.Contains("ON_MEET_BANNEKER", File.ReadAllText(Play.SaveFile(0)));
            // While the line is still typing, the button reads Skip and the text is a prefix of
            // the full line; once the line is complete the button reads Continue.
            Assert.Equal("Skip", Play.Text("Continue Label"));
            Assert.StartsWith(Said, "Easy there, stranger. That was your wreck coming down in the rain?");
            Assert.NotEqual("Easy there, stranger. That was your wreck coming down in the rain?", Said);
            Play.Wait(2f);
            Assert.Equal("Easy there, stranger. That was your wreck coming down in the rain?", Said);
            Assert.Equal("Continue", Play.Text("Continue Label"));
            Play.Do("click Continue");
            Play.Wait(3f);
            Assert.Equal("Finish", Play.Text("Continue Label"));
            Play.Do("click Continue");
            Play.Wait(0.1f);
            Assert.True(PlayerInput);
            // After the meeting ends, an offer prompt appears. Accepting starts the mission, and
            // the NPC walks to x = 46.
            Assert.Equal("Agree to Deal?-E", Play.Text("Input Tip"));

            Interact();
            Assert.StartsWith("Strikers keep raiding", Said);
            Assert.StartsWith("New Mission: Defend Salavan!", Play.Text("Mission Indicator Text"));
            Play.Do("click Continue", "click Continue");
            WalkTo(40f);
            Assert.Equal(46, Play.Find("Banneker").transform.position.x);
            // The launch pad stays hidden until the briefing, given at x = 44.5, turns it on. A
            // third interaction gets a repeat line, and the briefing ID is saved.
            Assert.False(Play.Find("Launch Pad").activeSelf);
            WalkTo(44.5f);
            Assert.Equal("Talk-E", Play.Text("Input Tip"));
            Interact();
            Assert.StartsWith("Two strikers are circling", Said);
            Assert.True(Play.Find("Launch Pad").activeSelf);
            Play.Do("click Continue", "click Continue");
            Interact();
            Assert.Equal("The pad is live. Strikers won't wait for us.", Said);
            Assert.Contains("\"BANNEKER_MISSION_BRIEF\"", File.ReadAllText(Play.SaveFile(0)));
        }

        [Fact]
        public void SignShowsItsSecondaryDialogueOnceReadAndRaisesItsCamera()
        {
            Arrive();
            WalkTo(-3f);
            var camera = Play.Get<CinemachineCamera>("Sign Camera");
            Interact();
            Assert.Equal("Sen Salavan. Main Street. Market ahead, launch platform beyond.", Said);
            // The sign camera takes priority 2 while the sign's dialogue shows and drops to 0 once
            // it closes. A second read shows the secondary line.
            Assert.Equal(2, camera.Priority);
            Play.Do("click Continue");
            Play.Wait(0.1f);
            Assert.Equal(0, camera.Priority);
            Interact();
            Assert.Equal("The sign still says Sen Salavan.", Said);
        }

        [Fact]
        public void RaySellsWhatIsAffordableAndInStock()
        {
            Random.InitState(1);
            // Opens the Market directly with seed 1, so the stock below is fixed.
            Play.Fresh("Sen Salavan_Market");
            WalkTo(3f);
            Interact();
            Assert.Equal("Leave", Play.Text("Continue Label"));
            Assert.Equal("Buy", Play.Text("Option 1"));
            var shop = Play.Get<CanvasGroup>("Shop Display");
            var inventory = Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetActiveSaveData().GetPlayerInventory();
            // Buy hides the shop at 0.5 s and brings it back fully by 1.1 s. Slot 1 sells Icex2
            // for 20 with 5 in stock.
            Play.Do("click Option 1");
            Play.Wait(0.5f);
            Assert.Equal(0, shop.alpha);
            Play.Wait(0.6f);
            Assert.Equal(1, shop.alpha);
            Assert.Equal(("Icex2", "20", "5"), (Play.Text("Slot 1 Item"), Play.Text("Slot 1 Cost"), Play.Text("Slot 1 Quantity")));

            // Clicks a slot, waits 1.5 s for the reply, and checks the line.
            void Buy(string slot, string line)
            {
                Play.Do("click " + slot);
                Play.Wait(1.5f);
                Assert.Equal(line, Said);
            }
            Buy("Slot 1", "Good choice. It's yours.");
            Buy("Slot 3", "Good choice. It's yours.");
            // After buying slots 1 and 3, the player holds 2 ice, 1 spice and 20 Iyra. Slot 1 goes
            // from 5 to 4 and slot 3 from 1 to 0.
            Assert.Equal((2, 1, 20), (inventory.GetItemCount(ItemType.ICE), inventory.GetItemCount(ItemType.SPICE), inventory.GetItemCount(ItemType.IYRA)));
            Assert.Equal(("4", "0", "20"), (Play.Text("Slot 1 Quantity"), Play.Text("Slot 3 Quantity"), Play.Text("Player Iyra")));
            // A sold-out slot and an unaffordable slot each give their own line and leave the
            // counts unchanged.
            Buy("Slot 3", "Sold out of that one, friend.");
            Buy("Slot 2", "Come back with more Iyra.");
            Assert.Equal((0, 1, 20), (inventory.GetItemCount(ItemType.METALS), inventory.GetItemCount(ItemType.SPICE), inventory.GetItemCount(ItemType.IYRA)));

            // Return fades the shop out and gives a farewell line; Continue then brings up another
            // line.
            Play.Do("click Return");
            Play.Wait(1.5f);
            Assert.Equal(0, shop.alpha);
            Assert.Equal("Safe travels out there.", Said);
            Play.Do("click Continue");
            Play.Wait(2f);
            Assert.Equal("Come back when your hold is empty.", Said);
        }

        [Fact]
        public void SkippingRaysLineShowsHisOptionsAndAnotherDialogueTakesThemAway()
        {
            Random.InitState(1);
            Play.Fresh("Sen Salavan_Market");
            WalkTo(3f);
            // Waiting 1.3 s leaves the first line still typing, so Continue completes it instead
            // of advancing, and the options appear.
            Interact(1.3f);
            Play.Do("click Continue");
            Play.Wait(0.1f);
            Assert.Equal("New face! I'm Ray. Ice, metals, spice, whatever floats by, I trade it.", Said);
            Assert.Equal(("Leave", "Buy"), (Play.Text("Continue Label"), Play.Text("Option 1")));
            Assert.True(Play.Find("Option 1").activeSelf);

            // Opening another dialogue removes the options and sets the button to Finish.
            Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetDialogueManager().DisplayDialogue("SALAVAN_SIGN");
            Play.Wait(3f);
            Assert.False(Play.Find("Option 1").activeSelf);
            Assert.Equal("Finish", Play.Text("Continue Label"));
        }

        [Fact]
        public void DoorsLeadToTheMarketAndBackSavingOnTheWay()
        {
            Arrive();
            WalkTo(-7.5f);
            float doorX = Player.position.x;
            // 1.4 s after using the door the player is still on Main Street with input locked.
            // Within 2 s more the Market has loaded, input is back, and the save names the Market.
            Interact(1.4f);
            Assert.False(PlayerInput);
            Assert.Equal(MainStreet, Play.Scene);
            Play.Wait(2f);
            Assert.Equal("Sen Salavan_Market", Play.Scene);
            Assert.True(PlayerInput);
            Assert.Equal("Sen Salavan_Market", JsonDocument.Parse(File.ReadAllText(Play.SaveFile(0))).RootElement.GetProperty("levelName").GetString());

            WalkTo(-3.5f);
            Interact(3.5f);
            Assert.Equal(MainStreet, Play.Scene);
            // Going back through the Market door puts the player within 0.5 of the x he left from.
            Assert.InRange(Player.position.x - doorX, -0.5f, 0.5f);
        }

        [Fact]
        public void FloatingPlatformCarriesAPlayerWhoLandsOnItAndLiftCommentShows()
        {
            // With seed 2, the player waits near the platform until it reaches its low point
            // (-0.29), then jumps left onto it.
            Arrive(2);
            var platform = Play.Find("Floating Platform").transform;
            WalkTo(-11.3f);
            for (int i = 0; i < 1000 && platform.position.y > -0.29f; i++) Play.Wait(0.02f);
            Play.Do("press Move -1 0", "press Jump");
            Play.Wait(0.2f);
            Play.Do("release Jump", "release Move");
            // Waits until the platform has risen to 4. The player must ride 0.65 to 0.75 above it
            // and make a lift comment.
            for (int i = 0; i < 1000 && platform.position.y < 4f; i++) Play.Wait(0.02f);
            Play.Wait(0.1f);
            Assert.InRange(Player.position.y - platform.position.y, 0.65f, 0.75f);
            Assert.Contains(Play.Text("Player Comment"), new[] { "Going up.", "Don't look down." });
            // 3.2 s later the platform has started down (below 3.9) and still carries the player
            // at the same offset.
            Play.Wait(3.2f);
            Assert.True(platform.position.y < 3.9f);
            Assert.InRange(Player.position.y - platform.position.y, 0.65f, 0.75f);
        }

        [Fact]
        public void LaunchPadTakesOffToSpaceAfterTheBrief()
        {
            // Starts at the pad with the meeting, acceptance and briefing all heard. The Take Off
            // prompt shows, input locks at once, and Space loads within 5.6 s.
            Saved(48.5f, "ON_MEET_BANNEKER", "ACCEPT_BANNEKER_OFFER", "BANNEKER_MISSION_BRIEF");
            Play.Wait(0.5f);
            Assert.Equal("Take Off-E", Play.Text("Input Tip"));
            Interact(0.1f);
            Assert.False(PlayerInput);
            Play.Wait(5.5f);
            Assert.Equal("Space", Play.Scene);
        }

        [Fact]
        public void MissionLogShowsDefendSalavanWithTheNewestDescriptionWhiteAndKeepsIt()
        {
            // With the mission accepted but no briefing yet, the indicator announces a new mission
            // and the only description is white.
            Saved(-2f, "ON_MEET_BANNEKER", "ACCEPT_BANNEKER_OFFER");
            Play.Wait(0.1f);
            Assert.StartsWith("New Mission: Defend Salavan!", Play.Text("Mission Indicator Text"));
            Assert.Equal(Color.white, Play.Get<TMP_Text>("Mission Description 1").color);

            // Marking the briefing as spoken updates the indicator within 0.1 s. In the menu the
            // newest description is white and the older one is not.
            Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetActiveSaveData().SetSpokenDialogue("BANNEKER_MISSION_BRIEF");
            Play.Wait(0.1f);
            Assert.StartsWith("Defend Salavan! Updated", Play.Text("Mission Indicator Text"));
            Play.Do("press Menu", "release Menu");
            Play.Wait(0.1f);
            Assert.Equal(1, Play.Get<CanvasGroup>("Game Menu").alpha);
            Assert.Equal("Defend Salavan!", Play.Text("Mission Title"));
            Assert.NotEqual(Color.white, Play.Get<TMP_Text>("Mission Description 1").color);
            Assert.Equal(Color.white, Play.Get<TMP_Text>("Mission Description 2").color);
            Assert.StartsWith("There are two striker-class", Play.Text("Mission Description 2"));

            // After a reboot the second description persists and no third one appears.
            Example.Program.Boot(MainStreet, Play.Folder);
            Play.Wait(0.1f);
            Assert.StartsWith("There are two striker-class", Play.Text("Mission Description 2"));
            Assert.Equal("", Play.Text("Mission Description 3"));
        }

        [Fact]
        public void ItemPopUpsShowTheChangeAndCountToTheNewTotal()
        {
            Arrive();
            var inventory = Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetActiveSaveData().GetPlayerInventory();
            var mined = new SerializedDictionary<ItemType, int> { { ItemType.ICE, 4 }, { ItemType.METALS, 1 } };
            // Two items added together fill pop-ups 1 and 2, each showing its change and its
            // total.
            inventory.AddStock(mined);
            Play.Wait(1f);
            Assert.Equal(("+4", "x4"), (Play.Text("Item Indicator 1 Increase"), Play.Text("Item Indicator 1 Amount")));
            Assert.Equal(("+1", "x1"), (Play.Text("Item Indicator 2 Increase"), Play.Text("Item Indicator 2 Amount")));
            // Adding 5 metals to a total of 1 uses pop-up 3, which counts up to x6 within 0.75 s.
            inventory.AddStockItem(ItemType.METALS, 5);
            Play.Wait(0.25f);
            Assert.Contains(Play.Text("Item Indicator 3 Amount"), new[] { "x2", "x3", "x4", "x5" });
            inventory.AddStockItem(ItemType.ICE, 1); // every indicator is busy: no pop-up
            Play.Wait(0.5f);
            Assert.Equal(("+5", "x6"), (Play.Text("Item Indicator 3 Increase"), Play.Text("Item Indicator 3 Amount")));
            Play.Wait(1.5f);
            // Once the pop-ups have cleared, a change of -30 shows at once on pop-up 1. The x70
            // shows the Iyra total was 100 before the change.
            inventory.AddStockItem(ItemType.IYRA, -30);
            Assert.Equal(("-30", "x70"), (Play.Text("Item Indicator 1 Increase"), Play.Text("Item Indicator 1 Amount")));
            // The extra ice that had no free pop-up still counts: 4 + 1 = 5.
            Assert.Equal((5, 6, 70), (inventory.GetItemCount(ItemType.ICE), inventory.GetItemCount(ItemType.METALS), inventory.GetItemCount(ItemType.IYRA)));
        }

        [Fact]
        public void DishSweepsBetweenItsHeadingAndHeadingPlusRange()
        {
            Arrive();
            var dish = Play.Find("Dish Sweeper").transform;
            float lowest = 360, highest = 0;
            // Samples the dish angle every 0.1 s for 20 s. Because eulerAngles.z runs from 0 to
            // 360, a sweep crossing 0° would break the min/max.
            for (int i = 0; i < 200; i++)
            {
                Play.Wait(0.1f);
                lowest = Mathf.Min(lowest, dish.eulerAngles.z);
                highest = Mathf.Max(highest, dish.eulerAngles.z);
            }
            // Both extremes must stay within 15° to 45°, and they must lie more than 10° apart.
            Assert.InRange(lowest, 15f, 45f);
            Assert.InRange(highest, 15f, 45f);
            Assert.True(highest - lowest > 10f);
        }
    }
}
