// Stand-in for Unity's API (UnityEngine.Playables): only the members the game's scripts call; not Unity's code.
using System;

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
    }

    // Play raises played; once duration seconds of scaled time have passed it stops and raises stopped.
    // Disabling a playing director stops it early (stopped is raised then too).
    public class PlayableDirector : MonoBehaviour
    {
        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private double m_Duration;
        private bool playing;
        private double elapsed;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset
        {
            get { return m_PlayableAsset; }
            set { m_PlayableAsset = value; }
        }

        public double duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        public void Play()
        {
            playing = true;
            elapsed = 0;
            played?.Invoke(this);
        }

        public void Stop()
        {
            if (!playing)
            {
                return;
            }
            playing = false;
            elapsed = 0;
            stopped?.Invoke(this);
        }

        private void Update()
        {
            if (!playing)
            {
                return;
            }
            elapsed += Time.deltaTime;
            // A small allowance, as 0.02 s frames summed in floats fall just short of whole durations.
            if (elapsed >= m_Duration - 1e-5)
            {
                Stop();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
