// Stand-in for UnityEngine.Resources: the game's assets are the data folder (the GAME_ASSETS_DIR
// setting). A ScriptableObject asset is a JSON file of its serialized fields whose "m_Script"
// names its class; an asset it holds is written inline the same way, and art (sprites, clips,
// materials) is written by name. Art has no files here: each is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>How many blank frames a folder of art without files gives.</summary>
        const int PlaceholderFrames = 4;

        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldResolver(),
            Converters = { new AssetConverter() },
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, path + ".json");
            if (File.Exists(file))
            {
                return (T)ReadAsset(JObject.Parse(File.ReadAllText(file)), typeof(T), Path.GetFileName(path));
            }
            // A missing asset of an art type gives a blank placeholder named by its path here,
            // unlike Unity, where Resources.Load gives null for any asset it cannot find; only
            // ScriptableObject and plain Object requests get null in this stub.
            return typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(Object)
                ? null : (T)Placeholder(typeof(T), path);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // The folder is never read in this stub: every call gives exactly four blank
            // placeholders named path_0 to path_3, unlike Unity, which gives the assets actually
            // in the folder, or an empty array if there are none.
            T[] found = new T[PlaceholderFrames];
            for (int i = 0; i < found.Length; i++)
            {
                found[i] = (T)Placeholder(typeof(T), path + "_" + i);
            }
            return found;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed in this stub; Unity unloads the assets nothing refers to any more.
            return new AsyncOperation();
        }

        static Object ReadAsset(JObject json, Type expected, string name)
        {
            Type type = FindType((string)json["m_Script"]) ?? expected;
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            using (JsonReader reader = json.CreateReader())
            {
                serializer.Populate(reader, asset);
            }
            asset.name = name;
            return asset;
        }

        static Object Placeholder(Type type, string path)
        {
            Object art = (Object)Activator.CreateInstance(type, true);
            art.name = path;
            return art;
        }

        static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>Reads the fields Unity serializes: public ones and those marked SerializeField.</summary>
        class SerializedFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        {
                            members.Add(f);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        /// <summary>An asset held by another: inline (with m_Script) or, for art, by name.</summary>
        class AssetConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.Null)
                {
                    return null;
                }
                if (token.Type == JTokenType.Object)
                {
                    return ReadAsset((JObject)token, objectType, objectType.Name);
                }
                return Placeholder(objectType, (string)token);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                throw new NotSupportedException();
            }
        }
    }
}
