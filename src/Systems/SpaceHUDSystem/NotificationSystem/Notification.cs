/*
 * Plain data for a HUD notice: two text lines, a priority that ShipNotificationDisplay compares,
 * and how many seconds it stays on screen.
 */
namespace Systems.SpaceHUDSystem.NotificationSystem 
{
    public class Notification
    {
        public int priority;
        public float duration;
        public string primaryText;
        public string secondaryText;

        public Notification(string primaryText = "Alert:", string secondaryText = "Notification", int priority = 0, float duration = 1f)
        {
            this.priority = priority;
            this.primaryText = primaryText;
            this.secondaryText = secondaryText;
            this.duration = duration;
        }

        /// <summary>
        /// Compares the two text fields only, so notices that differ just in priority or duration
        /// count as identical.
        /// </summary>
        public bool IsIdentical(Notification notification) { return (primaryText == notification.primaryText && secondaryText == notification.secondaryText); }
    }
}
