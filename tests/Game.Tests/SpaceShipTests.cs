using System.IO;
using Systems.SaveSystem;
using UnityEngine;
using WorldObjects.Space.Ships.PlayerShip;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class SpaceShipTests
    {
        private readonly ITestOutputHelper output;
        public SpaceShipTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Explore()
        {
            Play.Fresh();
            var saveManager = new GameObject("Save Manager").AddComponent<SaveManager>();
            saveManager.LoadActiveSaveData();
            var save = saveManager.GetActiveSaveData();
            save.SetHealth(40);
            save.GetPlayerResourceData().SetProjectileCount(7);
            Example.Kit.Set(save.GetPlayerShipModifier(), "healthModifier", 2f);
            saveManager.SaveActiveSaveData();
            Example.Program.Boot("Space", Play.Folder);
            Play.Wait(0.5f);
            output.WriteLine(Play.Text("Hull") + " " + Play.Text("Ammo Count"));
            output.WriteLine(File.ReadAllText(Play.SaveFile(0)));
        }
    }
}
