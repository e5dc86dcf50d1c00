/*
 * Runs the Space scene through Play and checks each enemy type by watching positions, AI states,
 * health, tags and spawned objects over simulated time. Enter loads Space from a fresh start with
 * a fixed seed, moves the named ships far off and clicks through the opening dialogue, so each
 * test sees only the ships it is about. Most waits are loops that step in short slices until a
 * condition appears, with a cap so a broken behavior fails an assertion instead of hanging. Put,
 * Distance and Clones read or move scene objects by name.
 */
using System.Collections.Generic;
using System.Linq;
using Systems.CoreSystem.GameManagers;
using Systems.CoreSystem.GameManagers.SpaceManager;
using UnityEngine;
using WorldObjects.Space;
using WorldObjects.Space.Ships;
using WorldObjects.Space.Ships.ShipAI;
using Xunit;
using static Example.Kit;

namespace Game.Tests
{
    public class SpaceAITests
    {
        /// <summary>
        /// Space from the start, past Banneker's intro; the named ships are sent far away.
        /// </summary>
        private static Ship Enter(params string[] away)
        {
            // Seeding before the scene loads makes random AI choices repeat from run to run.
            Random.InitState(1);
            Play.Fresh("Space");
            // Ships are parked 100 apart along x, starting at (-600, -600) and going left, so they
            // neither overlap nor reach each other.
            for (int i = 0; i < away.Length; i++) Put(away[i], -600 - 100 * i, -600);
            // At most ten clicks, each followed by a short wait, close the dialogue; the loop
            // stops early as soon as the display closes.
            for (int i = 0; i < 10 && SpaceManager.instance.GetDialogueManager().DisplayActive(); i++)
            {
                Play.Do("click Continue");
                Play.Wait(0.1f);
            }
            return SpaceManager.instance.GetPlayerShip();
        }

        private static void Put(string name, float x, float y) => Play.Find(name).transform.position = new Vector3(x, y, 0);

        private static float Distance(string a, string b) => Vector2.Distance(Play.Find(a).transform.position, Play.Find(b).transform.position);

        /// <summary>
        /// Spawned projectiles are found by Unity's instance naming, the prefab name followed by
        /// (Clone).
        /// </summary>
        private static List<GameObject> Clones(string name) => Engine.Objects.Where(o => o.name == name + "(Clone)").ToList();

        [Fact]
        public void StrikerCruisesAttacksWhatItDetectsFleesWhenWeakAndKeepsWithItsFleet()
        {
            var player = Enter("Banneker");
            var striker = Play.Get<ShipAI>("Striker 1");
            // The scene puts the strikers 60 apart, beyond the gather radius (50).
            Put("Striker 2", -70, 125);

            // After 8 quiet seconds the striker cruises and has closed on its fleet mate to under
            // 20.
            Play.Wait(8);
            Assert.Equal(ShipAI.ShipState.CRUISING, striker.GetState());
            Assert.True(Distance("Striker 1", "Striker 2") < 20);

            var at = Play.Find("Striker 1").transform.position;
            // The player is set 5 across and 20 below the striker so it is detected; the loop
            // stops at the first damage to the player.
            Put("Player Ship", at.x + 5, at.y - 20);
            var states = new HashSet<ShipAI.ShipState>();
            // The state is recorded on every step, so the check passes if attacking occurs at any
            // point before the hit, not only at the end.
            for (int i = 0; i < 1000 && player.GetHealthPercent() == 1; i++)
            {
                Play.Wait(0.02f);
                states.Add(striker.GetState());
            }
            Assert.Contains(ShipAI.ShipState.ATTACKING, states);
            Assert.True(player.GetHealthPercent() < 1);

            // Health of 30 makes it flee; the gap is measured after a short settle and must grow
            // by more than 5 over two seconds.
            striker.SetHealth(30);
            Play.Wait(0.1f);
            var gap = Distance("Striker 1", "Player Ship");
            Play.Wait(2);
            Assert.Equal(ShipAI.ShipState.FLEEING, striker.GetState());
            Assert.True(Distance("Striker 1", "Player Ship") > gap + 5);

            Put("Player Ship", 600, -600);
            // The state is asserted on every one of the 250 steps (5 seconds), so a brief return
            // to attacking or fleeing would fail.
            for (int i = 0; i < 250; i++)
            {
                Play.Wait(0.02f);
                Assert.Equal(ShipAI.ShipState.CRUISING, striker.GetState());
            }
        }

