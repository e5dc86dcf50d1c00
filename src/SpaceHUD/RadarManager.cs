/*
 * Holds an empty RadarManager class and a serializable Hit struct, which records one radar contact
 * as its distance, angle, tag signature and a size class. The size class is derived from the
 * detectable's size in the constructor, and callers then read the values through getters.
 */
using UnityEngine;

namespace SpaceHUD
{
    public class RadarManager
    {
        
    }
}

namespace SpaceHUD.RadarSystem
{
    [System.Serializable]
    public struct Hit
    {
        public enum SizeClass {SMALL, MEDIUM, LARGE}

        public const string TellerString = "Teller";
        public const string NobelString = "Nobel";
        public const string EnemyString = "Enemy";

        [SerializeField] private float distance;
        [SerializeField] private float angle;
        [SerializeField] private string signature;
        [SerializeField] private SizeClass sizeClass;

        public Hit(float _distance, float _angle, WorldObjects.Interfaces.IDetectable _detection)
        {
            var size = _detection.GetSize();
            signature = _detection.GetTag();
            distance = _distance;
            angle = _angle;
            // Size class thresholds work like this: a size below 100 gives SMALL, 100 up to below
            // 1000 gives MEDIUM, and 1000 or more gives LARGE. For example, a size of 250 gives
            // MEDIUM and a size of 1000 gives LARGE.
            sizeClass = SizeClass.SMALL;
            if (size >= 100)
            {
                sizeClass = SizeClass.MEDIUM;
                if(size >= 1000)
                {
                    sizeClass = SizeClass.LARGE;
                }
            }
        }

        public float GetDistance()
        {
            return distance;
        }

        public float GetAngle()
        {
            return angle;
        }

        public string GetSignature()
        {
            return signature;
        }

        public SizeClass GetSizeClass()
        {
            return sizeClass;
        }
    }
}
