/*
 * Unit tests for the space-side rules: ship resources, ammunition and reload timing, stat scaling,
 * HUD notifications, angle and range helpers, and hit size classes. Components are added to bare
 * GameObjects after Play.Fresh, private fields are set through Example.Kit, and Play.Wait advances
 * the time that reloads and notifications measure.
 */
using Example;
using SpaceHUD.RadarSystem;
using Systems.SpaceHUDSystem.NotificationSystem;
using TMPro;
using UnityEngine;
using WorldObjects.Space;
using WorldObjects.Space.Ships;
using WorldObjects.Space.Ships.PlayerShip;
using WorldObjects.Space.Ships.PlayerShip.Magazine;
using Xunit;

namespace Game.Tests
{
    public class SpaceRulesTests
    {
        [Fact]
        public void ResourceDataKeepsEnergyAboveZeroCountsProjectilesAndTakesCargoWhole()
        {
            var resources = new ResourceData();
            int depleted = 0;
            resources.OnAmmoDepleted += () => depleted++;

            // Energy can never be spent to zero: using all 100 fails, while 99.5 succeeds and
            // leaves 0.5, which is 0.005 of the full amount.
            Assert.False(resources.ConsumeEnergy(100));
            Assert.True(resources.ConsumeEnergy(99.5f));
            Assert.Equal(0.005f, resources.GetEnergyPercent(), 4);

            resources.SetProjectileCount(1);
            Assert.True(resources.ConsumeProjectile());
            Assert.False(resources.ConsumeProjectile());
            Assert.False(resources.ConsumeProjectile());
            // Three calls against a single projectile leave the count at 0 and raise
            // OnAmmoDepleted twice.
            Assert.Equal((0, 2), (resources.GetProjectileCount(), depleted));

            Assert.True(resources.AddCargoMass(60));
            Assert.False(resources.AddCargoMass(41));
            // Cargo is taken whole or not at all against a capacity of 100: 60 fits, another 41
            // would overflow and adds nothing, and 40 fills it exactly.
            Assert.True(resources.AddCargoMass(40));
            Assert.Equal(1f, resources.GetCargoPercent());
        }

        [Fact]
        public void MagazineSlowsOnItsLastRoundAndComesBackOnceEveryRoundReloads()
        {
            Play.Fresh();
            var magazine = new GameObject("Magazine").AddComponent<Magazine>();
            magazine.SetReloadTime(0.2f);
            magazine.SetClipSize(2);
            int disabled = 0, enabled = 0;
            magazine.OnMagazineDisabled += () => disabled++;
            magazine.OnMagazineEnabled += () => enabled++;
            Play.Wait(0.5f);

            Assert.True(magazine.Fire());
            Assert.False(magazine.IsSlowed());
            Assert.True(magazine.Fire());
            // Firing the second of two rounds slows the magazine and raises OnMagazineDisabled
            // once; a third shot then fails.
            Assert.True(magazine.IsSlowed());
            Assert.False(magazine.Fire());
            Assert.Equal(1, disabled);
            Play.Wait(0.5f);
            // Half a second later it is still slowed, so it does not recover after just one reload
            // time from the last shot.
            Assert.True(magazine.IsSlowed());
            Assert.Equal(0, enabled);
            Play.Wait(0.2f);
            Assert.False(magazine.IsSlowed());
            // Only after another 0.2 seconds does it recover, raising OnMagazineEnabled exactly
            // once.
            Assert.Equal(1, enabled);
        }

        [Fact]
        public void RoundIsReadyOnlyAfterItsReloadTimeHasPassed()
        {
            Play.Fresh();
            var round = new Round(0.5f);
            Play.Wait(0.1f);
            Assert.True(round.Fire());
            // Right after firing, the reload fraction is 0; 0.25 seconds into a 0.5-second reload
            // it is about half and Fire fails; after 0.52 seconds it fires again.
            Assert.Equal(0, round.ReloadPercent());
            Play.Wait(0.25f);
            Assert.False(round.Fire());
            Assert.InRange(round.ReloadPercent(), 0.5f, 0.6f);
            Play.Wait(0.27f);
            Assert.True(round.Fire());
        }

