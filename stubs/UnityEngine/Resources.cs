// Stand-in for Unity's Resources and ScriptableObject: text assets, JSON assets and JSON views (prefabs) read from the output's Resources folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        /// <summary>
        /// Only runs the constructor, private ones included; Unity's CreateInstance also calls
        /// Awake and OnEnable on the new object.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    // An asset file is `<path>.json` with "script": the asset's type name, and its fields. A field of an asset type holds
    // the resource path of that asset (loaded once and shared) or the asset inline; a sprite/clip field holds a blank one's name.
    // A view (prefab) is `<path>.json`: {"name", "tag", "active", "position", "scale", "size", "rotation",
    // "components": [{"$type": name, field: value...}], "children": [...]}; a field of GameObject/Component type names a
    // path inside the view ("." for the root, "A/B" below it), an asset field a resource path.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new AssetConverter() } });

        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Clear() => Cache.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (Cache.TryGetValue(path, out var cached)) return type.IsInstanceOfType(cached) ? cached : null;
            var file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            Object asset;
            if (type == typeof(TextAsset)) asset = new TextAsset(File.ReadAllText(file));
            else
            {
                if (!(JToken.Parse(File.ReadAllText(file)) is JObject json)) return null;
                var assetType = TypeNamed((string)json["script"]);
                if (assetType == null || !type.IsAssignableFrom(assetType)) return null;
                asset = (Object)Activator.CreateInstance(assetType, true);
                Cache[path] = asset;
                Serializer.Populate(json.CreateReader(), asset);
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return Cache[path] = asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object => Assets(path).Select(p => Load(p, typeof(T))).OfType<T>().ToArray();

        /// <summary>
        /// Unity returns only the objects already in memory, but this loads every asset under
        /// Resources except Prefabs and then adds the scene objects found by
        /// Object.FindObjectsOfType.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => LoadAll<T>("").Concat(Object.FindObjectsOfType<T>()).ToArray();

        private static IEnumerable<string> Assets(string folder)
        {
            var dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir)) return new string[0];
            // Only .json files are listed, and anything under Prefabs/ is left out, so unlike
            // Unity's LoadAll, files of other extensions and views are never returned.
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
                .Where(p => !p.StartsWith("Prefabs/"));
        }

        public static Type TypeNamed(string name)
        {
            if (name == null) return null;
            lock (Types)
            {
                if (Types.TryGetValue(name, out var t)) return t;
                return Types[name] = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .Where(x => x.FullName == name || x.Name == name).OrderBy(x => x.FullName == name ? 0 : 1).FirstOrDefault();
            }
        }

        public static GameObject InstantiatePrefab(string path, Transform parent, Action<GameObject> beforeAwake)
        {
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) throw new FileNotFoundException("No view at " + path, file);
            var view = JObject.Parse(File.ReadAllText(file));
            var pending = new List<(Component, JObject)>();
            var root = new GameObject((string)view["name"] ?? Path.GetFileName(path));
            root.SetActive(false);
            Build(root, view, pending);
            root.transform.SetParent(parent, false);
            foreach (var (component, fields) in pending) SetFields(component, fields, root);
            beforeAwake?.Invoke(root);
            root.SetActive((bool?)view["active"] ?? true);
            return root;
        }

        private static void Build(GameObject go, JObject view, List<(Component, JObject)> pending)
        {
            go.tag = (string)view["tag"] ?? go.tag;
            var t = (RectTransform)go.transform;
            if (view["position"] is JArray p) t.localPosition = new Vector3((float)p[0], (float)p[1], p.Count > 2 ? (float)p[2] : 0);
            if (view["scale"] is JArray s) t.localScale = new Vector3((float)s[0], (float)s[1], s.Count > 2 ? (float)s[2] : 1);
            if (view["size"] is JArray z) t.sizeDelta = new Vector2((float)z[0], (float)z[1]);
            if (view["rotation"] != null) t.localRotation = Quaternion.Euler(0, 0, (float)view["rotation"]);
            foreach (JObject c in view["components"] ?? new JArray())
            {
                var type = TypeNamed((string)c["$type"]) ?? throw new InvalidOperationException("Unknown component " + c["$type"]);
                pending.Add((go.AddComponent(type), c));
            }
            foreach (JObject child in view["children"] ?? new JArray())
            {
                var g = new GameObject((string)child["name"]);
                if (!((bool?)child["active"] ?? true)) g.SetActive(false);
                g.transform.SetParent(go.transform, false);
                Build(g, child, pending);
            }
        }

        private static void SetFields(Component component, JObject fields, GameObject root)
        {
            foreach (var f in fields.Properties().Where(f => f.Name != "$type"))
            {
                var member = Member(component.GetType(), f.Name) ?? throw new InvalidOperationException($"{component.GetType().Name} has no {f.Name}");
                if (member is FieldInfo fi) fi.SetValue(component, Resolve(f.Value, fi.FieldType, root));
                else if (member is PropertyInfo pi) pi.SetValue(component, Resolve(f.Value, pi.PropertyType, root));
            }
        }

        private static MemberInfo Member(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMember(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x is FieldInfo || x is PropertyInfo p && p.CanWrite);
                if (m != null) return m;
            }
            return null;
        }

        private static object Resolve(JToken value, Type type, GameObject root)
        {
            if (value.Type == JTokenType.Null) return null;
            var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null && typeof(Object).IsAssignableFrom(element))
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var v in value) list.Add(Resolve(v, element, root));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
            {
                var path = (string)value;
                var go = path == "." ? root : root.transform.Find(path)?.gameObject ?? throw new InvalidOperationException($"No {path} in view {root.name}");
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            return value.ToObject(type, Serializer);
        }

        private class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject);

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.Null) return null;
                if (token.Type == JTokenType.String && typeof(ScriptableObject).IsAssignableFrom(t)) return Load((string)token, t);
                if (token.Type == JTokenType.String) return Named((Object)Activator.CreateInstance(t, true), (string)token);
                var type = TypeNamed((string)token["script"]) ?? t;
                var asset = Activator.CreateInstance(type, true);
                serializer.Populate(token.CreateReader(), asset);
                return asset;
            }

            private static Object Named(Object o, string name) { o.name = name; return o; }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
