// Stand-in for Unity's player services (Unity 3 API): Time, Input (fed by the host), Application,
// Screen, PlayerPrefs (kept in a file), Debug, GUI (draws recorded for the screen print), Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Time
    {
        public static float time { get; internal set; }
        internal static float levelLoadTime;
        public static float deltaTime => Engine.FrameTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, C, LeftArrow, RightArrow, UpArrow, DownArrow, Space, Escape, Return }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public class Input
    {
        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled;
        static readonly HashSet<int> buttonsDown = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>The host: the mouse is at (x, y), y up from the bottom, with a button pressed this frame (or none with -1).</summary>
        public static void Feed(float x, float y, int button)
        {
            mousePosition = new Vector3(x, y, 0);
            if (button >= 0) buttonsDown.Add(button);
        }
        public static void FeedKey(KeyCode k) => keysDown.Add(k);
        internal static void EndFrame() { buttonsDown.Clear(); keysDown.Clear(); }
        internal static void Clear() { EndFrame(); mousePosition = Vector3.zero; }

        public static bool GetMouseButtonDown(int b) => buttonsDown.Contains(b);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static bool GetKeyDown(string name) => name == "mouse 0" ? buttonsDown.Contains(0) : Enum.TryParse(name, true, out KeyCode k) && keysDown.Contains(k);
        /// <summary>
        /// GetKey is true only on the frame the key was fed, unlike Unity, where it stays true
        /// while the key is held.
        /// </summary>
        public static bool GetKey(string name) => GetKeyDown(name);
        // No scroll wheel or joystick here.
        public static float GetAxis(string axis) => 0f;
        // A desktop player: no touches.
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int i) => throw new ArgumentException("Index out of bounds.");
    }

    public sealed class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// The platform is fixed to the Windows player here, unlike Unity, which reports the
        /// platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isPlaying => true;
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
    }

    public sealed class Screen
    {
        /// <summary>
        /// The screen size is fixed at 960 by 640 here, unlike Unity, where it is the player's
        /// actual resolution.
        /// </summary>
        public static int width => 960;
        public static int height => 640;
    }

    public sealed class PlayerPrefs
    {
        static string path;
        static Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>The host and tests name the file the preferences live in.</summary>
        public static void UseFile(string file)
        {
            path = file;
            values = File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int def = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
        public static float GetFloat(string key, float def = 0f) =>
            values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : def;
        public static void SetInt(string key, int v) => values[key] = v.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float v) => values[key] = v.ToString("R", CultureInfo.InvariantCulture);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public sealed class Debug
    {
        public static bool Quiet;
        public static void Log(object message) { if (!Quiet) Console.WriteLine("[log] " + message); }
        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.WriteLine("[error] " + message);
        }
        /// <summary>
        /// DrawLine draws nothing in this stub, unlike Unity, which draws the line in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class GUIStyle { }

    public class GUI
    {
        /// <summary>What OnGUI drew this frame, for the screen print.</summary>
        public static readonly List<string> draws = new List<string>();
        // GUI space has its origin at the top left; a click at mouse y is at height - y.
        static bool Clicked(Rect r) => Input.GetMouseButtonDown(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        public static void Label(Rect r, string text) => draws.Add($"label \"{text}\" at {r}");
        public static void DrawTexture(Rect r, Texture t) => draws.Add($"texture {(t ? t.name : "none")} at {r}");
        public static bool Button(Rect r, string text) { draws.Add($"button \"{text}\" at {r}"); return Clicked(r); }
        /// <summary>
        /// The style is ignored here, while Unity draws the button with it.
        /// </summary>
        public static bool Button(Rect r, string text, GUIStyle style) => Button(r, text);
    }

    public sealed class Gizmos
    {
        public static Color color;
        public static readonly List<(Vector3 center, float radius, Color color)> spheres = new List<(Vector3, float, Color)>();
        public static void DrawSphere(Vector3 center, float radius) => spheres.Add((center, radius, color));
    }
}
