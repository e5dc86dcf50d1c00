/*
 * Shows a landing-progress slider that stays visible only in frames where DisplayLandPercent was
 * called. Each call also raises OnApproach with an approaching or departing notification.
 * LateUpdate copies the per-frame flag into active and clears it, so callers must call every frame
 * to keep the display shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Systems.SpaceHUDSystem.NotificationSystem;

namespace Systems.SpaceHUDSystem
{
    public class LandingDisplay : MonoBehaviour
    {
        [SerializeField] private Slider slider;
        [SerializeField] private CanvasGroup displayGroup;

        public event ShipNotificationDisplay.NotificationEvent OnApproach;
        private bool active;
        private bool activatedInThisFrame;

        private float pastPercent;
        private float pastTime;
        private void LateUpdate()
        {
            active = activatedInThisFrame;
            activatedInThisFrame = false;
            displayGroup.alpha = (active)? 1 : 0;
        }
        public void DisplayLandPercent(float _percent, string _location)
        {
            active = true;
            activatedInThisFrame = true;
            slider.value = _percent;
            // The direction is judged against a percent sampled at most once per second by the
            // block below. For example, a stored 0.4 and a current 0.5 give "Approaching:".
            OnApproach?.Invoke(new Notification((_percent > pastPercent) ? "Approaching:" : "Departing:", _location, 0, 2));
            if (Time.time - pastTime > 1)
            {
                pastPercent = _percent;
                pastTime = Time.time;
            }
        }
    }
}
