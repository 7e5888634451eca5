// Stand-in for the engine (Unity): its vector and rotation types, Mathf, Random and Time, with only
// the members that the scripts in src/ call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2 (float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3 (Vector2 v)
        {
            return new Vector3 (v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 forward => new Vector3 (0, 0, 1);

        public Vector3 (float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator + (Vector3 a, Vector3 b)
        {
            return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator - (Vector3 a, Vector3 b)
        {
            return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator * (Vector3 v, float f)
        {
            return new Vector3 (v.x * f, v.y * f, v.z * f);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        // The rotation by angle degrees about a unit axis.
        public static Quaternion AngleAxis (float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360;
            float s = (float) Math.Sin (half);
            return new Quaternion { x = axis.x * s, y = axis.y * s, z = axis.z * s, w = (float) Math.Cos (half) };
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float) (180 / Math.PI);

        public static float Atan2 (float y, float x)
        {
            return (float) Math.Atan2 (y, x);
        }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random ();

        // An int from min up to, but not including, max.
        public static int Range (int min, int max)
        {
            return source.Next (min, max);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }
}
