// Stand-in for Unity's API (scenes): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Registered build functions are looked up by scene name (a ".unity" path is cut to its file
    /// name), and Engine does the loading; each sceneLoaded handler is called separately, so one
    /// that throws is logged without stopping the others.
    /// </summary>
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single is defined here; Unity's enum also has Additive.
        /// </summary>
        Single = 0
    }

    public struct Scene
    {
        internal Engine.SceneData data;

        internal Scene(Engine.SceneData data)
        {
            this.data = data;
        }

        public string name => data != null ? data.name : null;
    }

    // Scenes are not files: the start registers a function that builds each scene by name.
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        // Loads at once: the old scene's objects are destroyed (except DontDestroyOnLoad ones),
        // then the new scene is built, woken and announced; its Starts run at the next frame.
        public static void LoadScene(string nameOrPath)
        {
            string name = SceneName(nameOrPath);
            if (!builders.TryGetValue(name, out Action build))
            {
                NotFound(nameOrPath);
                return;
            }
            Engine.LoadScene(name, build);
        }

        // "Assets/Scenes/<name>.unity" (or the bare name).
        public static AsyncOperation LoadSceneAsync(string sceneNameOrPath)
        {
            string name = SceneName(sceneNameOrPath);
            if (!builders.ContainsKey(name))
            {
                NotFound(sceneNameOrPath);
                return null;
            }
            return Engine.StartAsyncLoad(name);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        /// <summary>
        /// Fixed at 1 in this stub; Unity counts the scenes currently loaded.
        /// </summary>
        public static int sceneCount => 1;

        public static Scene GetSceneAt(int index)
        {
            if (index != 0)
            {
                throw new ArgumentException("Invalid scene index " + index);
            }
            return GetActiveScene();
        }

        internal static Action Builder(string name)
        {
            return builders[name];
        }

        internal static void RaiseSceneLoaded(Engine.SceneData scene)
        {
            Action<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(new Scene(scene), LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearSceneLoaded()
        {
            sceneLoaded = null;
        }

        private static string SceneName(string nameOrPath)
        {
            if (nameOrPath.EndsWith(".unity"))
            {
                return Path.GetFileNameWithoutExtension(nameOrPath);
            }
            return nameOrPath;
        }

        private static void NotFound(string nameOrPath)
        {
            Debug.LogError("Scene '" + nameOrPath + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }
    }
}
