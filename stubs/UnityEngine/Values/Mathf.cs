// Stand-in for Unity's API (values): only the members the game's scripts call; not Unity's code.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Log(float f) => (float)Math.Log(f);
        public static float Exp(float power) => (float)Math.Exp(power);
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static bool Approximately(float a, float b)
        {
            float scale = Math.Max(Math.Abs(a), Math.Abs(b));
            return Math.Abs(b - a) < Math.Max(1e-6f * scale, float.Epsilon * 8f);
        }

        // Smooth 1D value-gradient noise, in 0..1: hashed gradients at integer points, quintic fade.
        public static float PerlinNoise1D(float x)
        {
            double fx = Math.Floor(x);
            int i = (int)(long)fx;
            double t = x - fx;
            double g0 = Gradient(i);
            double g1 = Gradient(i + 1);
            double v0 = g0 * t;
            double v1 = g1 * (t - 1.0);
            double fade = t * t * t * (t * (t * 6.0 - 15.0) + 10.0);
            double n = v0 + (v1 - v0) * fade;     // about -0.5..0.5
            double r = 0.5 + n;
            return (float)Math.Max(0.0, Math.Min(1.0, r));
        }

        private static double Gradient(int i)
        {
            unchecked
            {
                uint h = (uint)i * 2654435761u;
                h ^= h >> 15;
                h *= 2246822519u;
                h ^= h >> 13;
                return (h & 0xFFFF) / 65535.0 * 2.0 - 1.0;
            }
        }
    }
}
