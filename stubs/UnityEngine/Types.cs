// Stand-in for Unity's value types, input, time, screen, camera and 2D physics queries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    // Simulated time: it moves only as the host runs frames.
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        /// <summary>
        /// The platform is always LinuxPlayer and the version 1.0, whatever the build; Unity
        /// reports the real values.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 pixels; Unity reports the real display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode
    {
        Return,
        KeypadEnter,
        D,
        L,
        M,
        R,
        S,
        U
    }

    // Set by the host between frames (Host.Press, Host.Shoot, Host.Type).
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = false;
        }
    }

    public class Camera : Behaviour
    {
        static Camera _main;

        /// <summary>
        /// When no camera exists, one named Main Camera is created; Unity returns null when no
        /// enabled camera is tagged MainCamera.
        /// </summary>
        public static Camera main => _main != null ? _main : (_main = new GameObject("Main Camera").AddComponent<Camera>());

        // The canvas' units: screen pixels with the origin at the centre.
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z);
    }

    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }
        public Vector2 offset { get; set; }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 centre = transform.position;
            // Only the position and offset are used, so the object's rotation and scale are
            // ignored, though Unity's collider follows both.
            return Math.Abs(point.x - centre.x - offset.x) <= size.x / 2 && Math.Abs(point.y - centre.y - offset.y) <= size.y / 2;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && c.OverlapPoint(point)).ToArray();
    }

    public enum TouchScreenKeyboardType
    {
        Default
    }

    // No on-screen keyboard here: typed text comes from the host (Host.Type).
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) => new TouchScreenKeyboard();
    }
}
