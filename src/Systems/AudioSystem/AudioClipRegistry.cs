/*
 * Asset holding the clip list. Each entry has a string ID parsed to AudioID, a channel type and a
 * clip, and lookup scans entries in order for the first matching ID.
 */
using UnityEngine;

namespace Systems.AudioSystem
{
    [CreateAssetMenu(fileName = "NewAudioClipRegistry", menuName = "AudioClipRegistry", order = 0)]
    public class AudioClipRegistry : ScriptableObject
    {
        public AudioData[] audioData;

        public AudioData GetAudioData(AudioID id)
        {
            foreach (AudioData data in audioData) if (data.GetID() == id) return data;
            
            Debug.LogWarning("Audio ID:" + id + " Not Found");
            
            // An unknown ID logs a warning and falls back to the entry registered under
            // AudioID.NULL.
            return GetAudioData(AudioID.NULL);
        }
    }

    [System.Serializable]
    public class AudioData
    {
        /// <summary>
        /// Stored as text and parsed on every GetID call. Enum.Parse throws if the text matches no
        /// AudioID member name.
        /// </summary>
        [SerializeField] private string id;
        [SerializeField] private AudioType type;
        [SerializeField] private AudioClip clip;

        // Getters
        public AudioID GetID() { return System.Enum.Parse<AudioID>(id); }
        public AudioType GetAudioType() { return type; }
        public AudioClip GetClip() { return clip; }
    }

}
