// Stand-in for Unity's runtime services: Time, Input (set by the host), Screen, Application, PlayerPrefs (kept in a file), Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float time { get { return Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }

        /// <summary>
        /// The host supplies each frame's step, so deltaTime and realtimeSinceStartup follow that
        /// step rather than measured wall-clock time as in Unity.
        /// </summary>
        internal static void Advance(float _step)
        {
            unscaledDeltaTime = _step;
            deltaTime = _step * timeScale;
            realtimeSinceStartup += _step;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None, Escape, Menu, Return, Space }

    public static class Input
    {
        private static Vector3 mouse;
        private static bool held, wasHeld, down, up;
        private static Touch[] nextTouches = new Touch[0];
        private static List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();

        public static Vector3 mousePosition { get { return mouse; } }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        /// <summary>
        /// Only the left button, 0, is tracked here, and any other button always reads false; Unity
        /// also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int _button) { return _button == 0 && held; }
        public static bool GetMouseButtonDown(int _button) { return _button == 0 && down; }
        public static bool GetMouseButtonUp(int _button) { return _button == 0 && up; }
        public static bool GetKeyDown(KeyCode _key) { return keys.Contains(_key); }

        // host side: the state the next frame sees
        public static void SetMouse(Vector2 _position, bool _held)
        {
            mouse = new Vector3(_position.x, _position.y, 0f);
            held = _held;
        }

        public static void SetTouches(Touch[] _touches) { nextTouches = _touches; }
        public static void PressKey(KeyCode _key) { pendingKeys.Add(_key); }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
            touches = nextTouches;
            keys = pendingKeys;
            pendingKeys = new List<KeyCode>();
        }

        internal static void Reset()
        {
            held = wasHeld = down = up = false;
            touches = nextTouches = new Touch[0];
            pendingKeys.Clear();
            keys.Clear();
        }
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;

        /// <summary>
        /// This stub only stores the size and ignores the fullscreen flag, while Unity changes the
        /// actual display mode.
        /// </summary>
        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            width = _width;
            height = _height;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static string dataFolder = Path.Combine(Path.GetTempPath(), "petworld-data");
        internal static bool offline;
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Always true here, whereas Unity reports true only when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static string dataPath { get { return Path.Combine(dataFolder, "Assets"); } }
        public static string persistentDataPath { get { return Path.Combine(dataFolder, "persistent"); } }
        public static NetworkReachability internetReachability { get { return offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void OpenURL(string _url)
        {
            openedUrls.Add(_url);
            Engine.Log("[Application] OpenURL " + _url);
        }

        public static void Quit()
        {
            quitRequested = true;
            Engine.Log("[Application] Quit");
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;
        private static string File { get { return Path.Combine(Application.dataFolder, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        internal static void Reload() { prefs = null; }

        private static string Get(string _key, string _kind)
        {
            string v;
            return Prefs.TryGetValue(_key, out v) && v.StartsWith(_kind) ? v.Substring(2) : null;
        }

        private static void Set(string _key, string _kind, string _value)
        {
            Prefs[_key] = _kind + _value;
            Directory.CreateDirectory(Application.dataFolder);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs));
        }

        public static bool HasKey(string _key) { return Prefs.ContainsKey(_key); }
        public static int GetInt(string _key) { string v = Get(_key, "i:"); return v == null ? 0 : int.Parse(v); }
        public static float GetFloat(string _key) { string v = Get(_key, "f:"); return v == null ? 0f : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string _key) { return Get(_key, "s:") ?? ""; }
        public static void SetInt(string _key, int _value) { Set(_key, "i:", _value.ToString()); }
        public static void SetFloat(string _key, float _value) { Set(_key, "f:", _value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string _key, string _value) { Set(_key, "s:", _value); }
        /// <summary>
        /// Empty here because every Set call already writes the whole dictionary to the JSON file,
        /// whereas Unity writes pending preferences to disk on Save.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object _message) { Engine.Log(_message == null ? "Null" : _message.ToString()); }
        public static void LogWarning(object _message) { Engine.Log("Warning: " + _message); }
        public static void LogError(object _message) { Engine.Log("Error: " + _message); }
        public static void LogException(Exception _exception) { Engine.Log("Exception: " + _exception); }
    }

    public sealed class SystemInfo
    {
        public static string operatingSystem { get { return "Petworld stand-in"; } }
    }

    public class Handheld
    {
        public static void StopActivityIndicator() { }
    }

    public class AsyncOperation : YieldInstruction { }
}
