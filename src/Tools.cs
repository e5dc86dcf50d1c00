/*
 * Static helpers: a no-repeat random item bank, conversions between up-based degrees and direction
 * vectors, rounding, linear range mapping and enum counting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Tools
{
    /// <summary>
    /// Draws random items without repeats until every item has been drawn, then starts a new cycle.
    /// </summary>
    [Serializable]
    public class ItemBank<T>
    {
        [SerializeField] private List<T> unusedItems;
        [SerializeField] private List<T> usedItems;
        public T GetRandomItem()
        {
            T item = default;
            // Moves the used items back so a new cycle can start.
            if (unusedItems.Count == 0)
            {
                unusedItems.AddRange(usedItems);
                usedItems = new List<T>();
            }
            // If both lists are empty, a warning is logged and default(T) is returned.
            if (unusedItems.Count == 0)
                Debug.LogWarning("Item Bank is empty");
            else
            {
                // The int overload excludes the upper bound, so the index is always valid.
                int index = UnityEngine.Random.Range(0, unusedItems.Count);
                item = unusedItems[index];
                usedItems.Add(item);
                unusedItems.RemoveAt(index);
            }
            return item;
        }
        public void AddItem(T item)
        {
            // Added items can be drawn in the current cycle.
            unusedItems.Add(item);
        }
    }
    #region Degree<->Vector2 Methods

    public static Vector2 DegreeToVector2(float degree)
    {
        // 0 degrees gives (0,1), which points up, and 90 gives (-1,0). Angles turn
        // counterclockwise from up.
        return new Vector2(Mathf.Sin(-degree * Mathf.Deg2Rad), Mathf.Cos(-degree * Mathf.Deg2Rad));
    }
    public static float Vector2ToDegree(Vector2 vector)
    {
        // Atan2 measures from +x, so 90 is subtracted to measure from up. For example, (1,0) gives
        // -90, which the next line raises to 270.
        float angle = (Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg - 90) % 360;
        angle = angle < 0 ? 360 + angle : angle;
        return angle;
    }
    #endregion


    /// <summary>
    /// Round a value. (0 is round to nearest int, 1 is round to nearest decimal place, etc...)
    /// </summary> 
    public static float Round(float value, int decimals = 0)
        => Mathf.Round(value * Mathf.Pow(10, decimals)) / Mathf.Pow(10, decimals);
    /// <summary>
    /// Use to change value to another range given (values represent starting and final ranges).
    /// </summary> 
    public static float Map(float value, float to_min, float to_max, float from_min = 0, float from_max = 1)
        => ((value - from_min) / (from_max - from_min)) * (to_max - to_min) + to_min;
    /// <summary>
    /// Counts declared names, so members that share a value are each counted.
    /// </summary>
    public static int GetEnumLength(Type enumType) => Enum.GetNames(enumType).Length;
}
