/*
 * Turns a door into a launch pad. Entering plays a timeline, and once launchDuration seconds have
 * passed the game moves to the space level. LoadScene records the start time and sets entered, and
 * Update polls the elapsed time.
 */
using Systems.CoreSystem.GameManagers;
using UnityEngine;
using UnityEngine.Playables;
using WorldObjects.Surface;

namespace Systems.LevelSystem
{
    public class LaunchPad : Door
    {
        [SerializeField] private PlayableDirector launchSequence;
        [SerializeField] private float launchDuration;
        
        private float launchTime;

        private void Awake()
        {
            levelName = LevelManager.spaceLevelName;
        }

        protected override void LoadScene()
        {
            Debug.Log("Lift Off..!");
            launchTime = Time.time;
            launchSequence.Play();
            entered = true;
        }

        public override string GetInteractText()
        {
            return "Take Off";
        }

        protected override void Update()
        {
            base.Update();
            // Both checks are needed. entered stays false until LoadScene runs, and clearing it
            // below stops the transition from firing again on every later frame.
            if (Time.time - launchTime >= launchDuration && entered)
            {
                GameManager.GetGameManager().Transition2Scene(levelName);
                entered = false;
            }
        }
    }
}
