// Stand-in for Unity's value types: Color, Bounds, Ray, and AnimationCurve with its Keyframes.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 point)
        {
            Vector3 low = min, high = max;
            return Enumerable.Range(0, 3).All(i => point[i] > low[i] && point[i] < high[i]);
        }

        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float origin = ray.origin[i], direction = ray.direction[i];
                if (MathF.Abs(direction) < 1e-8f)
                {
                    if (origin < min[i] || origin > max[i])
                    {
                        near = float.MaxValue;
                    }
                    continue;
                }
                float t1 = (min[i] - origin) / direction, t2 = (max[i] - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public struct Keyframe
    {
        /// <summary>
        /// Unity's Keyframe also carries in and out tangents and weights that shape the curve
        /// between keys. This stub has neither, so only time and value take part in Evaluate.
        /// </summary>
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Evaluates linearly between its keys, and holds the end values outside them.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = { };

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { keys = new[] { new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd) } };

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0;
            }
            int next = Array.FindIndex(keys, k => k.time > time);
            if (next <= 0)
            {
                return next == 0 ? keys[0].value : keys[^1].value;
            }
            Keyframe a = keys[next - 1], b = keys[next];
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }
}
