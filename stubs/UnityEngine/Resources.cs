// Stand-in for the Unity engine (UnityEngine): plain .NET replacement so the game runs without Unity.
// Resources (JSON data assets, text assets, registered prefabs, blank art), JsonUtility and Unity's field rules.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>Blank placeholder: nothing is drawn.</summary>
    public class Sprite : Object { }

    /// <summary>Blank placeholder: nothing is heard; length defaults to one second.</summary>
    public class AudioClip : Object
    {
        /// <summary>
        /// This can be set here and is one second by default; in Unity length is read-only and
        /// comes from the clip's data.
        /// </summary>
        public float length { get; set; } = 1f;
    }

    public static class Resources
    {
        private static string root;
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>Folder of the data assets: env UNITY_RESOURCES_PATH, else the first 001_Sources/Resources going up.</summary>
        public static string Root => root ??= FindRoot();

        /// <summary>Host: makes obj (e.g. a prefab built by the example) loadable under path.</summary>
        public static void Register(string path, Object obj) => registered[path] = obj;

        internal static void Reset()
        {
            registered.Clear();
            cache.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (registered.TryGetValue(path, out var reg) && reg) return Fit(reg, type);
            if (cache.TryGetValue(path, out var hit) && Fit(hit, type) is Object fit) return fit;
            string file = Path.Combine(Root ?? "", path);
            Object loaded = null;
            // A .json file is always read here as a ScriptableObject data asset whose m_Script
            // names the class; in Unity a .json file under Resources loads as a TextAsset.
            if (File.Exists(file + ".json")) loaded = LoadAsset(path, file + ".json");
            else if (File.Exists(file + ".csv")) loaded = new TextAsset(File.ReadAllText(file + ".csv"));
            else
            {
                string key = type.Name + ":" + path;
                if (cache.TryGetValue(key, out var blank)) return blank;
                // Unity returns null for a path with no asset; here a Sprite or AudioClip request
                // with no file still gets a blank object, cached under the type name and path.
                if (type == typeof(Sprite)) loaded = new Sprite();
                else if (type == typeof(AudioClip)) loaded = new AudioClip();
                else return null;
                loaded.name = Path.GetFileName(path);
                return cache[key] = loaded;
            }
            loaded.name = Path.GetFileName(path);
            cache[path] = loaded;
            return Fit(loaded, type);
        }

        // A prefab asked for by one of its component types gives that component.
        private static Object Fit(Object obj, Type type)
        {
            if (type.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        private static Object LoadAsset(string path, string file)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            string script = (string)json["m_Script"];
            var type = FindType(script) ?? throw new InvalidOperationException($"Resources.Load(\"{path}\"): class '{script}' not found");
            var asset = ScriptableObject.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            JsonUtility.Populate(json.ToString(), asset, true);
            return asset;
        }

        // Searched in the assemblies already loaded; the game's are by the time it loads its assets.
        private static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
            }).Where(t => typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
        }

        private static string FindRoot()
        {
            var env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
            if (!string.IsNullOrEmpty(env)) return env;
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "001_Sources", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            return null;
        }
    }

    /// <summary>JSON of Unity's serialized fields (public or [SerializeField], not properties) on Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings plain = Settings(false), assets = Settings(true);

        private static JsonSerializerSettings Settings(bool assetRefs) => new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(assetRefs),
            Converters = assetRefs ? new List<JsonConverter> { new AssetPathConverter() } : new List<JsonConverter>(),
        };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, plain);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return null;
            var obj = Serializer.New(type);
            JsonConvert.PopulateObject(json, obj, plain);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) Populate(json, objectToOverwrite, false);
        }

        internal static void Populate(string json, object target, bool assetRefs) =>
            JsonConvert.PopulateObject(json, target, assetRefs ? assets : plain);

        // Serialized fields only; UnityEngine.Object fields are left out, except in data assets where
        // they hold a resource path.
        private class UnityFieldResolver : DefaultContractResolver
        {
            private readonly bool assetRefs;
            public UnityFieldResolver(bool assetRefs) { this.assetRefs = assetRefs; }

            /// <summary>
            /// Unity's JsonUtility writes UnityEngine.Object fields as an instance ID, while here
            /// they are left out of plain JSON entirely.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Serializer.Fields(objectType).Where(f => assetRefs || !IsObjectField(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                // Lists are replaced, not appended to; nested objects are filled in place.
                if (Serializer.ElementType(p.PropertyType) != null) p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Serializer.New(objectType);
                c.DefaultCreatorNonPublic = false;
                c.OverrideCreator = null;
                c.CreatorParameters.Clear();
                return c;
            }

            private static bool IsObjectField(Type t) => typeof(Object).IsAssignableFrom(t) ||
                typeof(Object).IsAssignableFrom(Serializer.ElementType(t) ?? typeof(int));
        }

        private class AssetPathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Resources.Load((string)token, objectType) : null;
            }
        }
    }

    // Unity's rules read the [Serializable]/[NonSerialized] flags that .NET marks obsolete.
#pragma warning disable SYSLIB0050
    /// <summary>Unity's serialization rules, used by Instantiate, JsonUtility and data assets.</summary>
    internal static class Serializer
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fields = new();

        internal static FieldInfo[] Fields(Type type) => fields.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (var c = t; c != null && c != typeof(object) && c != typeof(ValueType) && c != typeof(Object) && c != typeof(Component)
                 && c != typeof(MonoBehaviour) && c != typeof(ScriptableObject); c = c.BaseType) chain.Insert(0, c);
            return chain.SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                            && IsSerializable(f.FieldType, true)).ToArray();
        });

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        private static bool IsSerializable(Type t, bool allowList)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var element = ElementType(t);
            if (element != null) return allowList && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializable(element, false);
            if (t.IsAbstract || t.IsInterface || t.IsPointer || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object src, object dst, Func<Object, Object> remap)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), remap));
        }

        // Deep copy by the serialization rules; engine objects are passed through remap.
        private static object Copy(object value, Func<Object, Object> remap)
        {
            switch (value)
            {
                // A null field stays null in the copy; Unity's serializer gives a null field of a
                // serializable class a new instance instead.
                case null: return null;
                case Object o: return o ? remap(o) : null;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), remap), i);
                    return arr;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(Copy(e, remap));
                return copy;
            }
            var clone = New(t);
            CopyFields(value, clone, remap);
            return clone;
        }
    }
#pragma warning restore SYSLIB0050
}