        [Fact]
        public void FleetMembersSteerApartWhenTooCloseAndGatherOnlyWithinTheGatherRadius()
        {
            Enter("Banneker");
            Put("Striker 1", -300, 300);
            // 0.6 apart counts as too close, so within two seconds separation pushes them more
            // than 1 apart.
            Put("Striker 2", -299.4f, 300);
            Play.Wait(2);
            Assert.True(Distance("Striker 1", "Striker 2") > 1);

            Put("Striker 1", -300, 300);
            // 70 apart is beyond the gather radius of 50, so the pair is not expected to close up.
            Put("Striker 2", -300, 370);
            Play.Wait(5);
            Assert.True(Play.Find("Striker 1").transform.position.magnitude > 420);
        }

        [Fact]
        public void SeekerMissilesSteerToTheTargetAndBlowUpOnContactOrWhenTheirTimerRunsOut()
        {
            var player = Enter("Banneker", "Striker 1", "Striker 2");
            Put("Seeker", 15, 25);
            // A missile hit costs a quarter of full health, leaving 0.75.
            for (int i = 0; i < 500 && player.GetHealthPercent() == 1; i++) Play.Wait(0.02f);
            Assert.Equal(0.75f, player.GetHealthPercent(), 2);

            Put("Seeker", 500, 500);
            // The seeker is moved far off and the player out of reach, so missiles launched by now
            // can't hit; they must all be gone within 8.6 seconds, removed by their own timer.
            Put("Player Ship", -200, 0);
            Play.Wait(0.1f);
            Assert.NotEmpty(Clones("Missile"));
            Play.Wait(8.5f);
            Assert.Empty(Clones("Missile"));
        }

        [Fact]
        public void BombSlowsDownAndItsBlastGrowsAndDamagesItsTarget()
        {
            var player = Enter("Banneker", "Striker 1", "Striker 2");
            Put("Bomber", 12, 24);
            GameObject bomb = null;
            // Polls for up to 10 seconds until the bomber has spawned a bomb clone.
            for (int i = 0; i < 500 && bomb == null; i++)
            {
                Play.Wait(0.02f);
                bomb = Clones("Bomb").FirstOrDefault();
            }
            Assert.NotNull(bomb);
            var body = bomb.GetComponent<Rigidbody2D>();
            Play.Wait(1);
            var earlySpeed = body.linearVelocity.magnitude;
            Play.Wait(2);
            // Two seconds later the speed must have fallen to at most 80% of the speed at one
            // second, yet the bomb is still moving.
            Assert.InRange(body.linearVelocity.magnitude, 0.01f, earlySpeed * 0.8f);

            var blast = bomb.transform.Find("Blast").GetComponent<CircleCollider2D>();
            var sprite = bomb.GetComponent<SpriteRenderer>();
            // Far from every ship, the blast touches nothing at first.
            bomb.transform.position = new Vector3(900, 900, 0);
            // The sprite turns off when the bomb goes off; the loop waits for that, and the blast
            // then starts small.
            for (int i = 0; i < 300 && sprite.enabled; i++) Play.Wait(0.02f);
            Assert.InRange(blast.radius, 0.1f, 4);
            Play.Wait(0.5f);
            Assert.InRange(blast.radius, 2, 3.5f);
            Put("Player Ship", bomb.transform.position.x + 3, bomb.transform.position.y);
            Play.Wait(1);
            // The radius keeps growing, to 2–3.5 after half a second and at least 5 a second
            // later, by which time it covers the player 3 away.
            Assert.True(blast.radius >= 5);
            // Health times 100 modulo 25 lying strictly between 0.1 and 24.9 shows the blast took
            // an amount that is not a whole multiple of 25%.
            Assert.InRange(player.GetHealthPercent() * 100 % 25, 0.1f, 24.9f);
            Play.Wait(3);
            // A destroyed Unity object compares as false, so the bomb has removed itself within
            // three more seconds.
            Assert.False(bomb);
        }

