// Stand-in of the Unity engine: time, input fed by the host, screen, application, logging, storage, scenes, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static int frameCount;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1, Mouse2,
    }

    /// <summary>Input as the host feeds it (typed commands); there is no device.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static bool MouseDown;
        internal static Vector3 MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        internal static readonly List<Touch> Touches = new List<Touch>();

        internal static void EndFrame() { Keys.Clear(); MouseDown = false; Touches.Clear(); }

        public static bool GetKeyDown(KeyCode key) => Keys.Contains(key);
        /// <summary>
        /// Unity's GetKey stays true for every frame the key is held, unlike GetKeyDown; here both
        /// read the same set, which EndFrame clears, so a held key reads true only in the frame the
        /// host fed it.
        /// </summary>
        public static bool GetKey(KeyCode key) => Keys.Contains(key);
        /// <summary>
        /// Unity reports buttons 0, 1 and 2; this stub gives false for any button but 0.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && MouseDown;
        public static Vector3 mousePosition => MousePosition;
        public static int touchCount => Touches.Count;
        public static Touch GetTouch(int index) => Touches[index];
        public static Vector3 acceleration { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity gives the current window or display size; this stub always gives 720 by 1280.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string _persistentDataPath;
        /// <summary>The save folder: setting GAME_SAVE_DIR, else ./save.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") is string d && d.Length > 0 ? d : "save");
                    Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
        }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) => Debug.Write("OpenURL: " + url);
        public static void Quit() => Player.QuitRequested = true;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Debug
    {
        internal static void Write(string text) { lock (Player.OutLock) Player.Out.WriteLine(text); }

        static void Emit(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Write(type == LogType.Log ? text : type + ": " + text);
            // Unity passes the log call's stack trace to logMessageReceived; this stub always
            // passes an empty string.
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) => Emit(LogType.Log, message);
        public static void Log(object message, Object context) => Emit(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Emit(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Emit(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Emit(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Emit(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Emit(LogType.Error, message);
        public static void LogError(object message, Object context) => Emit(LogType.Error, message);
        public static void LogException(Exception exception)
        {
            var at = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (at != null ? " " + at : ""));
        }
    }

    /// <summary>Kept in PlayerPrefs.json in the save folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Prefs => _prefs ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    /// <summary>Reads the Resources/ folder that ships beside the game: text files give a TextAsset, pictures a blank Sprite.</summary>
    public static class Resources
    {
        static readonly string[] TextExt = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        static readonly string[] PictureExt = { ".png", ".jpg" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var text = TextExt.Select(e => basePath + e).FirstOrDefault(File.Exists);
            if (text != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
            if (PictureExt.Select(e => basePath + e).Any(File.Exists))
            {
                // A Unity texture loaded this way has the picture's size and pixels; here it is
                // always a blank 2 by 2 texture, and the sprite covers just that rect.
                var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                if (type.IsAssignableFrom(typeof(Sprite)) || type == typeof(Object))
                {
                    var s = Sprite.Create(tex, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
                    s.name = tex.name;
                    return s;
                }
                if (type.IsAssignableFrom(typeof(Texture2D))) return tex;
            }
            return null;
        }

        /// <summary>Every live object of the type, inactive and prefab ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Player.AllObjects().OfType<T>().ToArray();
    }

    /// <summary>A real HTTP GET; a coroutine waits for it.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task _task;
        byte[] _bytes = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            _task = Task.Run(async () =>
            {
                try { _bytes = await Client.GetByteArrayAsync(url); }
                catch (Exception e) { error = e.Message; }
            });
        }

        public string url { get; }
        public string error { get; private set; }
        public bool isDone => _task.IsCompleted;
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    /// <summary>Loading happens at the end of the frame, as in the engine.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.RequestScene(Player.SceneIndex(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Player.RequestScene(sceneBuildIndex);
        public static Scene GetActiveScene() => Player.ActiveScene;
    }
}
