/*
 * Checks the save data types on their own, built with constructors or from JSON rather than
 * through a SaveManager, so each rule can be seen in isolation. Private fields are read through
 * Example.Kit where no getter exposes them, and the item bank test seeds Unity's Random so its
 * draw order repeats on every run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Systems;
using Systems.ItemSystem;
using Systems.SaveSystem.DataTypes;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace Game.Tests
{
    public class SaveRulesTests
    {
        [Fact]
        public void MetaDataWritesTheActiveSlotAndRemovesOneInPlace()
        {
            Play.Fresh();
            var meta = new MetaData("0.1.0");
            // A save built from null still has the starting inventory, which is why its summary
            // below reports 100 money.
            var save = new SaveData(null);
            save.SetLevelName("Space");
            // 3725.4 seconds is about 62 minutes, shown as 1 H 2 M.
            save.AddTime(3725.4f);
            meta.SetSaveIndex(2);
            // Only the slot at the active index, 2, takes the summary; slot 1 keeps a null level
            // name.
            meta.UpdateActiveSlotData(save);

            var slots = meta.GetSaveSlotData();
            Assert.Equal(4, slots.Count);
            Assert.Equal(100, slots[2].GetMoney());
            Assert.Equal("Space", slots[2].GetLevelName());
            Assert.Equal("1 H 2 M", slots[2].GetPlayTime().ToString());
            Assert.Null(slots[1].GetLevelName());

            Directory.CreateDirectory(Path.GetDirectoryName(Play.SaveFile(2)));
            File.WriteAllText(Play.SaveFile(2), "{}");
            meta.RemoveSaveSlotData(2);
            // Removal keeps the list at four entries: slot 2 loses its level name yet is not
            // reported empty, while untouched slot 3 still is.
            Assert.Equal(4, slots.Count);
            Assert.Null(slots[2].GetLevelName());
            Assert.False(slots[2].IsEmpty());
            Assert.True(slots[3].IsEmpty());
        }

        [Fact]
        public void SaveDataKeepsStatesAndSpokenDialogue()
        {
            var save = new SaveData(null);
            save.SetLevelName("Sen Salavan_Market");
            // A level with no stored position reports Vector2.zero.
            Assert.Equal(Vector2.zero, save.GetPosition());

            Assert.False(save.GetState("HAS_CRASHED_DOWN"));
            save.SetState("HAS_CRASHED_DOWN");
            Assert.True(save.GetState("HAS_CRASHED_DOWN"));
            // SetState takes an optional value, so the same call with false clears a flag.
            save.SetState("HAS_CRASHED_DOWN", false);
            Assert.False(save.GetState("HAS_CRASHED_DOWN"));

            save.SetSpokenDialogue("ON_MEET_BANNEKER");
            save.SetSpokenDialogue("ON_MEET_BANNEKER");
            Assert.True(save.HasSpokenDialogue("ON_MEET_BANNEKER"));
            Assert.False(save.HasSpokenDialogue("BANNEKER_MISSION_BRIEF"));
            // The private list is read through Kit to prove the second call for the same line
            // added nothing.
            Assert.Single((List<string>)Example.Kit.Get(save, "spokenDialogue"));
        }

        /// <summary>
        /// Under a minute, seconds are rounded (45.4 to 45 S), but 59.6 rounds to 60 and so shows
        /// as 1 M; from an hour on, hours lead and minutes always follow, so 7230 seconds is 2 H 0
        /// M.
        /// </summary>
        [Theory]
        [InlineData(0f, "0 M")]
        [InlineData(45.4f, "45 S")]
        [InlineData(59.6f, "1 M")]
        [InlineData(7230f, "2 H 0 M")]
        public void TimeStampShowsSecondsUnderAMinuteElseHoursAndMinutes(float time, string text)
        {
            Assert.Equal(text, new TimeStamp(time).ToString());
        }

        /// <summary>
        /// A level name with no underscore is its own region.
        /// </summary>
        [Theory]
        [InlineData("Sen Salavan_Main Street", "Sen Salavan")]
        [InlineData("Space", "Space")]
        public void RegionIsTheLevelNameBeforeTheUnderscore(string level, string region)
        {
            Assert.Equal(region, LevelManager.GetRegionName(level));
        }

        [Fact]
        public void InventoryCountsMergeAndReportTheOldCount()
        {
            var inventory = new PlayerInventory();
            Assert.Equal(0, inventory.GetItemCount(ItemType.ICE));

            var reported = new List<(ItemType, int, int)>();
            // The handler gets the type, the count before the addition and the amount added, so
            // the second call reports an old count of 2.
            inventory.OnAddStockItem += (type, old, increase) => reported.Add((type, old, increase));
            inventory.AddStockItem(ItemType.ICE, 2);
            inventory.AddStockItem(ItemType.ICE, 5);
            Assert.Equal(new[] { (ItemType.ICE, 0, 2), (ItemType.ICE, 2, 5) }, reported);

            // AddStock merges into the existing counts and a negative amount subtracts: ICE goes
            // from 7 by -3 to 4, and METALS starts from nothing at 4.
            var stock = new SerializedDictionary<ItemType, int> { { ItemType.ICE, -3 }, { ItemType.METALS, 4 } };
            inventory.AddStock(stock);
            Assert.Equal(4, inventory.GetItemCount(ItemType.ICE));
            Assert.Equal(4, inventory.GetItemCount(ItemType.METALS));
        }

        [Fact]
        public void ItemBankDrawsEveryItemOnceBeforeAnyRepeats()
        {
            // Seeding makes the shuffle repeat between runs; sorting each round's three draws
            // shows every item came out once before the bank refilled for the second round.
            Random.InitState(7);
            var bank = JsonUtility.FromJson<Tools.ItemBank<string>>("{\"unusedItems\":[\"a\",\"b\",\"c\"],\"usedItems\":[]}");
            for (int round = 0; round < 2; round++)
            {
                var drawn = Enumerable.Range(0, 3).Select(_ => bank.GetRandomItem()).OrderBy(item => item);
                Assert.Equal(new[] { "a", "b", "c" }, drawn);
            }

            var empty = JsonUtility.FromJson<Tools.ItemBank<string>>("{\"unusedItems\":[],\"usedItems\":[]}");
            // A bank with no items returns null rather than throwing.
            Assert.Null(empty.GetRandomItem());
        }
    }
}
