/*
 * Drives the Space scene end to end through simulated input and timed waits, then checks HUD text,
 * rigidbody velocity, radar blips, notifications and the save file. Most tests start with Enter,
 * which loads a fresh Space scene, hides the NPC and both strikers, and clicks through the opening
 * dialogue. Put then brings back only the objects a test needs, at chosen positions. Notice and
 * WaitFor read and poll the notification text. Ship resolves the player ship through
 * SpaceManager.instance on every read, so it always refers to the ship of the scene currently
 * loaded.
 */
using System.Linq;
using Example;
using Systems.CoreSystem.GameManagers;
using Systems.CoreSystem.GameManagers.SpaceManager;
using Systems.ItemSystem;
using Systems.SaveSystem;
using Systems.SpaceHUDSystem.RadarSystem;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WorldObjects.Space;
using WorldObjects.Space.Ships;
using Xunit;

namespace Game.Tests
{
    public class SpaceShipTests
    {
        /// <summary>
        /// Space with Banneker and the strikers set aside, after the intro dialogue is clicked through.
        /// </summary>
        private static void Enter(bool fresh = true)
        {
            // With fresh false the caller has already booted Space from its own save, and only the
            // ships are hidden and the dialogue is closed, so the saved values survive.
            if (fresh) Play.Fresh("Space");
            // Hiding every other ship first keeps radar, aim assist and combat quiet. A test that
            // wants one of these ships back must bring it back through Put.
            foreach (var name in new[] { "Banneker", "Striker 1", "Striker 2" }) Play.Find(name).SetActive(false);
            // Stops as soon as the dialogue closes, but gives up after ten clicks 0.1 s apart, so
            // a longer dialogue would still be open when Enter returns.
            for (int i = 0; i < 10 && SpaceManager.instance.GetDialogueManager().DisplayActive(); i++)
            {
                Play.Do("click Continue");
                Play.Wait(0.1f);
            }
        }

        /// <summary>
        /// Activates the named object and moves it to (x, y) on the z = 0 plane. Velocity and any
        /// other state are left as they were.
        /// </summary>
        private static void Put(string name, float x, float y)
        {
            var target = Play.Find(name);
            target.SetActive(true);
            target.transform.position = new Vector3(x, y, 0);
        }

        /// <summary>
        /// Empty when no notification is showing; the HUD test relies on this to see that an alert
        /// has cleared.
        /// </summary>
        private static string Notice => Play.Text("Notification Text");

        private static bool WaitFor(string notice, float seconds)
        {
            // Polls in 0.1 s steps, so seconds = 1.5 allows at most 15 waits. A notification that
            // appears and clears between two polls is missed.
            for (float t = 0; t < seconds && Notice != notice; t += 0.1f) Play.Wait(0.1f);
            return Notice == notice;
        }

        /// <summary>
        /// Written with its full name because the type shares its name with the namespace that
        /// contains it.
        /// </summary>
        private static WorldObjects.Space.Ships.PlayerShip.PlayerShip Ship => SpaceManager.instance.GetPlayerShip();

