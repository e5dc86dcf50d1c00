/*
 * Switches Unity scenes by name behind a fade animation. LoadScene ignores a call while a load is
 * running or when the target is already the active scene; otherwise it starts a coroutine that
 * loads the scene asynchronously from a path under Assets/Scenes. The coroutine holds activation
 * until loading is nearly done, triggers the fade-out, waits 1.5 seconds and then lets the scene
 * activate. Region names are the part of a level name before its first underscore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Systems
{
    public class LevelManager:MonoBehaviour
    {
        const string menuLevelName = "Main Menu";
        const string startLevelName = "Sen Salavan_Main Street";
        public static string spaceLevelName = "Space";
        [SerializeField]private Animator fadeOutAnimator;
        bool loading = false;

        private void Start()
        {
            fadeOutAnimator.SetTrigger("Enter");
        }

        public void LoadScene(string targetName)
        {
            // This class sets loading when a load starts and never clears it, so any later call on
            // the same instance returns here.
            if (loading) return;
            if (targetName != GetCurrentLevelName())
            {
                loading = true;
                StopAllCoroutines();
                StartCoroutine(LoadAsyncScene(NameToPath(targetName)));
            }

            else Debug.LogWarning("Attempt to transition to current Scene");
        }
        IEnumerator LoadAsyncScene(string _levelPath)
        {
            var async = SceneManager.LoadSceneAsync(_levelPath);
            if (async != null)
            {
                // While activation is held, Unity stops reporting progress at 0.9 and isDone stays
                // false, which is why the loop tests for 0.9 instead of isDone.
                async.allowSceneActivation = false;

                while (!async.isDone)
                {
                    // At 0.9 the Exit fade is triggered and the 1.5 second wait gives it time to
                    // play before activation is allowed. The loop then yields each frame until
                    // isDone turns true.
                    if (async.progress >= 0.9f)
                    {
                        fadeOutAnimator.SetTrigger("Exit");
                        yield return new WaitForSeconds(1.5f);
                        async.allowSceneActivation = true;
                    }

                    yield return null;
                }
            }
        }

        /// <summary>
        /// For example, "A_B" gives "A", and a name with no underscore is returned whole.
        /// </summary>
        public static string GetRegionName(string _levelName) => _levelName.Split('_')[0];

        public void LoadMenu() => LoadScene(menuLevelName);

        public void LoadStart() => LoadScene(startLevelName);

        public string GetCurrentLevelName() => SceneManager.GetActiveScene().name;

        public string GetCurrentRegionName() => GetRegionName(SceneManager.GetActiveScene().name);

        /// <summary>
        /// SceneManager.sceneCount counts only the scenes that are currently loaded, so this
        /// returns those scenes and not every scene in the build.
        /// </summary>
        public List<string> GetLevelNames()
        {
            var levelNames = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                levelNames.Add(SceneManager.GetSceneAt(i).name);
            }
            return levelNames;
        }

        /// <summary>
        /// For example, "Space" becomes "Assets/Scenes/Space.unity".
        /// </summary>
        private string NameToPath(string _name)=> "Assets/Scenes/" + _name + ".unity";
    }
}
