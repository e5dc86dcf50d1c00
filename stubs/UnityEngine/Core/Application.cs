// Stand-in for Unity's API (application): only the members the game's scripts call; not Unity's code.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        private static string versionValue;

        // Unless set, the version of the game's assembly ("Game"), e.g. 0.1.0.
        public static string version
        {
            get
            {
                if (versionValue == null)
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        AssemblyName assemblyName = assembly.GetName();
                        if (assemblyName.Name == "Game" && assemblyName.Version != null)
                        {
                            return assemblyName.Version.ToString(3);
                        }
                    }
                    return "0.0.0";
                }
                return versionValue;
            }
            set { versionValue = value; }
        }

        // The start sets this (see README); the default is a folder under the temporary folder.
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "GameData");

        // Set by Quit; the start program ends when it sees it.
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }
}