        [Fact]
        public void EnteringSpaceTakesTheSavedShipPlaysMusicIntroOnceAndShowsTheLocation()
        {
            // Writes a save before booting, so Program.Boot picks it up. Health 40 with
            // healthModifier 2 is then expected to read as 20% hull, and 7 projectiles as an ammo
            // count of 7.
            Play.Fresh();
            var saveManager = new GameObject("Save Manager").AddComponent<SaveManager>();
            saveManager.LoadActiveSaveData();
            var save = saveManager.GetActiveSaveData();
            save.SetHealth(40);
            save.GetPlayerResourceData().SetProjectileCount(7);
            Kit.Set(save.GetPlayerShipModifier(), "healthModifier", 2f);
            saveManager.SaveActiveSaveData();
            Program.Boot("Space", Play.Folder);

            Assert.Equal("MartosPelagos", Play.Get<AudioSource>("OST Source").clip.name);
            // The intro dialogue is already open straight after Boot, before Enter has clicked
            // anything.
            Assert.True(SpaceManager.instance.GetDialogueManager().DisplayActive());
            Assert.Equal("BANNEKER", Play.Text("Speaker Name"));
            // false here, because a fresh load would throw away the save that was just booted.
            Enter(false);
            Play.Wait(3);
            Assert.Equal("20%", Play.Text("Hull"));
            Assert.Equal("7", Play.Text("Ammo Count"));
            Assert.Equal("Space", Play.Text("Location Name"));

            // Loading Space again in the same session must not replay the intro, and must keep the
            // 20% hull, so both are held outside the scene.
            SceneManager.LoadScene("Space");
            Play.Wait(0.5f);
            Assert.False(SpaceManager.instance.GetDialogueManager().DisplayActive());
            Assert.Equal("20%", Play.Text("Hull"));
        }

        [Fact]
        public void FlightThrustsTurnsDriftsAndCapsReverse()
        {
            Enter();
            // Two seconds of forward thrust from the start state are expected to give a speed of 8
            // and leave the battery at 98.
            Play.Do("press Move 0 1");
            Play.Wait(2);
            Assert.Equal("8", Play.Text("Speed Value"));
            Assert.Equal("98", Play.Text("Battery Value"));
            Assert.True(Ship.transform.position.y > 10);

            // Releasing forward and pressing right only turns the ship, so the heading moves away
            // from 0°.
            Play.Do("release Move", "press Move 1 0");
            Play.Wait(0.5f);
            Assert.NotEqual("HDG: 0°", Play.Text("Heading"));
            // With Drift held, turning changes the heading while the velocity stays exactly equal
            // to the sampled travel vector. Thrust applied afterwards must not oppose that travel,
            // which the positive dot product checks.
            Play.Do("press Drift", "press Move -1 0");
            Play.Wait(0.1f);
            var travel = Ship.GetComponent<Rigidbody2D>().linearVelocity;
            var heading = Play.Text("Heading");
            Play.Wait(0.5f);
            Assert.NotEqual(heading, Play.Text("Heading"));
            Assert.Equal(travel, Ship.GetComponent<Rigidbody2D>().linearVelocity);
            Play.Wait(0.4f);
            Play.Do("press Move 0 1");
            Play.Wait(0.1f);
            Assert.True(Vector2.Dot(travel, Ship.GetComponent<Rigidbody2D>().linearVelocity) > 0);

            // Reverse is held for 5 s and the velocity magnitude settles at 1. After Move is
            // released, Speed shows -1 and the magnitude stays 1, so the reverse speed stays in
            // place without input.
            Play.Do("release Drift", "press Move 0 -1");
            Play.Wait(5);
            Assert.Equal(1, Ship.GetComponent<Rigidbody2D>().linearVelocity.magnitude, 2);
            Play.Do("release Move");
            Play.Wait(0.1f);
            Assert.Equal("-1", Play.Text("Speed Value"));
            Assert.Equal(1, Ship.GetComponent<Rigidbody2D>().linearVelocity.magnitude, 2);
        }

        [Fact]
        public void ThrustStopsWhenTheBatteryCannotPayForIt()
        {
            Enter();
            Play.Do("press Move 0 1");
            Play.Wait(0.3f);
            // Leaves 0.01 of energy in the units ConsumeEnergy uses. At 99.5% it consumes 99.49,
            // for example, so the next thrust tick cannot be paid for and the speed must stay
            // frozen.
            Ship.GetResourceData().ConsumeEnergy(Ship.GetResourceData().GetEnergyPercent() * 100 - 0.01f);
            Play.Wait(0.1f);
            var speed = Ship.GetMovementController().GetCurrentSpeed();
            Play.Wait(1);
            Assert.Equal(speed, Ship.GetMovementController().GetCurrentSpeed());
        }

