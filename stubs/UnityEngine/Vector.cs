// Stands in for the Unity engine: the vectors and maths that the scripts in src/ use.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Only an exactly zero vector gives zero here, unlike Unity, which also gives zero below a
        /// magnitude of 0.00001.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this / magnitude : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator *(float f, Vector3 v) => v * f;
        public static Vector3 operator /(Vector3 v, float f) => new Vector3(v.x / f, v.y / f, v.z / f);

        /// <summary>Turns the direction by the fraction t of the angle between, and lerps the length.</summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            float length = Mathf.Lerp(a.magnitude, b.magnitude, t);
            if (a.magnitude == 0 || b.magnitude == 0)
                return (a.magnitude == 0 ? b.normalized : a.normalized) * length;
            Vector3 from = a.normalized, to = b.normalized;
            float dot = Math.Clamp(from.x * to.x + from.y * to.y + from.z * to.z, -1, 1);
            // Opposite directions turn about the vertical axis.
            Vector3 side = dot > -0.9999f ? (to - from * dot).normalized : new Vector3(from.z, 0, -from.x).normalized;
            float angle = MathF.Acos(dot) * t;
            return (from * MathF.Cos(angle) + side * MathF.Sin(angle)) * length;
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Rect
    {
        public float width, height;

        public Rect(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public Vector2 size => new Vector2(width, height);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Abs(float f) => Math.Abs(f);
    }
}
