// Stand-in for the Unity engine (UnityEngine): assets loaded by path from the Resources folder
// (EngineLoop.ResourcesRoot). Text assets and ScriptableObject tables (JSON) are read from files;
// prefabs are built from the component class the path names; art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes" };
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>The same asset for the same path and type until Reset.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (!loaded.TryGetValue(key, out var asset) || !asset)
            {
                asset = Read(path, systemTypeInstance);
                loaded[key] = asset;
            }
            return asset;
        }

        static Object Read(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var file = Path.Combine(EngineLoop.ResourcesRoot, path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var found = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (found != null)
                {
                    return new TextAsset(File.ReadAllBytes(found)) { name = name };
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                var instance = ScriptableObject.CreateInstance(type);
                instance.name = name;
                if (File.Exists(file + ".json"))
                {
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), instance);
                }
                Prefabs.Fill(instance);
                return instance;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                // Unity returns the prefab stored at the path; this stub instead builds a new
                // object from the component class that the path's last segment names, with no
                // asset file behind it.
                return Prefabs.Build(Prefabs.ComponentType(name), name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            // For any other concrete type, Unity returns null when nothing is stored at the path;
            // this stub makes a blank instance with the path's last segment as its name.
            var blank = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Object)Activator.CreateInstance(type, true)
                : (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            blank.name = name;
            return blank;
        }

        /// <summary>
        /// Unity loads every asset of type T in the folder at the path; this stub returns only the
        /// single asset at that exact path, or an empty array.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var asset = Load<T>(path);
            return asset == null ? new T[0] : new[] { asset };
        }

        /// <summary>Loaded at the start of the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(() => Load<T>(path));
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            return Load(path, type);
        }

        /// <summary>
        /// Empty body: unlike Unity, which unloads the asset from memory, this stub does nothing,
        /// so the asset stays cached and later loads of its path return the same instance.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        /// <summary>Nothing is held that could be freed.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation(_ => true);
        }

        /// <summary>Drops every loaded asset and prefab (EngineLoop.Reset).</summary>
        internal static void Clear()
        {
            foreach (var asset in loaded.Values.Where(a => a))
            {
                asset.destroyed = true;
            }
            loaded.Clear();
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Func<Object> load;

        internal ResourceRequest(Func<Object> load)
        {
            this.load = load;
        }

        public Object asset { get; private set; }

        internal override bool Advance()
        {
            asset = load();
            return true;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            content = bytes;
        }

        public string text
        {
            get
            {
                var text = Encoding.UTF8.GetString(content);
                return text.Length > 0 && text[0] == '\uFEFF' ? text.Substring(1) : text;
            }
        }

        public byte[] bytes
        {
            get { return content; }
        }
    }

    /// <summary>JSON of the fields the engine serializes (public or [SerializeField]), over Newtonsoft.Json; assets (missing art) are read by name.</summary>
    public static class JsonUtility
    {
        sealed class SerializedFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Prefabs.SerializedFields(objectType).Where(f => !IsSceneObject(AssetType(f.FieldType))).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                if (typeof(Object).IsAssignableFrom(AssetType(property.PropertyType)))
                {
                    // Missing art, read by name: a blank asset of that name; not written.
                    property.ShouldSerialize = _ => false;
                    if (AssetType(property.PropertyType) == property.PropertyType)
                    {
                        property.Converter = new AssetByName();
                    }
                    else
                    {
                        property.ItemConverter = new AssetByName();
                    }
                }
                return property;
            }

            static Type AssetType(Type type)
            {
                return type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
            }

            static bool IsSceneObject(Type type)
            {
                return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            }
        }

        sealed class AssetByName : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.Value is string name ? Resources.Load(name, objectType) : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Object)value).name);
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Asset bundles: the server stand-in serves none and this engine reads no bundle format, so a
    /// bundle file fails to load (logged, null), as an unreadable one does in the engine.
    /// </summary>
    public class AssetBundle : Object
    {
        AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            Debug.LogError("Unable to read header from archive file: " + path);
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            return new T[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
        }
    }
}