        [Fact]
        public void FiringSpendsRoundsSlowsTheClipAndHitsAnEnemy()
        {
            Enter();
            // The 2 s wait comes before the first shot; the effects test waits the same 2 s before
            // firing.
            Play.Wait(2);
            Put("Striker 1", 0, 6);
            Play.Do("press Fire", "release Fire");
            Play.Wait(0.4f);
            // A single shot spends one round (50 to 49) and damages the striker placed 6 units
            // ahead. No projectile object is still active after 0.4 s.
            Assert.Equal("49", Play.Text("Ammo Count"));
            Assert.True(Play.Get<Ship>("Striker 1").GetHealthPercent() < 1);
            Assert.DoesNotContain(Engine.Objects, o => o.name.StartsWith("Projectile") && o.activeInHierarchy);

            // Three more shots 0.4 s apart spend only two more rounds (47), leave "Weapon Systems
            // Offline" showing, and must report "Weapon Systems Online" within 4 s.
            for (int i = 0; i < 3; i++)
            {
                Play.Do("press Fire", "release Fire");
                Play.Wait(0.4f);
            }
            Assert.Equal("47", Play.Text("Ammo Count"));
            Assert.Equal("Weapon Systems Offline", Notice);
            Assert.True(WaitFor("Weapon Systems Online", 4));

            Play.Wait(0.5f);
            // With the magazine emptied, a press lasting 0.1 s must give the depleted alert
            // instead of firing.
            Ship.GetResourceData().SetProjectileCount(0);
            Play.Do("press Fire");
            Play.Wait(0.1f);
            Play.Do("release Fire");
            Assert.Equal("Ammo Depleted", Notice);
        }

        [Fact]
        public void HudShowsReadoutsAndEachAlertOnce()
        {
            Enter();
            Assert.Equal(("100%", "100", "1", "50", "50"), (Play.Text("Hull"), Play.Text("Battery Value"),
                Play.Text("Speed Value"), Play.Text("Ammo Count"), Play.Text("Ammo Capacity")));
            // Only the first three of the five round icons are expected to be opaque at the start.
            Assert.Equal(new[] { 1f, 1f, 1f, 0f, 0f }, Enumerable.Range(1, 5).Select(i => Play.Get<Image>("Round " + i).color.a));

            Ship.GetMagazine().SetClipSize(7); // more rounds than icons: the readouts and alerts go on
            // Taking 85 from a full battery leaves 15% and triggers the low alert, which clears
            // within 1.2 s. A further 11 leaves 4% and triggers the critical alert instead.
            Ship.GetResourceData().ConsumeEnergy(85);
            Play.Wait(0.1f);
            Assert.Equal("Low Battery: [15%]", Notice);
            Play.Wait(1.2f);
            Assert.Equal("", Notice);
            Ship.GetResourceData().ConsumeEnergy(11);
            Play.Wait(0.1f);
            Assert.Equal("Critically Low Battery[4%] - Reduce Activity", Notice);
            Play.Wait(1.2f);
            // 85 damage to a full hull shows 15% and the critical hull alert. That alert also
            // clears within 1.2 s.
            Ship.Damage(85);
            Play.Wait(0.1f);
            Assert.Equal("15%", Play.Text("Hull"));
            Assert.Equal("Critical Hull Damage [Integrity: 15%]", Notice);
            Play.Wait(1.2f);
            Assert.Equal("", Notice);
        }

