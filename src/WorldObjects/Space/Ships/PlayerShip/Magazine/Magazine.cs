/*
 * Tracks a clip of Round reload timers for the player's weapon. Fire uses the first ready round.
 * When an attempt reaches the last round, the magazine switches to slow reload, and later Fire
 * calls raise OnMagazineDisabled and fail. Update waits until every round is fully reloaded, then
 * restores the normal reload time and raises OnMagazineEnabled. SetClipSize builds the rounds and
 * must run before Fire or GetRounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace WorldObjects.Space.Ships.PlayerShip.Magazine
{
    [System.Serializable]
    public class Magazine : MonoBehaviour
    {
        public delegate void MagazineEventHandler();
        
        public event MagazineEventHandler OnMagazineDisabled;
        public event MagazineEventHandler OnMagazineEnabled;

        [SerializeField] private float reloadTime = 0.25f;
        /// <summary>
        /// With the default of 0.25 seconds, slow reload takes 0.75 seconds.
        /// </summary>
        private float slowReloadTime {get {return reloadTime * 3;}}
        bool slowed = false;

        private List<Round> rounds;
        
        public Magazine(int clipSize)
        {
            SetClipSize(clipSize);
        }

        private void Update()
        {
            // The check on slowed comes first, so FullyReloaded does not touch rounds while the
            // magazine is not slowed.
            if (!slowed || !FullyReloaded()) return;
            ToggleReloadTime(false);
            OnMagazineEnabled?.Invoke();
        }

        private void SetRoundReloadTime(float _reloadTime)
        {
            foreach (var round in rounds)
            {
                round.SetReloadTime(_reloadTime);
            }
        }

        private bool FullyReloaded()
        {
            foreach (var round in rounds)
            {
                if (round.ReloadPercent() < 1)
                {
                    return false;
                }
            }
            return true;
        }

        public bool Fire()
        {
            if (slowed)
            {
                OnMagazineDisabled?.Invoke();
                return false;
            }

            foreach (var round in rounds)
            {
                
                // Slowing starts whenever the scan reaches the last round, even if that round then
                // fails to fire. With three rounds, for example, the third shot in quick
                // succession reaches round 2 and slows the magazine, and the fourth shot is
                // refused.
                if (round == rounds[^1]) ToggleReloadTime(true);
                if (round.Fire())
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsSlowed()
        {
            return slowed;
        }

        public List<Round> GetRounds()
        {
            return rounds;
        }

        /// <summary>
        /// Only the field changes here; existing rounds keep their old time until ToggleReloadTime
        /// or SetClipSize applies it.
        /// </summary>
        public void SetReloadTime(float _reloadTime)
        {
            reloadTime = _reloadTime;
        }

        public void SetClipSize(int clipSize)
        {
            // Rebuilding the list replaces every round with a fully loaded one.
            rounds = new List<Round>();
            for (int i = 0; i < clipSize; i++)
            {
                rounds.Add(new Round(reloadTime));
            }
            
            SetRoundReloadTime(reloadTime);
        }

        public void ToggleReloadTime(bool slow = false)
        {
            slowed = slow;
            // Changing the time mid-reload rescales progress. For example, a round 0.25 seconds
            // into its reload is 100 percent at 0.25 but about 33 percent at 0.75.
            SetRoundReloadTime((slow) ? slowReloadTime : reloadTime );
        }
    }
}
