/*
 * Toggles a launch pad and its 2D light, both found among this object's children, and starts with
 * both hidden. Deactivate also clears the pad's closeness before hiding it, while Activate only
 * shows the two objects again.
 */
using Systems.LevelSystem;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace WorldObjects.Surface
{
    public class LaunchPlatform : MonoBehaviour
    {
        private Light2D padLight;
        private LaunchPad launchPad;

        private void Awake()
        {
            padLight = GetComponentInChildren<Light2D>();
            launchPad = GetComponentInChildren<LaunchPad>();
            
            Deactivate();
        }

        public void Deactivate()
        {
            launchPad.SetClose(false);
            launchPad.gameObject.SetActive(false);
            padLight.gameObject.SetActive(false);
        }

        public void Activate()
        {
            padLight.gameObject.SetActive(true);
            launchPad.gameObject.SetActive(true);
        }
    }
}
