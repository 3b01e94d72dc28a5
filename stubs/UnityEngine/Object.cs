// Stand-in of the Unity engine (core objects): Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain C# with the engine's rules for life cycle, messages, coroutines, copying and null; no native engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => _id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Player.QueueDestroy(obj, t); }
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => Player.SceneComponents(false).OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Player.SceneComponents(false).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _dontDestroy, _prefab;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new Transform());
            Player.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject._prefab;

        void Attach(Component c) { c._gameObject = this; _components.Add(c); if (c is Transform t) transform = t; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var before = Player.ActiveStates(this);
            _activeSelf = value;
            Player.ApplyActiveChanges(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var old = transform;
                var rt = (Transform)Activator.CreateInstance(type);
                rt._gameObject = this;
                _components[_components.IndexOf(old)] = rt;
                transform = rt;
                rt.TakeOver(old);
                old._destroyed = true;
                return rt;
            }
            var c = AddRaw(type);
            Serialization.FillDefaults(c);
            Player.ComponentAdded(c);
            return c;
        }

        internal Component AddRaw(Type type) { var c = (Component)Activator.CreateInstance(type, true); Attach(c); return c; }

        public T GetComponent<T>() => (T)(object)_components.FirstOrDefault(c => c is T && !c._destroyed);
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();
        /// <summary>
        /// Searches inactive objects as well, while Unity's GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public bool CompareTag(string tag) => _tag == tag;

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in _components.OfType<MonoBehaviour>().ToArray())
                    received |= Messages.Send(c, methodName, value, true);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// In this stub a tag that is not defined gives null here and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws in both cases.
        /// </summary>
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Player.SceneObjects(false).Where(g => g._tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb._awoken && gameObject.activeInHierarchy && !gameObject.IsAsset)
                    Messages.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal readonly List<Invocation> _invokes = new List<Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            _coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(string methodName) { foreach (var c in _coroutines.Where(c => c.MethodName == methodName).ToArray()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) => routine.Stop();
        public void StopAllCoroutines() { foreach (var c in _coroutines.ToArray()) c.Stop(); }

        /// <summary>
        /// The method name is not checked here, and a missing method is skipped silently when it
        /// falls due, while Unity logs an error for it.
        /// </summary>
        public void Invoke(string methodName, float time) => _invokes.Add(new Invocation(methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => _invokes.Add(new Invocation(methodName, Time.time + time, repeatRate));
        public void CancelInvoke(string methodName) => _invokes.RemoveAll(i => i.Method == methodName);
    }

    internal sealed class Invocation
    {
        public readonly string Method;
        public float Due;
        public readonly float Repeat;
        public Invocation(string method, float due, float repeat) { Method = method; Due = due; Repeat = repeat; }
    }
}
