/*
 * Stand-in for Unity's value types and small services (UnityEngine): vectors, rectangles, colours,
 * Mathf, Random, Debug, attributes, Screen and Input of the device, and Application as the Android
 * player. Debug.Log and OpenURL print to standard output.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Log10(float f) => MathF.Log10(f);
        public static float Abs(float f) => MathF.Abs(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
        /// <summary>
        /// The max is never returned here, since NextDouble stays below 1, whereas Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so AddComponent adds nothing for it, unlike Unity, which
        /// adds required components.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>The device's screen, in pixels; a phone held upright.</summary>
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>Host: the key goes down during the next frame.</summary>
        public static void Press(KeyCode key) => keysDown.Add(key);
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    /// <summary>The Android player: the player program stands in for it.</summary>
    public static class Application
    {
        public static bool isQuitting { get; internal set; }
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// Unlike Unity, the program keeps running after this call; only isQuitting records the
        /// quit.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            isQuitting = true;
            Console.WriteLine("application: quit");
        }

        public static void OpenURL(string url) => Console.WriteLine("url: " + url);
    }
}
