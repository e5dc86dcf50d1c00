/*
 * Starts level scenes and checks the effects of the game's own timing: the dialogue save and the
 * auto-save, the game menu and pause freezing time and input, the save icon fading, and which
 * audio source plays each clip. Meta and Save read the JSON files again on every access, so each
 * assertion sees the files as they stand after the last Wait. Both throw if their file does not
 * exist yet.
 */
using System;
using System.IO;
using Systems.AudioSystem;
using Systems.SaveSystem.DataTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        private static MetaData Meta => JsonUtility.FromJson<MetaData>(File.ReadAllText(Path.Combine(Play.Folder, "Meta_Data.json")));

        /// <summary>
        /// Only index 0 is read, the slot that starting a level on a fresh folder writes, as these
        /// tests expect.
        /// </summary>
        private static SaveData Save => JsonUtility.FromJson<SaveData>(File.ReadAllText(Play.SaveFile(0)));

        /// <summary>
        /// A press and a release as two commands make one toggle; a press alone, as with Move
        /// below, stays held.
        /// </summary>
        private static void Press(string action) => Play.Do("press " + action, "release " + action);

        [Fact]
        public void DialogueStartAndAutoSaveWriteTheSlotAndItsSummary()
        {
            Play.Fresh("Sen Salavan_Main Street");
            Play.Wait(2.2f);
            // Move is never released, so the player keeps walking through the next wait until the
            // meeting dialogue starts.
            Play.Do("press Move 1 0");
            Play.Wait(4);

            Assert.True(Save.HasSpokenDialogue("ON_MEET_BANNEKER"));
            // This is the play time stored when the dialogue started, kept to compare against the
            // later auto-save.
            var dialogueSave = Meta.GetSaveSlotData()[0].GetPlayTime().ToString();
            Play.Wait(30);

            var slot = Meta.GetSaveSlotData()[0];
            Assert.NotEqual(dialogueSave, slot.GetPlayTime().ToString());
            // The summary's time matches the save's own play time, so one auto-save wrote both
            // files.
            Assert.Equal(new TimeStamp(Save.GetPlayTime()).ToString(), slot.GetPlayTime().ToString());
            Assert.Equal(100, slot.GetMoney());
            Assert.Equal("Sen Salavan_Main Street", slot.GetLevelName());
        }

        [Fact]
        public void MenuStopsTimeAndPlayerInputUntilPressedAgain()
        {
            Play.Fresh("Sen Salavan_Main Street");
            Play.Wait(2.5f);
            var menu = Play.Get<CanvasGroup>("Game Menu");

            Press("Menu");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(1, menu.alpha);
            // The player's whole action map is off, not just the Move action.
            Assert.False(Play.Action("Move").actionMap.enabled);

            Press("Menu");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(0, menu.alpha);
            Assert.True(Play.Action("Move").actionMap.enabled);
        }

        [Fact]
        public void PauseOnceStartedThenContinueAndSaveAndQuit()
        {
            Play.Fresh("Sen Salavan_Market");
            var pause = Play.Get<CanvasGroup>("Pause");
            // A pause right after the level loads changes nothing, while the one after 2 s does.
            // Pause is therefore ignored for some time under 2 s after start.
            Press("Pause");
            Assert.Equal(1, Time.timeScale);

            Play.Wait(2);
            Press("Pause");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(1, pause.alpha);
            Play.Do("click Resume");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(0, pause.alpha);

            Press("Pause");
            // With the file removed first, its presence afterwards proves that Save & Quit wrote
            // it, and not an earlier auto-save.
            File.Delete(Play.SaveFile(0));
            Play.Do("click Save & Quit");
            Play.Wait(3);
            Assert.Equal("Main Menu", Play.Scene);
            // Quitting from a paused state leaves time running again in the menu.
            Assert.Equal(1, Time.timeScale);
            Assert.True(File.Exists(Play.SaveFile(0)));
        }

        [Fact]
        public void SaveIconFadesInAndOutOnEachSave()
        {
            Play.Fresh("Sen Salavan_Main Street");
            var icon = Play.Get<Image>("Save Icon");
            // Timeline: at 1 s the icon is mid fade-in, at 3 s it is fully shown, and at 7 s it is
            // gone. At 31 s it is visible again for the next save.
            Play.Wait(1);
            Assert.InRange(icon.color.a, 0.1f, 0.9f);
            Play.Wait(2);
            Assert.True(icon.color.a >= 1);
            Play.Wait(4);
            Assert.True(icon.color.a <= 0);

            Play.Wait(24);
            Assert.InRange(icon.color.a, 0.1f, 1);
        }

        [Fact]
        public void ClipsPlayOnTheSourceOfTheirTypeAndMusicCrossFades()
        {
            Play.Fresh("Sen Salavan_Main Street");
            var audio = Play.Get<AudioManager>("Audio Manager");
            var ambience = Play.Get<AudioSource>("ENV Source");
            Assert.Equal("Rain", ambience.clip.name);
            Play.Wait(2);
            Press("Pause");
            // Pausing mutes the ambience and plays the "Pause" clip on the UI source; unpausing
            // unmutes.
            Assert.True(ambience.mute);
            Assert.Equal("Pause", Play.Get<AudioSource>("UI Source").clip.name);
            Press("Pause");
            Assert.False(ambience.mute);

            var music = Play.Get<AudioSource>("OST Source");
            audio.PlayClip(AudioID.OST_MAIN_THEME);
            audio.Transition(AudioID.OST_MARTOS_PELAGOS);
            // At 0.5 s the old theme still plays at partial volume. By 2.5 s the new clip has
            // replaced it at full volume.
            Play.Wait(0.5f);
            Assert.Equal("MainTheme", music.clip.name);
            Assert.InRange(music.volume, 0.1f, 0.9f);
            Play.Wait(2);
            Assert.Equal("MartosPelagos", music.clip.name);
            Assert.Equal(1, music.volume);

            audio.PlayClip(AudioID.SFX_JUMP);
            var sfx = Play.Get<AudioSource>("SFX Source");
            Assert.True(sfx.isPlaying);
            Assert.Equal("Jump", sfx.clip.name);

            // A restart leaves no state on the source; only the stand-in's play line shows it.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            // MartosPelagos is already playing after the transition, so this asks for the clip
            // that is playing now.
            audio.PlayClip(AudioID.OST_MARTOS_PELAGOS);
            // The console is restored before asserting, so a failure and later output go to the
            // real console.
            Console.SetOut(console);
            Assert.DoesNotContain("OST Source plays", output.ToString());
        }
    }
}
