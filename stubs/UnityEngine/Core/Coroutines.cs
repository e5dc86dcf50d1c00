// Stand-in for Unity's API (coroutines): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections;

namespace UnityEngine
{
    // Returned by StartCoroutine; run by Engine after Update each frame.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingOn;       // what the routine last yielded
        internal double resumeAt;        // scaled time, for WaitForSeconds
        internal int lastFrame;          // frame of the last step: a routine steps at most once a frame
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    // Scaled time: never ends while timeScale is 0.
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Asked each frame whether to keep waiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    // Unscaled time, counted from when it is made.
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.unscaledValue + time;
        }

        public override bool keepWaiting => Time.unscaledValue < until - 1e-6;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    // A scene load started by SceneManager.LoadSceneAsync.
    public class AsyncOperation
    {
        internal string sceneName;
        internal int activationFrame;   // frame in which allowSceneActivation turned true
        private bool allow = true;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
            activationFrame = Time.frameCount;
        }

        // 0.9 while loaded and waiting for activation, 1 once the scene is swapped in.
        public float progress { get; internal set; } = 0.9f;

        public bool isDone { get; internal set; }

        // The scene is swapped in at the end of the frame after this turns true.
        public bool allowSceneActivation
        {
            get { return allow; }
            set
            {
                if (value && !allow)
                {
                    activationFrame = Time.frameCount;
                }
                allow = value;
            }
        }
    }
}