        [Fact]
        public void RadarBlipsTheEnemyOnTheSweepAndAlertsOnce()
        {
            Enter();
            // Asteroid 1 is moved 30 units away so it stays out of the sweep.
            Put("Asteroid 1", 30, 0);
            // (-10.4, 6) lies about 12 units from the ship, since sqrt(108.16 + 36) is about 12.
            // The red enemy blip must not show in the first 0.5 s, but must show once the sweep
            // passes it.
            Put("Striker 1", -10.4f, 6);
            Play.Wait(0.5f);
            Assert.DoesNotContain(Blips(), b => b.color.r == 1 && b.color.g == 0);
            Assert.True(WaitFor("Enemy Ship(s) Detected Nearby", 1.5f));
            Assert.Contains(Blips(), b => b.color.r == 1 && b.color.g == 0);
            // Detecting an enemy on radar leaves the heading at 0°; the ship does not turn toward
            // it.
            Assert.Equal("HDG: 0°", Play.Text("Heading"));
            Play.Wait(1.5f);
            // While the enemy stays in range, the alert must not appear again for 8 s.
            Assert.False(WaitFor("Enemy Ship(s) Detected Nearby", 8));

            Enter();
            // The tags choose the blip colour: Teller gives a pure blue blip and Nobel a yellow
            // one. Both asteroids sit about 12 units away, at different bearings.
            Play.Find("Asteroid 2").tag = "Teller";
            Kit.Set(Play.Get<Asteroid>("Asteroid 2"), "mass", 1500f);
            Put("Asteroid 2", -6, 10.4f);
            Play.Find("Asteroid 3").tag = "Nobel";
            Put("Asteroid 3", -10.4f, -6);
            float teller = 0, nobel = 0;
            // Samples every 0.02 s, for at most 400 steps (8 s), until both colours have been
            // seen.
            for (int i = 0; i < 400 && (teller == 0 || nobel == 0); i++)
            {
                Play.Wait(0.02f);
                foreach (var b in Blips())
                {
                    if (b.color.b == 1 && b.color.r == 0) teller = b.GetComponent<RectTransform>().sizeDelta.x;
                    if (b.color.r == 1 && b.color.g > 0.9f && b.color.b < 0.1f) nobel = b.GetComponent<RectTransform>().sizeDelta.x;
                }
            }
            // With its mass set to 1500, the Teller blip must be exactly 1.5 times as wide as the
            // Nobel blip.
            Assert.Equal(1.5f * nobel, teller);
            Assert.NotEqual(0, nobel);
        }

        [Fact]
        public void FastRadarAlertsAgainAfterAClearSweepAndBlipsLiveTheirShareOfTheSweep()
        {
            Enter();
            var radar = Play.Get<RadarDisplay>("Radar");
            // A faster sweep and a blipLifeTimePercent of 2 make blips outlive a single
            // revolution. After the enemy is hidden, its blip is still present at 3 s and gone by
            // 4.5 s.
            Kit.Set(radar, "sweepAngularSpeed", 0.5f);
            Kit.Set(radar, "blipLifeTimePercent", 2f);
            Put("Striker 1", -10.4f, 6);
            Assert.True(WaitFor("Enemy Ship(s) Detected Nearby", 2.5f));
            Play.Find("Striker 1").SetActive(false);
            Play.Wait(3);
            Assert.Contains(Blips(), b => b.color.g == 0);
            Play.Wait(1.5f);
            Assert.DoesNotContain(Blips(), b => b.color.g == 0);
            // Once a sweep has passed with no enemy, the alert fires again for the returning
            // striker.
            Put("Striker 1", -10.4f, 6);
            Assert.True(WaitFor("Enemy Ship(s) Detected Nearby", 2.5f));

            // A negative speed reverses the sweep. A Teller asteroid placed 12 units above the
            // ship must still get a blip, and that blip must fade within 4.5 s after the asteroid
            // is hidden.
            Kit.Set(radar, "sweepAngularSpeed", -0.5f);
            Play.Find("Asteroid 2").tag = "Teller";
            Put("Asteroid 2", -0.5f, Ship.transform.position.y + 12);
            Play.Wait(2.5f);
            Assert.Contains(Blips(), b => b.color.r == 0);
            Play.Find("Asteroid 2").SetActive(false);
            Play.Wait(4.5f);
            Assert.DoesNotContain(Blips(), b => b.color.r == 0);
        }

