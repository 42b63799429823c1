// Stand-in for Unity's UnityEngine.Resources: Load reads JSON from the copied Resources/ folder into the ScriptableObject type its "m_Script" names; a GameObject named in data is a prefab from scenes/, a Sprite or AudioClip a blank one. Prefabs are registered by the host's scene code.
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
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // The host's prefabs: each built once, on first use, as an asset that is never woken.
        public static void AddPrefab(string name, Func<GameObject> build)
        {
            prefabBuilders[name] = build;
        }

        internal static void Reset()
        {
            prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path)
        {
            if (prefabBuilders.ContainsKey(path))
            {
                return Prefab(path);
            }
            // Each call parses the file again and returns a new object, where Unity hands back the
            // same loaded asset for the same path, so a change made to one loaded copy is not seen
            // through another.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            JObject json = JObject.Parse(File.ReadAllText(file));
            Type type = Type.GetType((string)json["m_Script"]);
            JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new UnityFields(),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Converters = { new AssetReference() }
            });
            Object asset = (Object)json.ToObject(type, serializer);
            asset.name = Path.GetFileName(path);
            FillNulls(asset, 0);
            return asset;
        }

        internal static GameObject Prefab(string name)
        {
            GameObject prefab;
            if (!prefabs.TryGetValue(name, out prefab))
            {
                Func<GameObject> build;
                if (!prefabBuilders.TryGetValue(name, out build))
                {
                    throw new ArgumentException("No prefab named '" + name + "'");
                }
                prefab = Engine.BuildAsset(build);
                prefab.name = name;
                prefabs[name] = prefab;
            }
            return prefab;
        }

        // As Unity's serializer: a serialized string, list, array or plain class field is never null.
        private static void FillNulls(object target, int depth)
        {
            if (depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in Copier.Fields(target.GetType()))
            {
                if (!Copier.IsUnityField(f))
                {
                    continue;
                }
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (type == typeof(string))
                    {
                        value = "";
                    }
                    else if (type.IsArray && type.GetArrayRank() == 1)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(type);
                    }
                    else if (type.IsClass && !type.IsArray && type.IsSerializable && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type))
                    {
                        value = NewObject(type);
                    }
                    f.SetValue(target, value);
                }
                if (value is System.Collections.IList && !(value is Array && type.GetElementType().IsPrimitive))
                {
                    foreach (object item in (System.Collections.IList)value)
                    {
                        if (item != null && !(item is Object) && !(item is string) && item.GetType().IsClass)
                        {
                            FillNulls(item, depth + 1);
                        }
                    }
                }
                else if (value != null && type.IsClass && type.IsSerializable && !(value is Object) && !(value is string) && !(value is System.Collections.IDictionary))
                {
                    FillNulls(value, depth + 1);
                }
            }
        }

        // Unity builds a serialized object without calling a constructor where it has none without parameters.
        private static object NewObject(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        // Reads the fields Unity serializes (public or [SerializeField]), as an asset file holds them.
        private sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo f in Copier.Fields(objectType))
                {
                    if (Copier.IsUnityField(f))
                    {
                        members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!typeof(Object).IsAssignableFrom(objectType) || typeof(ScriptableObject).IsAssignableFrom(objectType))
                {
                    contract.OverrideCreator = null;
                    contract.DefaultCreator = () => NewObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        // A reference to another asset by name: a prefab for a GameObject, a blank placeholder for art and sound.
        private sealed class AssetReference : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(GameObject) || objectType == typeof(Sprite) || objectType == typeof(AudioClip);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                string name = reader.Value as string;
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
                if (objectType == typeof(GameObject))
                {
                    return Prefab(name);
                }
                // A new placeholder is made for each reference, so two fields naming the same
                // sprite or clip hold different objects, where Unity gives them the same asset.
                return objectType == typeof(Sprite) ? (object)new Sprite(name) : new AudioClip(name);
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
