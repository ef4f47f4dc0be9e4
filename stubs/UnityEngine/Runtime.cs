// Plain headless stand-in for Unity's API: Time, Application, Debug, PlayerPrefs, Input, Camera, assets, Animator, Canvas, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Time
    {
        static float s_Delta;
        /// <summary>
        /// Unity exposes maximumDeltaTime as a public settable property with this same
        /// one-third-second default; here it is a fixed internal constant.
        /// </summary>
        internal const float maximumDeltaTime = 1f / 3f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static bool inFixedTimeStep { get; internal set; }
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : s_Delta;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            s_Delta = Math.Min(dt, maximumDeltaTime);
            time += s_Delta;
            frameCount++;
        }
        internal static void ResetClock() { s_Delta = 0; time = 0; frameCount = 0; }
    }

    /// <summary>
    /// Unity's LogType also has Assert = 1, which is missing here.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Application
    {
        static string s_PersistentDataPath;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// Every Debug message (after it is written).
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace argument is always an empty string here, while Unity passes a real stack
        /// trace for errors and exceptions.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
        public static int targetFrameRate { get; set; } = -1;
        /// Folder for saves and PlayerPrefs; the host sets it.
        public static string persistentDataPath
        {
            // Unity's persistentDataPath is read-only and platform-chosen; here it can be set, and
            // it falls back to a folder next to the executable.
            get => s_PersistentDataPath ??= Path.Combine(AppContext.BaseDirectory, "PersistentData");
            set => s_PersistentDataPath = value;
        }
    }

    public static partial class Debug
    {
        static readonly object s_Lock = new object();
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            lock (s_Lock)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else Console.Error.WriteLine("[" + type + "] " + text);
            }
            Application.RaiseLog(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public static partial class SystemInfo
    {
        static string s_Id;
        /// Stable per machine: a hash of /etc/machine-id (or the machine name).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string seed = null;
                foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    try { if (File.Exists(f)) { seed = File.ReadAllText(f).Trim(); if (seed.Length > 0) break; } } catch (IOException) { }
                if (string.IsNullOrEmpty(seed)) seed = Environment.MachineName;
                return s_Id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values = new Dictionary<string, JsonElement>();
        static string s_LoadedFrom;
        static readonly object s_Lock = new object();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = FilePath;
                if (s_LoadedFrom == path) return s_Values;
                s_LoadedFrom = path;
                s_Values = new Dictionary<string, JsonElement>();
                try
                {
                    if (File.Exists(path))
                        s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? s_Values;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message); }
                return s_Values;
            }
        }
        static void Put(string key, object value)
        {
            // Every set or delete rewrites the JSON file at once, whereas Unity keeps PlayerPrefs
            // in memory until Save or application quit.
            lock (s_Lock) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }
        }
        public static void SetInt(string key, int value) => Put(key, new object[] { "i", value });
        public static void SetString(string key, string value) => Put(key, new object[] { "s", value ?? "" });
        public static void DeleteKey(string key)
        {
            lock (s_Lock) { Values.Remove(key); Save(); }
        }
        static bool Typed(string key, string tag, out JsonElement v)
        {
            v = default;
            lock (s_Lock)
            {
                if (!Values.TryGetValue(key, out JsonElement e) || e.ValueKind != JsonValueKind.Array || e.GetArrayLength() != 2 || e[0].GetString() != tag) return false;
                v = e[1];
                return true;
            }
        }
        public static int GetInt(string key, int defaultValue = 0) => Typed(key, "i", out var v) ? v.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Typed(key, "s", out var v) ? v.GetString() : defaultValue;
        internal static void Forget() { lock (s_Lock) { s_LoadedFrom = null; s_Values = new Dictionary<string, JsonElement>(); } }
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_LoadedFrom == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(s_LoadedFrom));
                File.WriteAllText(s_LoadedFrom, JsonSerializer.Serialize(s_Values));
            }
        }
    }

    public enum KeyCode { Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Mouse0 = 323 }

    // Nothing is pressed unless the host says so; presses last until the end of the next frame.
    public static partial class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButtonUp(int button) => s_Up.Contains(KeyCode.Mouse0 + button);
        /// Host side: press or release a key (mouse button 0 is KeyCode.Mouse0).
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (s_Held.Add(key)) s_Down.Add(key); }
            else if (s_Held.Remove(key)) s_Up.Add(key);
        }
        internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    // Orthographic view: world units map to pixels around the screen centre, and back.
    public partial class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Every camera is treated as orthographic and its rotation is ignored, unlike Unity, which
        /// projects through the camera's full transform and projection settings.
        /// </summary>
        float PixelsPerUnit => Screen.height / (2f * (orthographicSize > 0 ? orthographicSize : 1f));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 cam = transform.position, d = p - cam;
            return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 cam = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + cam.x, (s.y - Screen.height / 2f) / PixelsPerUnit + cam.y, s.z + cam.z);
        }
    }

    public partial class AsyncOperation
    {
        internal volatile bool m_Done;
        public bool isDone => m_Done;
        internal void Finish() => m_Done = true;
    }

    public static partial class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            GC.Collect();
            // The operation is already done when it is returned, whereas Unity finishes
            // UnloadUnusedAssets over later frames.
            op.Finish();
            return op;
        }
    }

    public partial class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(byte[] bytes) { m_Bytes = bytes ?? Array.Empty<byte>(); }
        public byte[] bytes => m_Bytes;
        public string text => Encoding.UTF8.GetString(m_Bytes);
    }

    public partial class Sprite : Object { }

    public partial class RuntimeAnimatorController : Object { }

    public partial class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        /// Headless: nothing animates.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }

    public partial class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public static partial class RectTransformUtility
    {
        /// Converts a screen point (through cam, or overlay when cam is null) to rect's local space; true when it lies in the rect's plane.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0)) : new Vector3(screenPoint.x, screenPoint.y, 0);
            localPoint = rect.InverseTransformPoint(world);
            // Always returns true, while Unity returns false when the screen ray does not hit the
            // rect's plane.
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Scenes are blank: loading one replaces the root objects (except DontDestroyOnLoad ones) with a "Main Camera".
    public static partial class SceneManager
    {
        static readonly List<(AsyncOperation op, int frame)> s_Loading = new List<(AsyncOperation, int)>();

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene name is ignored and any name loads the same blank scene; Unity logs an
            // error and returns null for a scene that is not in the build.
            var op = new AsyncOperation();
            s_Loading.Add((op, Time.frameCount));
            return op;
        }

        // A load requested in frame N is in place at the end of frame N+1 (isDone from then on).
        internal static void OnFrame()
        {
            foreach (var l in s_Loading.ToArray())
            {
                if (Time.frameCount <= l.frame) continue;
                s_Loading.Remove(l);
                EngineLoop.UnloadScene();
                var cam = new GameObject("Main Camera");
                cam.AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);
                l.op.Finish();
            }
        }
        internal static void ResetState() => s_Loading.Clear();
    }
}

namespace UnityEngine.U2D
{
    public partial class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
        /// Placeholder atlas: any asked name yields a blank sprite of that name (the same one each time).
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            // Unity returns null for a name the atlas does not hold and a fresh clone on each
            // call.
            if (!m_Sprites.TryGetValue(name, out Sprite s)) m_Sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }

    public static partial class SpriteAtlasManager
    {
        // Unity raises it when a late-bound atlas is first drawn; nothing is drawn headless.
#pragma warning disable CS0067
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
#pragma warning restore CS0067
    }
}
