// Stand-in for Unity's API (audio): only the members the game's scripts call; not Unity's code.
using System;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioResource : Object
    {
    }
}

namespace UnityEngine
{
    public class AudioClip : AudioResource
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioResource m_Resource;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Mute;
        private bool playing;

        public AudioResource resource
        {
            get { return m_Resource; }
        }

        public AudioClip clip
        {
            get { return m_Resource as AudioClip; }
            set { m_Resource = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        // Clips have no length here: a source plays until stopped, disabled or deactivated.
        public bool isPlaying
        {
            get { return playing && isActiveAndEnabled; }
        }

        // Prints "[Audio] <object name> plays <clip name>".
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Resource == null)
            {
                return;
            }
            playing = true;
            Console.WriteLine("[Audio] " + gameObject.name + " plays " + m_Resource.name);
        }
    }
}
