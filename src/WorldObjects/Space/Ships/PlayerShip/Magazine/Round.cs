/*
 * A single round's reload timer. It stores when it last fired and, from Time.time, reports whether
 * it is ready and how far it has reloaded; its reload time can be changed while it is reloading.
 */
using UnityEngine;

namespace WorldObjects.Space.Ships.PlayerShip.Magazine
{
    [System.Serializable]
    public class Round
    {
        float fireTime;
        float reloadTime = 1;
        float timeSinceFire {get{return Time.time - fireTime;}}
        
        public Round(float reloadTime)
        {
            // A new round counts as fired one reload time ago, so it starts fully loaded.
            this.reloadTime = reloadTime;
            this.fireTime = Time.time - this.reloadTime;
        }

        public bool Fire()
        {
            // Readiness needs strictly more time than reloadTime to have passed. For example, with
            // 0.25 and a shot at t=10, the round is ready only after t=10.25.
            var ready = timeSinceFire > reloadTime;
            if (ready)
            {
                fireTime = Time.time;
            }

            return ready;
        }

        public float ReloadPercent()
        {
            // For example, 0.1 seconds after firing with a reload time of 0.25 gives 0.4. Values
            // are clamped to 1 once reloaded.
            return Mathf.Clamp(timeSinceFire / reloadTime, 0f, 1f);
        }

        public void SetReloadTime(float _time)
        {
            reloadTime = _time;
        }
    }
}