        /// <summary>
        /// Collects every active object that has a BlipRenderer and returns its Image, which the
        /// tests read for colour and size.
        /// </summary>
        private static Image[] Blips() => Engine.Objects
            .Where(o => o.activeInHierarchy && o.GetComponent<BlipRenderer>() != null).Select(o => o.GetComponent<Image>()).ToArray();

        [Fact]
        public void AimAssistTurnsToATargetInTheConeAndLocks()
        {
            Enter();
            Put("Asteroid 1", 30, 0);
            // (-2, 8) lies just left of straight ahead. Within 0.3 s the ship must show Target
            // Lock and turn more than 5° toward it.
            Put("Striker 1", -2, 8);
            Play.Wait(0.3f);
            Assert.Equal("Target Lock", Notice);
            Assert.True(Ship.GetMovementController().GetHeadingDegrees() > 5);

            // Second case: an untagged asteroid at (-2, 7) and an asteroid tagged Enemy at (3, 8).
            // Here the heading is expected to stay exactly 0.
            Enter();
            Put("Asteroid 1", -2, 7);
            Play.Find("Asteroid 2").tag = "Enemy";
            Put("Asteroid 2", 3, 8);
            Play.Wait(0.3f);
            Assert.Equal(0, Ship.GetMovementController().GetHeadingDegrees());
        }

        [Fact]
        public void MiningHeldLongEnoughAddsTheAsteroidsStockAndRemovesIt()
        {
            // The fixed seed makes the asteroid size and its yield reproducible, which the 4 ice
            // and 1 metals asserted below depend on.
            Random.InitState(5);
            Enter();
            // Zero speed keeps the ship in place next to the asteroid 2.5 units ahead.
            Ship.GetMovementController().SetCurrentSpeed(0);
            Put("Asteroid 1", 0, 2.5f);
            Play.Wait(0.1f);
            Assert.Equal("Mine-E", Play.Text("Input Tip"));
            var inventory = SpaceManager.instance.GetActiveSaveData().GetPlayerInventory();
            // 0.3 s short of size/10: a size of 20, for example, gives 1.7 s. Releasing after the
            // first short hold must not carry progress over, since the second hold of the same
            // length still leaves the asteroid in place.
            var holdTime = Play.Get<Asteroid>("Asteroid 1").GetSize() / 10 - 0.3f;
            Play.Do("press Interact");
            Play.Wait(holdTime);
            Play.Do("release Interact");
            Play.Wait(0.1f);
            Play.Do("press Interact");
            Play.Wait(holdTime);
            Assert.True(Play.Find("Asteroid 1"));
            // The extra 0.5 s pushes the continuous hold past size/10, so the asteroid goes and
            // its stock is added to the inventory.
            Play.Wait(0.5f);
            Play.Do("release Interact");
            Assert.False(Play.Find("Asteroid 1"));
            Assert.Equal((4, 1, 1), (inventory.GetItemCount(ItemType.ICE), inventory.GetItemCount(ItemType.METALS),
                SpaceManager.instance.GetActiveSaveData().GetAsteroidsMined()));
            Assert.Equal("+4", Play.Text("Item Indicator 1 Increase"));

            // An asteroid placed behind the ship while the ship thrusts forward for 1 s must still
            // exist 5 s later.
            Put("Asteroid 2", Ship.transform.position.x, Ship.transform.position.y - 2.5f);
            Play.Wait(0.1f);
            Play.Do("press Interact", "press Move 0 1");
            Play.Wait(1);
            Play.Do("release Move", "release Interact");
            Play.Wait(5);
            Assert.True(Play.Find("Asteroid 2"));
        }

