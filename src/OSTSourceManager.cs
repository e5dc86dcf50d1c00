/*
 * Keeps this AudioSource alive across scene loads once a transition is requested while a resource
 * is assigned, then hands it to the core audio manager as the soundtrack after each scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Systems.CoreSystem;

public class OSTSourceManager : MonoBehaviour
{
    private AudioSource OSTSource;

    [SerializeField]
    private bool hasTransitioned;

    private void Awake()
    { 
        OSTSource = GetComponent<AudioSource>();
        SceneManager.sceneLoaded += DispatchSceneLoad;
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= DispatchSceneLoad;
    }

    private void DispatchSceneLoad(Scene scene, LoadSceneMode mode)
    {
        // Scene loads before the transition are ignored.
        if(hasTransitioned)
        {
            // Set Up OST Audio
            CoreManager.GetCoreManager().GetAudioManager().SetOSTSource(OSTSource);
        }
    }

    public void TransitionIntoScene()
    {
        // With no resource assigned, the object is not kept and loads are never forwarded.
        if(OSTSource.resource != null)
        {
            hasTransitioned = true;
            DontDestroyOnLoad(gameObject);
        }
    }
}
