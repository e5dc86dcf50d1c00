/*
 * Checks the save system end to end through SaveManager components that read and write real files
 * in the folder Play prepares. Each test starts from Play.Fresh and then builds separate managers,
 * so a later manager sees only what earlier ones left on disk; this is how persistence across
 * sessions is proven. The meta file holds a version and four slot summaries, while each slot's
 * full save sits in its own file at Play.SaveFile. The tests cover first-run creation, recovery
 * from empty files, round-tripping a save with its summary, wiping on a version change, and
 * deleting a slot.
 */
using System.Collections.Generic;
using System.IO;
using Systems.ItemSystem;
using Systems.MissionSystem.Missions;
using Systems.SaveSystem;
using Systems.SaveSystem.DataTypes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveManagerTests
    {
        /// <summary>
        /// Each call stands for a new session: a fresh component with nothing in memory, so
        /// anything it reports must have come from disk or from its own defaults.
        /// </summary>
        private static SaveManager NewSaveManager() => new GameObject("Save Manager").AddComponent<SaveManager>();

        /// <summary>
        /// The meta file sits directly in Play.Folder, but slot files may sit in a subfolder, which
        /// is why later steps create that directory before writing one.
        /// </summary>
        private static string MetaFile => Path.Combine(Play.Folder, "Meta_Data.json");

        [Fact]
        public void FirstAwakeWritesMetaDataWithFourEmptySlots()
        {
            Play.Fresh();
            var meta = NewSaveManager().GetMetaData();

            Assert.True(File.Exists(MetaFile));
            // The file is parsed back from disk instead of trusting the returned object, so the
            // test checks what was actually written: version 0.1.0 and four slots.
            var written = JsonUtility.FromJson<MetaData>(File.ReadAllText(MetaFile));
            Assert.Equal("0.1.0", written.GetVersion());
            Assert.Equal(4, written.GetSaveSlotData().Count);
            Assert.All(meta.GetSaveSlotData(), slot => Assert.True(slot.IsEmpty()));

            // An empty meta file, as an interrupted first write leaves it, is written afresh.
            File.WriteAllText(MetaFile, "");
            // Checked both in the new manager and in the file, so the rewrite must reach disk and
            // not stay in memory.
            Assert.Equal(4, NewSaveManager().GetMetaData().GetSaveSlotData().Count);
            Assert.Contains("0.1.0", File.ReadAllText(MetaFile));
            // So is an empty save file.
            Directory.CreateDirectory(Path.GetDirectoryName(Play.SaveFile(0)));
            File.WriteAllText(Play.SaveFile(0), "");
            // Slot 0 is active by default, so loading reads the empty file, falls back to new save
            // data and writes it; the levelName key in the JSON shows the file was rewritten.
            var saveManager = NewSaveManager();
            saveManager.LoadActiveSaveData();
            Assert.NotNull(saveManager.GetActiveSaveData());
            Assert.Contains("levelName", File.ReadAllText(Play.SaveFile(0)));
        }

        [Fact]
        public void SavedDataLoadsBackWithItsSlotSummary()
        {
            Play.Fresh();
            // The index must persist through the meta file, because a second, separate manager is
            // the one that loads slot 2.
            NewSaveManager().SetActiveIndex(2);
            var saveManager = NewSaveManager();
            saveManager.LoadActiveSaveData();
            var save = saveManager.GetActiveSaveData();
            // Each call touches a different part of the save, so one round trip covers inventory,
            // states, dialogue, level, position, play time and comment banks.
            save.GetPlayerInventory().AddStockItem(ItemType.IYRA, 25);
            save.SetState("HAS_BEEN_TO_SURFACE");
            save.SetSpokenDialogue("ON_MEET_BANNEKER");
            save.SetLevelName("Sen Salavan_Market");
            save.SetPosition("Sen Salavan_Market", new Vector2(4, 1));
            save.AddTime(125);
            // The bank is deserialized with a single unused line, so the later GetRandomItem on
            // the reloaded save has only one possible answer.
            var bank = JsonUtility.FromJson<Tools.ItemBank<string>>("{\"unusedItems\":[\"Quiet out here.\"],\"usedItems\":[]}");
            save.SetCommentBanks(new List<Tools.ItemBank<string>> { bank });
            // Saving writes slot 2's file and refreshes slot 2's summary in the meta data; the
            // fresh manager below reads both back.
            saveManager.SaveActiveSaveData();

            var loaded = NewSaveManager();
            loaded.LoadActiveSaveData();
            var back = loaded.GetActiveSaveData();

            // A new save already holds 100 IYRA (the summary test in SaveRulesTests shows this),
            // so adding 25 gives 125, and the slot summary reports the same figure as money.
            Assert.Equal(125, back.GetPlayerInventory().GetItemCount(ItemType.IYRA));
            Assert.True(back.GetState("HAS_BEEN_TO_SURFACE"));
            Assert.True(back.HasSpokenDialogue("ON_MEET_BANNEKER"));
            Assert.Equal(new Vector2(4, 1), back.GetPosition());
            Assert.Equal("Quiet out here.", back.GetCommentBanks()[0].GetRandomItem());
            // The save holds exactly one mission, a DefendSalavanMission, even though the test
            // never added one.
            Assert.IsType<DefendSalavanMission>(Assert.Single(back.GetMissions()));
            var slot = loaded.GetMetaData().GetSaveSlotData()[2];
            Assert.False(slot.IsEmpty());
            Assert.Equal(125, slot.GetMoney());
            Assert.Equal("Sen Salavan_Market", slot.GetLevelName());
            // 125 seconds is past a minute, so the summary shows whole minutes: 2 M.
            Assert.Equal("2 M", slot.GetPlayTime().ToString());

            // Picking another slot saves to that slot's file, beside its summary.
            loaded.SetActiveIndex(3);
            // Slot 3 had no file before; saving after the index change creates it and fills slot
            // 3's summary with the same money.
            loaded.SaveActiveSaveData();
            Assert.True(File.Exists(Play.SaveFile(3)));
            Assert.Equal(125, loaded.GetMetaData().GetSaveSlotData()[3].GetMoney());
        }

        [Fact]
        public void MetaDataOfAnotherMinorVersionIsWiped()
        {
            Play.Fresh();
            // The stored version 0.0.9 differs from 0.1.0 in its minor part, and the index points
            // at slot 1, whose file exists along with slot 3's.
            var old = new MetaData("0.0.9");
            old.SetSaveIndex(1);
            File.WriteAllText(MetaFile, JsonUtility.ToJson(old));
            Directory.CreateDirectory(Path.GetDirectoryName(Play.SaveFile(1)));
            File.WriteAllText(Play.SaveFile(1), "{}");
            File.WriteAllText(Play.SaveFile(3), "{}");

            var saveManager = NewSaveManager();
            var meta = saveManager.GetMetaData();

            // Reading the old version deletes every slot file found, resets the index to 0 and
            // writes a 0.1.0 meta file in its place.
            Assert.False(File.Exists(Play.SaveFile(1)));
            Assert.False(File.Exists(Play.SaveFile(3)));
            Assert.Equal("0.1.0", meta.GetVersion());
            Assert.Equal(0, meta.GetSaveIndex());
            Assert.Contains("0.1.0", File.ReadAllText(MetaFile));
            saveManager.LoadActiveSaveData();
            // Because the index was reset, loading creates slot 0's file and slot 1 stays deleted.
            Assert.True(File.Exists(Play.SaveFile(0)) && !File.Exists(Play.SaveFile(1)));

            // Without a save folder there is no slot file to delete, and the meta data is still wiped.
            Play.Fresh();
            File.WriteAllText(MetaFile, JsonUtility.ToJson(old));
            Assert.Equal("0.1.0", NewSaveManager().GetMetaData().GetVersion());
            Assert.Contains("0.1.0", File.ReadAllText(MetaFile));
        }

        [Fact]
        public void DeleteRemovesTheSlotFileAndMissingFilesOnlyWarn()
        {
            Play.Fresh();
            // The index is stored by one manager and loaded by a second, so slot 1's file exists
            // only once the second manager loads it.
            NewSaveManager().SetActiveIndex(1);
            var saveManager = NewSaveManager();
            saveManager.LoadActiveSaveData();
            Assert.True(File.Exists(Play.SaveFile(1)));

            saveManager.DeleteFromIndex(1);
            // Slot 3 was never saved, so there is no file to remove; the call must finish without
            // throwing.
            saveManager.DeleteFromIndex(3);

            Assert.False(File.Exists(Play.SaveFile(1)));
            // Through the manager, deletion leaves the slot reported empty with a null level name,
            // which differs from calling MetaData.RemoveSaveSlotData directly.
            Assert.True(saveManager.GetMetaData().GetSaveSlotData()[1].IsEmpty());
            Assert.Null(saveManager.GetMetaData().GetSaveSlotData()[1].GetLevelName());
        }
    }
}