        [Fact]
        public void LandingShowsTheBarThenSavesAndLoadsMainStreet()
        {
            Enter();
            // Moves the five asteroids to x 33 to 45 on the ship's row, well clear of the straight
            // path to the planet at (0, 40).
            for (int i = 1; i <= 5; i++) Put("Asteroid " + i, 30 + 3 * i, 0);
            Put("Sen Salavan", 0, 40);
            Play.Do("press Move 0 1");
            Play.Wait(2.5f);
            Play.Do("release Move");
            // After 2.5 s of thrust the landing display is fully visible and the slider is
            // partway, between 0.1 and 0.9. Within the next 8 s the scene changes and save slot 0
            // records the new level.
            Assert.Equal(1, Play.Get<CanvasGroup>("Landing Display").alpha);
            Assert.InRange(Play.Get<Slider>("Landing Slider").value, 0.1f, 0.9f);
            Assert.Equal(("Approaching:", "Sen Salavan"), (Play.Text("Notification Title"), Notice));
            Play.Wait(8);
            Assert.Equal("Sen Salavan_Main Street", Play.Scene);
            Assert.Contains("\"levelName\":\"Sen Salavan_Main Street\"", System.IO.File.ReadAllText(Play.SaveFile(0)));
        }

        [Fact]
        public void EffectsFlashShakeBurnAndExplode()
        {
            Enter();
            // The camera noise gain is the measure of shake, both after firing and after taking
            // damage.
            var noise = Play.Get<CinemachineBasicMultiChannelPerlin>("Player Camera");
            var fire = Ship.transform.Find("Ship Effects").Find("Fire").gameObject;
            Play.Wait(2);
            Play.Do("press Fire", "release Fire");
            Play.Wait(0.2f);
            Assert.True(noise.AmplitudeGain > 0);
            Play.Wait(1);
            // One second after the shot, the fire effect is off; 70 damage then turns it on along
            // with the flash.
            Assert.False(fire.activeSelf);
            Ship.Damage(70);
            Play.Wait(0.1f);
            Assert.True(Play.Get<SpriteRenderer>("Flash").enabled);
            Assert.True(noise.AmplitudeGain > 0);
            Assert.True(fire.activeSelf);

            Put("Striker 1", 50, 50);
            var striker = Play.Find("Striker 1");
            // A striker placed far away and given 1000 damage shows its explosion. It is still
            // alive 2.6 s later and destroyed by 3.1 s, when Unity's bool conversion of the
            // destroyed object turns false.
            striker.GetComponent<Ship>().Damage(1000);
            Play.Wait(0.1f);
            Assert.True(striker.transform.Find("Ship Effects").Find("Explosion").gameObject.activeSelf);
            Play.Wait(2.5f);
            Assert.True(striker);
            Play.Wait(0.5f);
            Assert.False(striker);
        }

        [Fact]
        public void BackgroundTilesFollowAndWrapAndStarsTwinkle()
        {
            // The seed fixes the star twinkle. The test expects nine background tiles.
            Random.InitState(3);
            Enter();
            var tiles = Play.Find("Background").GetComponentsInChildren<SpriteRenderer>();
            Assert.Equal(9, tiles.Length);
            var star = Play.Get<SpriteRenderer>("Star 1");
            var alpha = star.color.a;
            Ship.transform.position = new Vector3(0, 150, 0);
            Play.Wait(1);
            // After the ship jumps to y = 150, every tile must sit within 20.48 units of it
            // vertically, so the tiles followed and wrapped.
            Assert.All(tiles, tile => Assert.InRange(tile.transform.position.y - Ship.transform.position.y, -20.48f, 20.48f));
            Assert.NotEqual(alpha, star.color.a);
        }

        [Fact]
        public void ShipRegistryGivesListedPrefabsAndNullForOthers()
        {
            Play.Fresh("Space");
            // Read through the private shipRegistry field. STRIKER maps to the prefab named
            // Striker, and an ID with no entry gives null.
            var registry = (ShipRegistry)Kit.Get(SpaceManager.instance, "shipRegistry");
            Assert.Equal("Striker", registry.GetShipPrefab(ShipID.STRIKER).name);
            Assert.Null(registry.GetShipPrefab(ShipID.NOBEL_SENTRY));
        }
    }
}
