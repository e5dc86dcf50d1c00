using System.IO;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameFromTheMenuReachesMainStreetAndSavesTheSlot()
        {
            Play.Fresh("Main Menu");
            for (int i = 1; i <= 4; i++) Assert.Equal("New Game", Play.Text("Slot " + i + " Name"));

            Play.Do("click Play", "click Slot 2");
            Assert.False(Pointer.Click(Play.Find("Accept")));
            Play.Wait(8);
            Assert.True(Pointer.Click(Play.Find("Accept")));
            Play.Wait(3);

            Assert.Equal("Sen Salavan_Main Street", Play.Scene);
            Assert.True(File.Exists(Play.SaveFile(1)));
        }
    }
}
