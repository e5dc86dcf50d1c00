/*
 * Plays registry clips on one of four AudioSources, picked by the clip's AudioType, and crossfades
 * music. PlayClip is the single playback path, used by pause and play dispatch, button selection
 * and the fade coroutines. Transition lowers the OST volume by 0.1 every 0.1 real seconds. FadeIn
 * then plays the new clip and raises the volume back to the level captured at the start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Systems.AudioSystem
{
    public class AudioManager : MonoBehaviour, ISelectHandler // plays audio
    {
        [SerializeField] private AudioClipRegistry audioRegistry;
        
        [SerializeField] private AudioSource UISource;
        [SerializeField] private AudioSource SFXSource;
        [SerializeField] private AudioSource OSTSource;
        [SerializeField] private AudioSource ENVSource;


        /// <summary>
        ///  Plays a specific clip given an ID
        /// </summary>
        /// <param name="id"></param>
        public void PlayClip(AudioID id)
        {
            AudioData currAudioData = audioRegistry.GetAudioData(id);
            // A type matching no case plays on the UI source.
            AudioSource currSource = UISource;
            switch (currAudioData.GetAudioType())
            {
                case AudioType.UI:
                    currSource = UISource;
                    break;
                case AudioType.SFX:
                    currSource = SFXSource;
                    break;
                case AudioType.OST:
                    currSource = OSTSource;
                    break;
                case AudioType.ENV:
                    currSource = ENVSource;
                    break;
            }

            AudioClip currClip = currAudioData.GetClip();

            // Only music skips a restart, and only when the same clip is already playing, so
            // repeated requests don't restart the track.
            if (currAudioData.GetAudioType() == AudioType.OST)
            {
                if (currSource.isPlaying && currSource.clip == currClip)
                {
                    return;
                }
            }
            currSource.clip = currAudioData.GetClip();
            currSource.Play();

        }

        public void Transition(AudioID id)
        {
            // The current volume is captured first. With 0.5, five steps fade down over about half
            // a second, then five steps fade up. Realtime waits keep fades running while time is
            // scaled to zero.
            StartCoroutine(FadeOut(id, OSTSource.volume));
        }

        public void OnSelect(BaseEventData eventData)
        {
            Debug.Log(EventSystem.current.currentSelectedGameObject.name);
            if (EventSystem.current.currentSelectedGameObject.GetComponent<Button>() != null) PlayClip(AudioID.UI_BUTTON_SELECT);
        }

        public void DispatchPause()
        {
            PlayClip(AudioID.UI_PAUSE);
            // Only the ambient channel is muted during pause; music and UI keep playing.
            ENVSource.mute = true;
        }

        public void DispatchPlay()
        {
            PlayClip(AudioID.UI_PLAY);
            ENVSource.mute = false;
        }

        public void SetOSTSource(AudioSource audioSource)
        {
            // The old OST source's whole GameObject is destroyed before the new source replaces
            // it.
            Destroy(OSTSource.gameObject);
            OSTSource = audioSource;
        }

        public OSTSourceManager GetOSTSourceManager()
        {
            return OSTSource.gameObject.GetComponent<OSTSourceManager>();
        }

        private IEnumerator FadeOut(AudioID id, float startVolume)
        {
            while (OSTSource.volume > 0)
            {
                OSTSource.volume -= 0.1f;
                yield return new WaitForSecondsRealtime(0.1f);
            }
            StartCoroutine(FadeIn(id, startVolume));
        }

        private IEnumerator FadeIn(AudioID id, float startVolume)
        {
            PlayClip(id);

            while (OSTSource.volume < startVolume)
            {
                OSTSource.volume += 0.1f;
                yield return new WaitForSecondsRealtime(0.1f);
            }

        }

    }
    
}
