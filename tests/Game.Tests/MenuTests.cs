/*
 * Covers the main menu: its version label, its music, the four save slots, the new-game notice
 * with its late Accept button, continuing a save, deleting a save behind a confirmation, and Exit.
 * Most tests start the menu straight from Play.Fresh on an empty save folder. MenuWithSave instead
 * starts Play.Fresh without a scene and writes one slot file plus Meta_Data.json into Play.Folder.
 * Only then does it boot the menu, so the menu reads them when it starts. Slot indexes in files
 * count from 0, and the menu's slot names count from 1: index 2 shows as "Slot 3".
 */
using System.IO;
using System.Linq;
using Systems.AudioSystem;
using Systems.SaveSystem.DataTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Writes a save in the given slot, as a game left in that level, then starts the menu.
        /// </summary>
        private static void MenuWithSave(int slot, string level, Vector2 position)
        {
            // No scene is named here, so nothing runs yet and the files below can be in place
            // before the menu first reads the folder.
            Play.Fresh();
            var save = new SaveData(null);
            save.SetLevelName(level);
            save.SetPosition(level, position);
            // These 125 are what slot 3 later shows as "2 M".
            save.AddTime(125);
            var meta = new MetaData(Application.version);
            meta.SetSaveIndex(slot);
            meta.UpdateActiveSlotData(save);
            // Play.Fresh creates only Folder itself, and File.WriteAllText throws if the
            // Save_Files subfolder does not exist.
            Directory.CreateDirectory(Path.GetDirectoryName(Play.SaveFile(slot)));
            File.WriteAllText(Play.SaveFile(slot), JsonUtility.ToJson(save));
            // PlayTests reads its summary back from this same root-level file name.
            File.WriteAllText(Path.Combine(Play.Folder, "Meta_Data.json"), JsonUtility.ToJson(meta));
            // The boot comes last; a menu started before the writes would show every slot as
            // empty.
            Example.Program.Boot("Main Menu", Play.Folder);
        }

        [Fact]
        public void MenuShowsVersionThemeAndEachSlot()
        {
            MenuWithSave(2, "Sen Salavan_Market", new Vector2(3, 0));

            // Play.Fresh sets Application.version to this value.
            Assert.Equal("0.1.0", Play.Text("Version"));
            var music = Play.Get<AudioSource>("OST Source");
            Assert.True(music.isPlaying);
            Assert.Equal("MainTheme", music.clip.name);
            // Save index 2 fills only the third entry, and the level name "Sen Salavan_Market"
            // shows as its part before the underscore.
            Assert.Equal(new[] { "New Game", "New Game", "Sen Salavan", "New Game" },
                new[] { 1, 2, 3, 4 }.Select(i => Play.Text("Slot " + i + " Name")));
            Assert.Equal("2 M", Play.Text("Slot 3 Time"));
            // The save written above sets no money, yet 100 is expected: the amount a new game has
            // here, as PlayTests also expects.
            Assert.Equal("100", Play.Text("Slot 3 Money"));
            // An empty slot shows an empty time and, below, a hidden delete button.
            Assert.Equal("", Play.Text("Slot 1 Time"));
            Assert.True(Play.Find("Slot 3 Delete").activeSelf);
            Assert.False(Play.Find("Slot 1 Delete").activeSelf);
        }

        [Fact]
        public void NewGameFadesInTheNoticeThenAcceptLoadsMainStreetWithTheMusic()
        {
            Play.Fresh("Main Menu");
            for (int i = 1; i <= 4; i++) Assert.Equal("New Game", Play.Text("Slot " + i + " Name"));
            var music = Play.Get<AudioSource>("OST Source");
            var notice = Play.Get<CanvasGroup>("Auto Save Warning");

            // Timeline after choosing the slot: at 0.5 s the notice is mid-fade, at 6 s Accept
            // still refuses a click, and at 7.5 s it takes one. Accept therefore opens somewhere
            // between 6 and 7.5 s.
            Play.Do("click Play", "click Slot 1");
            Play.Wait(0.5f);
            Assert.InRange(notice.alpha, 0.1f, 0.9f);
            Play.Wait(5.5f);
            Assert.False(Pointer.Click(Play.Find("Accept")));
            Play.Wait(1.5f);
            Assert.True(Pointer.Click(Play.Find("Accept")));
            Play.Wait(3);

            Assert.Equal("Sen Salavan_Main Street", Play.Scene);
            // Menu slot 1 writes save index 0.
            Assert.True(File.Exists(Play.SaveFile(0)));
            // The same AudioSource object survives the scene load, and the manager's OSTSource,
            // read with Example.Kit.Get, is that same source, so the theme is not restarted on a
            // new source.
            Assert.Same(music, Play.Get<AudioSource>("OST Source"));
            Assert.Same(music, Example.Kit.Get(Play.Get<AudioManager>("Audio Manager"), "OSTSource"));
            Assert.True(music.isPlaying);
            Assert.Equal("MainTheme", music.clip.name);
        }

        [Fact]
        public void ContinueLoadsTheSavedLevelWithThePlayerWhereHeWas()
        {
            // Save index 1 is the menu's "Slot 2", which is why the next step clicks Slot 2.
            MenuWithSave(1, "Sen Salavan_Market", new Vector2(3, 0));

            Play.Do("click Play", "click Slot 2");
            Play.Wait(3);

            Assert.Equal("Sen Salavan_Market", Play.Scene);
            // Compared to 2 decimal places, so small float drift in the restored position still
            // passes.
            Assert.Equal(3, Play.Find("Player").transform.position.x, 2);
        }

        [Fact]
        public void DeleteAsksFirstThenConfirmEmptiesTheSlotAndCancelKeepsIt()
        {
            MenuWithSave(0, "Sen Salavan_Main Street", new Vector2(-5, 0));
            Play.Do("click Play", "click Slot 1 Delete");
            // Alpha 1 means the pop-up is shown; the file is not touched until Confirm.
            Assert.Equal(1, Play.Get<CanvasGroup>("Confirm Pop-Up").alpha);

            Play.Do("click Cancel");
            Assert.True(File.Exists(Play.SaveFile(0)));
            Assert.Equal("Sen Salavan", Play.Text("Slot 1 Name"));

            Play.Do("click Slot 1 Delete", "click Confirm");
            Assert.False(File.Exists(Play.SaveFile(0)));
            Assert.Equal("New Game", Play.Text("Slot 1 Name"));
            Assert.False(Play.Find("Slot 1 Delete").activeSelf);

            // A delete button hidden and shown again still opens the pop-up.
            Play.Find("Slot 1 Delete").SetActive(true);
            Play.Do("click Slot 1 Delete");
            Assert.Equal(1, Play.Get<CanvasGroup>("Confirm Pop-Up").alpha);
        }

        [Fact]
        public void ExitQuitsTheProgram()
        {
            Play.Fresh("Main Menu");
            Play.Do("click Exit");
            Assert.True(Application.isQuitting);
        }
    }
}
