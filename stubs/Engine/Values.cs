// Stands in for UnityEngine value types and static helpers: vectors, Color, Rect, Mathf, Random, Time, Debug, Application, PlayerPrefs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        internal static Vector3 Add(Vector3 a, Vector3 b, float k) { return new Vector3(a.x + b.x * k, a.y + b.y * k, a.z + b.z * k); }
        /// <summary>
        /// Does not clamp t, unlike Unity's Vector3.Lerp, which keeps t within 0..1; here a t above
        /// 1 overshoots b.
        /// </summary>
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return Add(a, b - a, t); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        static readonly System.Random sRng = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : sRng.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed, writable default here; in Unity productName is read-only and comes from the
        /// player settings.
        /// </summary>
        public static string productName = "Game";
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary, while Unity's PlayerPrefs keeps them between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> sInts = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) { int v; return sInts.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { sInts[key] = value; }
    }
}