        [Fact]
        public void ShielderIsUndamageableWhileItsShieldIsUpAndDropsItToFire()
        {
            var player = Enter("Banneker", "Striker 1", "Striker 2");
            var shielder = Play.Get<ShipAI>("Shielder");
            Play.Wait(1.5f);
            // 1.5 seconds into the scene the shield is up and the shielder can't be damaged.
            Assert.False(shielder.CanDamage());

            var fired = false;
            shielder.OnFire += () => fired = true;
            Put("Shielder", 6, 15);
            for (int i = 0; i < 500 && !fired; i++) Play.Wait(0.02f);
            Assert.True(fired);
            // 1.4 seconds after the first shot the shield is down, so firing is what opens it to
            // damage.
            Play.Wait(1.4f);
            Assert.True(shielder.CanDamage());
        }

        [Fact]
        public void ShieldIsSolidOnceUpWhenItsFadeLandsOnItsAlpha()
        {
            Play.Fresh("Space");
            var shielder = Play.Get<ShipAI>("Shielder");
            // With a target alpha of 0.3 the shield never turns fully opaque, yet once the fade
            // reaches 0.3 it must count as up with its collider enabled.
            Set(shielder, "shieldAlpha", 0.3f);
            Play.Wait(1);
            Assert.False(shielder.CanDamage());
            Assert.True(Play.Find("Shield").GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void SniperSightsThenFiresALaserThatStopsAtAndDamagesItsTarget()
        {
            var player = Enter("Banneker", "Striker 1", "Striker 2");
            var sight = Play.Find("Sight");
            var laser = Play.Find("Laser");
            Put("Sniper", 6, -15);
            // The sight appears first while the laser is off; then the laser turns on and the
            // sight turns off.
            for (int i = 0; i < 500 && !sight.activeSelf; i++) Play.Wait(0.02f);
            Assert.False(laser.activeSelf);
            for (int i = 0; i < 200 && !laser.activeSelf; i++) Play.Wait(0.02f);
            Assert.False(sight.activeSelf);
            Play.Wait(0.2f);
            Assert.True(player.GetHealthPercent() < 1);
            var beam = laser.GetComponent<SpriteRenderer>().size.y;
            // The beam's sprite height is its length, which must match the laser-to-player
            // distance within -1 to +1.5, so the beam ends at its target.
            Assert.InRange(beam, Distance("Laser", "Player Ship") - 1, Distance("Laser", "Player Ship") + 1.5f);
        }

        [Fact]
        public void StalkerCloaksAndShowsItselfWhenFiringOrHit()
        {
            Enter("Striker 1", "Striker 2");
            Put("Banneker", 600, 600);
            var stalker = Play.Get<ShipAI>("Stalker");
            // The stalker starts tagged Cloaked; firing changes its tag to Enemy, and the loop
            // waits for that change.
            Assert.Equal("Cloaked", stalker.tag);
            Put("Stalker", -10, 25);
            Put("Player Ship", -10, 31);
            bool fired = false;
            stalker.OnFire += () => fired = true;
            for (int i = 0; i < 500 && !stalker.CompareTag("Enemy"); i++) Play.Wait(0.02f);
            Assert.True(fired);
            // Full health shows it was revealed by firing, not by being hit.
            Assert.Equal(1, stalker.GetHealthPercent());

            var banneker = Play.Get<ShipAI>("Banneker");
            Put("Player Ship", 300, 300);
            Put("Banneker", -10, 15);
            for (int i = 0; i < 500 && !stalker.CompareTag("Cloaked"); i++) Play.Wait(0.02f);
            // Once it has cloaked again, a hit of 1 reveals it; for the next 1.5 seconds Banneker
            // targets it, then it cloaks and Banneker drops the target.
            stalker.Damage(1);
            Play.Wait(1.5f);
            Assert.Equal("Enemy", stalker.tag);
            // activeTarget is private, so it is read through Kit.Get.
            Assert.Same(stalker, Get(banneker, "activeTarget"));
            Play.Wait(1.5f);
            Assert.Equal("Cloaked", stalker.tag);
            Play.Wait(0.1f);
            Assert.Null(Get(banneker, "activeTarget"));
        }

        [Fact]
        public void SpaceStoryEndsWithBannekerBackInSalavan()
        {
            Enter();
            var save = GameManager.GetGameManager().GetActiveSaveData();
            // The save is set to the lines and states that come before the fight, so bringing a
            // striker to 60 from the player triggers Banneker's alert line.
            foreach (var line in new[] { "ON_MEET_BANNEKER", "ACCEPT_BANNEKER_OFFER", "BANNEKER_MISSION_BRIEF" }) save.SetSpokenDialogue(line);
            save.SetState("HAS_CRASHED_DOWN", true);
            save.SetState("BANNEKER_AT_SHIP", true);
            Put("Striker 1", -10, 60);
            for (int i = 0; i < 500 && Play.Text("Dialogue Text") != "Strikers, dead ahead! Weapons hot!"; i++) Play.Wait(0.02f);
            Assert.Equal(ShipAI.ShipState.ATTACKING, Play.Get<ShipAI>("Banneker").GetState());
            Play.Do("click Continue");
            Play.Wait(1);
            Assert.False(SpaceManager.instance.GetDialogueManager().DisplayActive());

            // 100 damage is beyond a striker's full health, as the damage test shows, so both die
            // and the closing line, the state and the mission completion follow.
            Play.Get<Ship>("Striker 1").Damage(100);
            Play.Get<Ship>("Striker 2").Damage(100);
            for (int i = 0; i < 300 && !Play.Text("Dialogue Text").StartsWith("That's the last of them."); i++) Play.Wait(0.02f);
            Assert.StartsWith("That's the last of them.", Play.Text("Dialogue Text"));
            Assert.True(save.GetState("HAS_SAVED_SALAVAN"));
            Assert.True(save.GetMissions()[0].IsComplete());
            // Continue is clicked up to ten times until the scene changes.
            for (int i = 0; i < 10 && Play.Scene == "Space"; i++)
            {
                Play.Do("click Continue");
                Play.Wait(1);
            }
            Assert.Equal("Sen Salavan_Main Street", Play.Scene);
            Play.Wait(1);
            // The player is placed one unit left of Banneker so the interact press reaches it.
            Put("Player", Play.Find("Banneker").transform.position.x - 1, 0);
            Play.Wait(0.2f);
            Play.Do("press Interact", "release Interact");
            for (int i = 0; i < 300 && !Play.Text("Dialogue Text").StartsWith("Salavan owes you one."); i++) Play.Wait(0.02f);
            Assert.StartsWith("Salavan owes you one.", Play.Text("Dialogue Text"));
        }

        [Fact]
        public void DamageTakesHealthScaledByTheMultiplierAndKillsAtZero()
        {
            var player = Enter("Banneker", "Striker 1", "Striker 2");
            var striker = Play.Get<Ship>("Striker 1");
            var hits = 0;
            striker.OnDamage += () => hits++;

            // Zero damage neither kills nor raises OnDamage.
            Assert.False(striker.Damage(0));
            Assert.Equal(0, hits);
            // 20 scaled by 0.5 takes 10 of 100, leaving 0.9.
            Assert.False(striker.Damage(20, 0.5f));
            Assert.Equal(0.9f, striker.GetHealthPercent(), 3);
            Assert.False(player.Damage(99.5f));
            // The player survives 99.5 and dies from the next 0.5, so death comes at exactly zero
            // health.
            Assert.True(player.Damage(0.5f));
            Assert.True(striker.Damage(90));
            // 90 more kills the striker; hits is 2 because the zero hit raised nothing and the
            // player's damage goes to the player's own handler.
            Assert.Equal(2, hits);
        }

        [Fact]
        public void CheckTargetTagsMatchesAnyListedTagExactly()
        {
            Assert.True(Ship.CheckTargetTags(new List<string> { "Player", "Ally" }, "Ally"));
            // Matching is case-sensitive.
            Assert.False(Ship.CheckTargetTags(new List<string> { "Player" }, "player"));
        }
    }
}
