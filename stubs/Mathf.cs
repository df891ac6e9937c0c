// Stand-in for UnityEngine.Mathf and UnityEngine.Random.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = PI / 180;
        public const float Rad2Deg = 180 / PI;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Floor(float f) => MathF.Floor(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);

        // Gradient noise in 0..1, smooth in both coordinates.
        public static float PerlinNoise(float x, float y)
        {
            // Sampled off the lattice, where gradient noise is always 0.5.
            x += 0.37f;
            y += 0.37f;
            int xi = (int)MathF.Floor(x), yi = (int)MathF.Floor(y);
            float dx = x - xi, dy = y - yi, u = Fade(dx), v = Fade(dy);
            float bottom = Lerp(Gradient(xi, yi, dx, dy), Gradient(xi + 1, yi, dx - 1, dy), u);
            float top = Lerp(Gradient(xi, yi + 1, dx, dy - 1), Gradient(xi + 1, yi + 1, dx - 1, dy - 1), u);
            // The values differ from Unity's PerlinNoise at the same coordinates. They are clamped
            // to 0..1, whereas Unity's may slightly leave that range.
            return Math.Clamp(Lerp(bottom, top, v) * 0.5f + 0.5f, 0, 1);
        }

        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        static float Gradient(int x, int y, float dx, float dy)
        {
            int hash = x * 374761393 + y * 668265263;
            hash = (hash ^ (hash >> 13)) * 1274126177;
            return ((hash & 1) == 0 ? dx : -dx) + ((hash & 2) == 0 ? dy : -dy);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new();

        /// <summary>
        /// This is never 1, as NextDouble excludes it, whereas Unity's Random.value includes both 0
        /// and 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}
