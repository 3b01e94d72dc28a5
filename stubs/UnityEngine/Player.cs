// Stand-in of the Unity engine: the player loop. It keeps the objects, runs the frames (1/60 s each, without
// real waiting), loads the scenes the host registers, and feeds the typed input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly Dictionary<int, (string Name, Action Build)> Scenes = new Dictionary<int, (string, Action)>();
        static readonly List<(Object Target, float Due)> DestroyQueue = new List<(Object, float)>();
        static List<Component> _deferred;
        static int? _pendingScene;
        static float _fixedTime;
        internal static bool QuitRequested;
        internal static Scene ActiveScene;
        internal static TextWriter Out = Console.Out;
        internal static readonly object OutLock = new object();

        /// <summary>Raised once a frame after Update and the coroutines, for the stand-ins that run on frames.</summary>
        public static event Action FrameUpdate;

        public static void AddScene(int buildIndex, string name, Action build) => Scenes[buildIndex] = (name, build);

        public static GameObject CreatePrefab(string name) => new GameObject(name) { _prefab = true };

        #region Objects
        internal static void Register(GameObject go) => Objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) =>
            Objects.Where(g => !g._destroyed && !g.IsAsset && (includeInactive || g.activeInHierarchy)).ToList();

        internal static IEnumerable<Component> SceneComponents(bool includeInactive) =>
            SceneObjects(includeInactive).SelectMany(g => g._components).Where(c => !c._destroyed).ToList();

        internal static IEnumerable<Object> AllObjects() =>
            Objects.Where(g => !g._destroyed).SelectMany(g => g._components.Cast<Object>().Prepend(g)).ToList();

        internal static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.Children.ToList().SelectMany(c => Subtree(c.gameObject)));

        internal static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        static IEnumerable<MonoBehaviour> Behaviours() => SceneComponents(true).OfType<MonoBehaviour>();
        #endregion

        #region Life cycle
        internal static void ComponentAdded(Component c) => Awaken(new List<Component> { c });

        /// <summary>Awake then OnEnable for each new component that is active in the scene; deferred while a scene builds.</summary>
        internal static void Awaken(List<Component> components)
        {
            if (_deferred != null) { _deferred.AddRange(components); return; }
            foreach (var mb in components.OfType<MonoBehaviour>())
            {
                if (mb._destroyed || mb._awoken || mb.gameObject.IsAsset || !mb.gameObject.activeInHierarchy) continue;
                mb._awoken = true;
                Messages.Send(mb, "Awake");
                if (mb.enabled && mb.gameObject.activeInHierarchy && !mb._destroyed) Messages.Send(mb, "OnEnable");
            }
        }

        internal static Dictionary<GameObject, bool> ActiveStates(GameObject go) => Subtree(go).ToDictionary(g => g, g => g.activeInHierarchy);

        internal static void ApplyActiveChanges(Dictionary<GameObject, bool> before)
        {
            if (_deferred != null) return;
            foreach (var pair in before)
            {
                var go = pair.Key;
                if (go._destroyed || go.IsAsset || go.activeInHierarchy == pair.Value) continue;
                foreach (var mb in go._components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.activeInHierarchy)
                    {
                        if (!mb._awoken) Awaken(new List<Component> { mb });
                        else if (mb.enabled) Messages.Send(mb, "OnEnable");
                    }
                    else if (mb._awoken)
                    {
                        if (mb.enabled) Messages.Send(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj, float t) => DestroyQueue.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var g in Subtree(go).Reverse().ToList())
                    foreach (var c in g._components.ToList()) DestroyComponent(c);
                go.transform.parent?.Children.Remove(go.transform);
                foreach (var g in Subtree(go).ToList()) { g._destroyed = true; g.transform._destroyed = true; Objects.Remove(g); }
            }
            else if (obj is Transform) DestroyNow(((Component)obj).gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject._components.Remove(c); }
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform) return;
            if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnDisable");
                mb.StopAllCoroutines();
                mb._invokes.Clear();
                Messages.Send(mb, "OnDestroy");
            }
            c._destroyed = true;
        }
        #endregion

        #region Scenes
        internal static void RequestScene(int index) => _pendingScene = index;
        internal static int SceneIndex(string name) => Scenes.First(s => s.Value.Name == name).Key;
        internal static Scene GetScene(int index) => new Scene(Scenes[index].Name, index);

        static void LoadNow(int index)
        {
            var (name, build) = Scenes[index];
            lock (OutLock) Out.WriteLine("Scene: " + name);
            foreach (var go in SceneObjects(true).Where(g => g.transform.parent == null && !g._dontDestroy)) DestroyNow(go);
            var survivors = Behaviours().ToList();
            ActiveScene = new Scene(name, index);
            _deferred = new List<Component>();
            try { build(); }
            finally
            {
                var added = _deferred;
                _deferred = null;
                Awaken(added);
            }
            foreach (var mb in survivors.Where(m => m && m.gameObject.activeInHierarchy)) Messages.Send(mb, "OnLevelWasLoaded", index, true);
        }
        #endregion

        #region Frames
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(m => m._awoken && !m._started && m.isActiveAndEnabled).ToList();
                if (pending.Count == 0) return;
                foreach (var mb in pending) { if (mb._started || !mb || !mb.isActiveAndEnabled) continue; mb._started = true; Messages.Send(mb, "Start"); }
            }
        }

        static void Call(string message)
        {
            foreach (var mb in Behaviours().ToList())
                if (mb && mb._started && mb.isActiveAndEnabled) Messages.Send(mb, message);
        }

        /// <summary>Runs one frame: Start, host input, FixedUpdate steps, Update, Invoke, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame(Action input = null)
        {
            Time.frameCount++;
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            RunStarts();
            // Here host input runs before the FixedUpdate steps, while in Unity mouse input events
            // such as OnMouseDown come after the physics step and before Update.
            if (input != null) input();
            RunStarts();
            for (_fixedTime += Time.deltaTime; _fixedTime >= Time.fixedDeltaTime - 1e-6f; _fixedTime -= Time.fixedDeltaTime)
            {
                var dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Time.deltaTime = dt;
            }
            Call("Update");
            foreach (var mb in Behaviours().ToList())
                foreach (var inv in mb._invokes.ToList())
                {
                    if (inv.Due > Time.time + 1e-5f || !mb) continue;
                    if (inv.Repeat > 0) inv.Due += inv.Repeat; else mb._invokes.Remove(inv);
                    Messages.Send(mb, inv.Method);
                }
            foreach (var mb in Behaviours().ToList())
                foreach (var co in mb._coroutines.ToList())
                    if (!co.Done && co.SteppedFrame != Time.frameCount && co.Ready()) co.Step();
            FrameUpdate?.Invoke();
            Call("LateUpdate");
            foreach (var d in DestroyQueue.Where(d => d.Due <= Time.time + 1e-5f).ToList()) { DestroyQueue.Remove(d); DestroyNow(d.Target); }
            if (_pendingScene is int next) { _pendingScene = null; LoadNow(next); }
            Input.EndFrame();
        }
        #endregion

        #region Typed input
        /// <summary>Loads scene 0 and runs the typed commands (README) until quit or the end of input.</summary>
        public static int Run(TextReader commands, TextWriter output)
        {
            Out = output;
            LoadNow(0);
            string line;
            while (!QuitRequested && (line = commands.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                var arg = words.Length > 1 ? words[1].Trim() : "";
                try { Command(words[0], arg); }
                catch (Exception e) { Debug.LogException(e); }
                output.Flush();
            }
            foreach (var mb in Behaviours().ToList()) if (mb._awoken) Messages.Send(mb, "OnApplicationQuit");
            foreach (var go in SceneObjects(true).Where(g => g.transform.parent == null)) DestroyNow(go);
            output.Flush();
            return 0;
        }

        static void Say(string text) { lock (OutLock) Out.WriteLine(text); }

        static void Command(string verb, string arg)
        {
            switch (verb)
            {
                case "wait":
                    int frames = (int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) * 60);
                    for (int i = 0; i < frames && !QuitRequested; i++) Frame();
                    break;
                case "click":
                    var button = Named(arg, true).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.isActiveAndEnabled);
                    if (button == null) Say("no active button " + arg);
                    else Frame(() => button.onClick.Invoke());
                    break;
                case "tap":
                    var target = Named(arg, true).FirstOrDefault();
                    if (target == null || !target.GetComponents<Collider2D>().Any(c => c.enabled)) Say("nothing to tap: " + arg);
                    else Frame(() => { foreach (var mb in target.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Messages.Send(mb, "OnMouseDown"); });
                    break;
                case "drag": Drag(arg); break;
                case "key":
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                    Input.Keys.Add(key);
                    Frame();
                    break;
                case "mouse":
                    Input.MouseDown = true;
                    Frame();
                    break;
                case "show": if (arg.Length == 0) ShowTexts(); else Show(arg); break;
                case "quit": QuitRequested = true; break;
                default: Say("unknown command: " + verb); break;
            }
        }

        static IEnumerable<GameObject> Named(string name, bool activeOnly) =>
            SceneObjects(true).Where(g => ("/" + PathOf(g)).EndsWith("/" + name) && (!activeOnly || g.activeInHierarchy))
                .OrderBy(g => g.activeInHierarchy ? 0 : 1);

        static void Drag(string arg)
        {
            var parts = arg.Split(' ');
            var go = Named(parts[0], true).FirstOrDefault();
            if (go == null) { Say("nothing to drag: " + parts[0]); return; }
            var handler = go.GetComponentInParent<IPointerDownHandler>();
            Vector3 from = go.transform.position;
            Vector3 to = new Vector3(parts.Length > 1 && parts[1] == "left" ? Screen.width / 4f : Screen.width * 3 / 4f, Screen.height / 2f, 0);
            var data = new PointerEventData(EventSystem.current) { position = from };
            Input.MousePosition = from;
            Input.MouseDown = true;
            Frame(() => handler?.OnPointerDown(data));
            for (int i = 1; i <= 12; i++)
            {
                Input.MousePosition = Vector3.Lerp(from, to, i / 12f);
                Frame();
            }
            data.position = to;
            Frame(() => ((handler as Component)?.GetComponent<IPointerUpHandler>() ?? go.GetComponentInParent<IPointerUpHandler>())?.OnPointerUp(data));
        }

        static void ShowTexts()
        {
            foreach (var t in SceneComponents(false).OfType<Text>().Where(t => t.isActiveAndEnabled)) Say(PathOf(t.gameObject) + ": " + t.text);
        }

        static void Show(string name)
        {
            var go = Named(name, false).FirstOrDefault();
            if (go == null) { Say("no object " + name); return; }
            var line = PathOf(go) + (go.activeInHierarchy ? " (active)" : " (inactive)") + " position " + go.transform.position;
            if (go.transform is RectTransform rt) line += " anchoredPosition " + rt.anchoredPosition;
            var sprite = go.GetComponent<Image>()?.sprite;
            Say(line + " sprite " + (sprite ? sprite.name : "none"));
            foreach (var c in go._components.Where(c => !(c is Transform)))
            {
                var values = new List<string>();
                for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        if (IsSimple(f.FieldType) && !f.Name.Contains('<')) values.Add(f.Name + "=" + Format(f.GetValue(c)));
                    if (t.Assembly == Serialization.Engine)
                        foreach (var p in t.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                            if (IsSimple(p.PropertyType) && p.CanRead && p.GetIndexParameters().Length == 0) values.Add(p.Name + "=" + Format(p.GetValue(c)));
                }
                Say("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + ": " + string.Join(", ", values));
            }
        }

        static bool IsSimple(Type t) => t == typeof(string) || t == typeof(bool) || (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(char));
        static string Format(object v) => v is float f ? f.ToString("0.###", CultureInfo.InvariantCulture) : v is string s ? "\"" + s + "\"" : Convert.ToString(v, CultureInfo.InvariantCulture);
        #endregion
    }
}
