/*
 * Sets up and drives the game for the tests. Fresh resets the engine and the game's static flags,
 * points persistentDataPath at a new temporary folder, and boots a scene if one is named. The
 * other helpers then go through Example.Program: Do runs text commands, Wait advances game time,
 * and Find, Get and Text look up scene objects by name. Every test calls Fresh first, because
 * Folder and the engine state come only from it.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the start does, on a fresh engine and a fresh save folder, and drives it.
    /// </summary>
    public static class Play
    {
        /// <summary>
        /// A new folder on each Fresh call, named from a GUID in "N" format (32 hex digits, no
        /// dashes), so no test sees another's saves; it is null until the first Fresh.
        /// </summary>
        public static string Folder { get; private set; }

        public static void Fresh(string scene = null)
        {
            Engine.Reset();
            // The game's static switches as a new process has them.
            WorldObjects.Interfaces.IInteractable.canInteract = true;
            WorldObjects.Space.MovementController.freeze = false;
            Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // Set before any Boot, so the game starts with this folder and version.
            Application.persistentDataPath = Folder;
            Application.version = "0.1.0";
            // With no scene, nothing runs, which lets a caller write save files first and boot
            // later.
            if (scene != null) Example.Program.Boot(scene, Folder);
        }

        /// <summary>
        /// Time moves only here; between Wait calls the game stays where the last command left it.
        /// </summary>
        public static void Wait(float seconds) => Engine.Run(seconds);

        public static void Do(params string[] commands)
        {
            // Commands run in the given order, each finishing before the next begins.
            foreach (var command in commands) Example.Program.Run(command);
        }

        public static GameObject Find(string name) => Example.Program.Find(name);

        public static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();

        /// <summary>
        /// The named object must carry a TMP_Text component.
        /// </summary>
        public static string Text(string name) => Get<TMP_Text>(name).text;

        public static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// Passing true makes FindAction throw when no action has this name, rather than return
        /// null.
        /// </summary>
        public static InputAction Action(string name) => InputSystem.actions.FindAction(name, true);

        /// <summary>
        /// SaveFile(0) gives &lt;Folder&gt;/Save_Files/Save_Data0.json, the file behind the menu's
        /// "Slot 1".
        /// </summary>
        public static string SaveFile(int slot) => Path.Combine(Folder, "Save_Files", "Save_Data" + slot + ".json");
    }
}
