/*
 * Converts a playtime in seconds into a short label: seconds alone under a minute, otherwise hours
 * and minutes.
 */
using UnityEngine;

namespace Systems.SaveSystem.DataTypes
{
    [System.Serializable]
    public class TimeStamp
    {
        [SerializeField] private int seconds;
        [SerializeField] private int minutes;
        [SerializeField] private int hours;

        public TimeStamp(float time)
        {
            int totalSeconds = Mathf.RoundToInt(time);
            seconds = 0;
            minutes = 0;
            hours = 0;

            // Past a minute, seconds are dropped. For example, 3725.4 rounds to 3725, giving hours
            // 1, minutes 2 and seconds 0.
            if (totalSeconds < 60)
            {
                seconds = totalSeconds;
                return;
            }

            hours = totalSeconds / 3600;
            totalSeconds -= hours * 3600;

            minutes = totalSeconds / 60;
        }
        
        public override string ToString()
        {
            string time;
            // seconds is nonzero only for times under a minute, so 59 gives "59 S" and 3725 gives
            // "1 H 2 M".
            if (seconds != 0)
            {
                time = seconds + " S";
            }
            else
            {
                time = hours > 0 ? hours + " H " : "";
                time += minutes + " M";
            }

            return time;
        }
    }
}
