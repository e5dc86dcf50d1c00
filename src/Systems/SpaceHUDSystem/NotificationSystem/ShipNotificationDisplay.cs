/*
 * Shows one notification at a time in two text fields and clears them after the notice's duration.
 * Notify decides whether a new notice may replace the active one and reports this, so callers such
 * as the radar can retry later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Systems.ItemSystem;

namespace Systems.SpaceHUDSystem.NotificationSystem
{
    public class ShipNotificationDisplay : MonoBehaviour
    {
        public delegate bool NotificationEvent(Notification notification);
        [SerializeField] private TMP_Text primary;
        [SerializeField] private TMP_Text secondary;

        private float notificationTime;
        private Notification activeNotification;
        private float waitTime { get { return 0.5f; } } //Allows low priority notifications to play again after 0.5 seconds
        private float timeSinceNotification {  get { return Time.time - notificationTime; } }

        public bool Notify(Notification notification)
        {
            if (activeNotification != null)
            {
                // A different notice is refused while the current one is under 0.5 s old, or while
                // the current priority is at most the new one. It replaces the current one only
                // after 0.5 s and when the current notice's priority is strictly higher. A notice
                // identical to the active one is always accepted and restarts it.
                if ((timeSinceNotification <= waitTime) || (activeNotification.priority <= notification.priority))
                {
                    if (!notification.IsIdentical(activeNotification))
                        return false;
                }
            }
            // Timing restarts with every notice shown, the first one included.
            notificationTime = Time.time;

            // Stopping the running coroutine keeps an earlier notice's timer from clearing the
            // text of the new one.
            StopAllCoroutines();
            StartCoroutine(DisplayNotification(notification));
            return true;
        }

        private IEnumerator DisplayNotification(Notification notification)
        {
            activeNotification = notification;
            
            primary.text = notification.primaryText;
            secondary.text = notification.secondaryText;

            yield return new WaitForSeconds(notification.duration);

            // Clearing the active notice lets the next Notify through without any timing check.
            activeNotification = null;
            primary.text = "";
            secondary.text = "";
        }
    }
}
