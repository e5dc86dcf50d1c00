using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: does Unity's part for the game. It loads the data, registers the scenes, loads
    /// the first scene and then takes typed commands as keyboard and mouse.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Environment variable naming the folder that Application.persistentDataPath points at.
        /// </summary>
        public const string SaveFolderSetting = "GAME_SAVE_FOLDER";

        public static int Main(string[] args)
        {
            string folder = Environment.GetEnvironmentVariable(SaveFolderSetting);
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "space-game");
            Boot(args.Length > 0 ? args[0] : "Main Menu", folder);

            string line;
            while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            {
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[Exception] " + e);
                }
            }
            return 0;
        }

        /// <summary>
        /// Sets the application up and loads the named scene. Application.version is the game's own.
        /// </summary>
        public static void Boot(string sceneName, string saveFolder)
        {
            Directory.CreateDirectory(saveFolder);
            Application.persistentDataPath = saveFolder;
            InputSystem.actions = Kit.Asset<InputActionAsset>("InputActions");
            Scenes.Register();
            SceneManager.LoadScene(sceneName);
            // Unity shows a scene after its first frame, in which the Starts run.
            Engine.Frame();
        }

        /// <summary>
        /// One typed command: wait, press, release, click, pick or screen.
        /// </summary>
        public static void Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string rest = string.Join(' ', words.Skip(1));
            switch (words[0])
            {
                case "wait":
                    Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "press":
                    var action = Action(words[1]);
                    if (words.Length >= 4)
                        action.Press(new Vector2(float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture),
                            float.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture)));
                    else action.Press();
                    break;
                case "release":
                    Action(words[1]).Release();
                    break;
                case "click":
                    var target = Find(rest);
                    if (target == null || !Pointer.Click(target)) Console.WriteLine("[Click] nothing to click: " + rest);
                    break;
                case "pick":
                    var index = int.Parse(words[^1]);
                    var name = string.Join(' ', words.Skip(1).Take(words.Length - 2));
                    var dropdown = Find(name);
                    if (dropdown == null || !Pointer.Pick(dropdown, index)) Console.WriteLine("[Pick] nothing to pick: " + name);
                    break;
                case "screen":
                    Console.WriteLine("[Screen] " + SceneManager.GetActiveScene().name);
                    foreach (var text in ScreenListing.Lines()) Console.WriteLine("  " + text);
                    break;
                default:
                    Console.WriteLine("[Command] unknown: " + words[0] + " (wait, press, release, click, pick, screen)");
                    break;
            }
        }

        private static InputAction Action(string name)
        {
            return InputSystem.actions.FindAction(name, true);
        }

        /// <summary>
        /// An object by name, active ones first.
        /// </summary>
        public static GameObject Find(string name)
        {
            var named = Engine.Objects.Where(o => o.name == name).ToList();
            return named.FirstOrDefault(o => o.activeInHierarchy) ?? named.FirstOrDefault();
        }
    }
}
