// Stand-in of the Unity engine: the serializer's rules (which fields are serialized, the defaults a loaded
// scene gives them), Object.Instantiate's copying, and JsonUtility (handed on to Newtonsoft.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    static class Serialization
    {
        internal static readonly Assembly Engine = typeof(Object).Assembly;
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsCustom(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsPrimitive && !t.IsEnum
            && (t.Namespace == null || !t.Namespace.StartsWith("System")) && (!t.IsGenericType || t.Assembly == Engine);

        /// <summary>
        /// An array or List whose element type is itself an array or List counts as serializable
        /// here, while Unity's serializer does not serialize such nested collections directly.
        /// </summary>
        public static bool IsSerializableType(Type t) =>
            t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t) || IsCustom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType()))
            || (IsList(t) && IsSerializableType(t.GetGenericArguments()[0]));

        public static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !f.Name.Contains('<')
            && (f.IsPublic || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField"))
            && IsSerializableType(f.FieldType);

        /// <summary>The fields the engine keeps for a type: its serialized fields; all fields of the engine's own types.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                    if (t.Assembly == Engine && t != typeof(Behaviour) ? !f.IsStatic && !f.IsInitOnly : IsSerialized(f)) yield return f;
        }

        /// <summary>As the engine's serializer makes an object: its parameterless constructor, or none at all.</summary>
        public static object Create(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Creates the null serialized fields as a loaded scene has them: strings "", empty lists and arrays, nested classes.</summary>
        public static void FillDefaults(object o, int depth = 0)
        {
            if (o == null || depth > 7 || o.GetType().Assembly == Engine) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) f.SetValue(o, "");
                    else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                    else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
                    else if (IsCustom(t) && !t.IsValueType) f.SetValue(o, v = Create(t));
                }
                if (v != null && IsCustom(t) && !t.IsValueType) FillDefaults(v, depth + 1);
                else if (v is IList list && !(v is Array a && a.Length == 0)) foreach (var item in list) if (item != null && IsCustom(item.GetType())) FillDefaults(item, depth + 1);
            }
        }
    }

    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                var copySo = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Copy(so, copySo, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copySo.name = so.name + "(Clone)";
                return copySo;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) Copy(c, pair.Value, map);
            copy.name = src.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Player.Awaken(Player.Subtree(copy).SelectMany(g => g._components).ToList());
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            foreach (var c in src._components)
            {
                Component nc = c is Transform ? go.AddComponent(c.GetType()) : go.AddRaw(c.GetType());
                map[c] = nc;
            }
            foreach (var child in src.transform.Children) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void Copy(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Serialization.Fields(from.GetType())) f.SetValue(to, Value(f.GetValue(from), map));
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var t) ? Delegate.CreateDelegate(x.GetType(), t, x.Method) : x).ToArray());
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Value(a.GetValue(i), map), i);
                    return na;
                case IList l when l.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var x in l) nl.Add(Value(x, map));
                    return nl;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var n = RuntimeHelpers.GetUninitializedObject(t);
            Copy(v, n, map);
            return n;
        }
    }

    public static class JsonUtility
    {
        sealed class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Serialization.Fields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (!t.IsAbstract && !t.IsValueType) { c.DefaultCreator = () => Serialization.Create(t); c.DefaultCreatorNonPublic = false; }
                return c;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(), ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// Unity throws an ArgumentException when the target type derives from MonoBehaviour or
        /// ScriptableObject; this stub has no such check and builds the object like any other
        /// class.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            try
            {
                var o = JsonConvert.DeserializeObject(json, type, Settings) ?? Activator.CreateInstance(type);
                Serialization.FillDefaults(o);
                return o;
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try { JsonConvert.PopulateObject(json, objectToOverwrite, Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}