        [Fact]
        public void ShipDataScalesItsStatsByItsModifier()
        {
            var data = ScriptableObject.CreateInstance<ShipData>();
            var modifier = new ShipModifier();
            foreach (var field in new[] { "speedModifier", "accelerationModifier", "attackModifier", "healthModifier", "fireRateModifier" })
                Kit.Set(modifier, field, 2f);
            data.SetModifier(modifier);
            // All five modifiers are set to 2; the expected figures depend on the data's defaults
            // and the scaling together, so changing either one fails this check.
            Assert.Equal((10f, 7.5f, 2f, 200f), (data.GetSpeed(), data.GetAcceleration(), data.GetAttack(), data.GetHealth()));
            Assert.Equal(1 / 6f, data.GetFireRate(), 4);
        }

        [Fact]
        public void NotificationDisplayLetsLowerPriorityValuesAndIdenticalNoticesThrough()
        {
            Play.Fresh();
            var go = new GameObject("Notice");
            // Kit.Add connects the display's primary and secondary text fields to new Title and
            // Text children.
            var display = Kit.Add<ShipNotificationDisplay>(go, "primary", Kit.Text("Title", go), "secondary", Kit.Text("Text", go));
            var text = go.transform.Find("Text").GetComponent<TMP_Text>();

            Assert.True(display.Notify(new Notification("Alert:", "First", 2, 2)));
            // While the priority-2 First notice shows, Urgent at 1 is refused, but an identical
            // First is accepted.
            Assert.False(display.Notify(new Notification("Alert:", "Urgent", 1, 2)));
            Assert.True(display.Notify(new Notification("Alert:", "First", 2, 2)));
            Play.Wait(0.6f);
            Assert.False(display.Notify(new Notification("Alert:", "Later", 2, 2)));
            // After 0.6 seconds a new notice at 2 is still refused, but Urgent at 1 now gets
            // through and replaces the text.
            Assert.True(display.Notify(new Notification("Alert:", "Urgent", 1, 2)));
            Assert.Equal("Urgent", text.text);
            Play.Wait(2.1f);
            // The text is cleared once 2.1 seconds have passed after Urgent, whose last argument
            // is 2.
            Assert.Equal("", text.text);
        }

        [Fact]
        public void NotificationsAreIdenticalByTheirTextsAlone()
        {
            var notice = new Notification("Warning:", "Hull breach", 1, 2f);

            // Only the two strings count; differing numbers still make notices identical.
            Assert.True(notice.IsIdentical(new Notification("Warning:", "Hull breach", 5, 9f)));
            Assert.False(notice.IsIdentical(new Notification("Warning:", "Low ammo", 1, 2f)));
            Assert.False(notice.IsIdentical(new Notification("Alert:", "Hull breach", 1, 2f)));
        }

        [Fact]
        public void ToolsTurnDegreesAndVectorsRoundAndMap()
        {
            Assert.Equal(new Vector2(0, 1), Tools.DegreeToVector2(0));
            // Zero degrees points up and 90 points left (x = -1); the reverse conversion gives 270
            // for right and 90 for left.
            Assert.Equal(-1, Tools.DegreeToVector2(90).x, 4);
            Assert.Equal(270, Tools.Vector2ToDegree(new Vector2(1, 0)), 3);
            Assert.Equal(90, Tools.Vector2ToDegree(new Vector2(-1, 0)), 3);

            Assert.Equal(3.1f, Tools.Round(3.14159f, 1));
            Assert.Equal(5f, Tools.Map(0.5f, 0, 10));
            // With two bounds, 0.5 maps into 0–10 as 5; with four, 5 in the last range (0 to 20)
            // becomes 0.25 in the first (0 to 1).
            Assert.Equal(0.25f, Tools.Map(5, 0, 1, 0, 20));
        }

        [Fact]
        public void HitSizeClassesFollowTheDetectedSize()
        {
            Play.Fresh();
            Hit HitOfSize(float size)
            {
                var rock = new GameObject("Rock") { tag = "Enemy" };
                var asteroid = rock.AddComponent<Asteroid>();
                Kit.Set(asteroid, "mass", size);
                return new Hit(5, 30, asteroid);
            }
            // The class follows the asteroid's mass: below 100 is small, 100 to 999 medium, 1000
            // and above large.
            Assert.Equal(Hit.SizeClass.SMALL, HitOfSize(99).GetSizeClass());
            Assert.Equal(Hit.SizeClass.MEDIUM, HitOfSize(100).GetSizeClass());
            Assert.Equal(Hit.SizeClass.MEDIUM, HitOfSize(999).GetSizeClass());
            Assert.Equal(Hit.SizeClass.LARGE, HitOfSize(1000).GetSizeClass());
        }
    }
}
