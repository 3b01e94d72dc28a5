// Stand-in of the Unity engine: message dispatch by reflection, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static MethodInfo Find(Type type, string name)
        {
            if (Cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return Cache[(type, name)] = m;
        }

        /// <summary>Calls the message if the object has it; an exception is logged, as the engine does.</summary>
        public static bool Send(object target, string name, object arg = null, bool passArg = false)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(target, ps.Length == 0 ? null : new[] { passArg || arg != null ? arg : ps[0].DefaultValue is DBNull ? null : ps[0].DefaultValue });
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        internal bool Done;
        internal int SteppedFrame = -1;
        object _wait;
        float _until;

        /// <summary>methodName: set only when started by name, as StopCoroutine(name) stops only those.</summary>
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner; Routine = routine; MethodName = methodName;
        }

        internal bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds _: return Time.time >= _until - 1e-5f;
                case Coroutine c: return c.Done;
                case IEnumerator e: return !e.MoveNext();
                default: return true;
            }
        }

        internal void Step()
        {
            SteppedFrame = Time.frameCount;
            _wait = null;
            try
            {
                if (!Routine.MoveNext()) { Stop(); return; }
            }
            catch (Exception e) { Debug.LogException(e); Stop(); return; }
            var y = Routine.Current;
            switch (y)
            {
                case WaitForSeconds w: _wait = w; _until = Time.time + w.Seconds; break;
                case Coroutine c: _wait = c; break;
                case CustomYieldInstruction cy: _wait = cy; break;
                case IEnumerator nested: _wait = Owner.StartCoroutine(nested) ?? (object)null; break;
            }
        }

        internal void Stop()
        {
            Done = true;
            Owner._coroutines.Remove(this);
        }
    }
}
