// Stand-in for Unity's API (values / JsonUtility): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // Unity's rules, through Newtonsoft.Json:
    // - public and [SerializeField] / [SerializeReference] instance fields of the type and its base classes
    //   (base first); never properties, events, delegates, static, const, readonly or [NonSerialized] fields;
    // - a field of a custom class or struct needs [Serializable]; fields holding UnityEngine.Object
    //   references are skipped, except Sprite and AudioClip, written as their name;
    // - [SerializeReference] values carry "$type" (the runtime type), so subclasses round-trip;
    // - a class with a parameterless constructor is created with it, otherwise without any constructor;
    // - null strings, lists, arrays and plain classes are written as "", [], and a fresh object;
    // - enums are numbers (read from numbers or names); dictionaries are JSON objects keyed by the key's
    //   string (enum keys by name).
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
            ObjectCreationHandling = ObjectCreationHandling.Auto,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            FloatParseHandling = FloatParseHandling.Double,
            TypeNameHandling = TypeNameHandling.None
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonSerializer serializer = JsonSerializer.Create(settings);
            StringWriter sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (JsonTextWriter writer = new JsonTextWriter(sw))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                UnityContractResolver.writing = true;
                try
                {
                    // Newtonsoft writes a top-level array or list as a JSON array, while Unity's
                    // ToJson writes {} for them.
                    serializer.Serialize(writer, obj, obj.GetType());
                }
                finally
                {
                    UnityContractResolver.writing = false;
                }
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object target = UnityContractResolver.CreateInstance(type);
            JsonSerializer serializer = JsonSerializer.Create(settings);
            if (type.IsValueType)
            {
                return serializer.Deserialize(new JsonTextReader(new StringReader(json)), type);
            }
            serializer.Populate(new JsonTextReader(new StringReader(json)), target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonSerializer serializer = JsonSerializer.Create(settings);
            serializer.Populate(new JsonTextReader(new StringReader(json)), objectToOverwrite);
        }
    }

    internal class UnityContractResolver : DefaultContractResolver
    {
        // Fields declared on these engine classes are not the scripts' data.
        private static readonly HashSet<Type> engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject)
        };

        // Set while ToJson runs: only writing replaces nulls (reading must see the real null).
        [ThreadStatic]
        internal static bool writing;

        public static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return ctor.Invoke(null);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            JsonContract contract = base.CreateContract(objectType);
            if (IsNameReference(objectType))
            {
                contract.Converter = new NameReferenceConverter();
            }
            return contract;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsAbstract && !objectType.IsInterface)
            {
                contract.OverrideCreator = null;
                contract.DefaultCreator = () => CreateInstance(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            foreach (FieldInfo field in SerializedFields(objectType))
            {
                members.Add(field);
            }
            return members;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            List<JsonProperty> properties = new List<JsonProperty>();
            HashSet<string> names = new HashSet<string>();
            foreach (FieldInfo field in SerializedFields(type))
            {
                if (!names.Add(field.Name))
                {
                    continue;
                }
                JsonProperty property = base.CreateProperty(field, MemberSerialization.Fields);
                property.PropertyName = field.Name;
                property.Ignored = false;
                property.Readable = true;
                property.Writable = true;
                property.Converter = null;
                property.NullValueHandling = NullValueHandling.Include;
                property.DefaultValueHandling = DefaultValueHandling.Include;

                bool isReference = field.IsDefined(typeof(SerializeReference), true);
                Type fieldType = field.FieldType;
                if (isReference)
                {
                    property.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    if (IsListOrArray(fieldType))
                    {
                        property.ItemTypeNameHandling = TypeNameHandling.Objects;
                        property.ValueProvider = new NotNullValueProvider(property.ValueProvider, fieldType);
                    }
                    else
                    {
                        property.TypeNameHandling = TypeNameHandling.Objects;
                    }
                }
                else
                {
                    if (IsListOrArray(fieldType) || IsDictionary(fieldType))
                    {
                        property.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    }
                    if (!IsNameReference(fieldType) && !fieldType.IsValueType)
                    {
                        property.ValueProvider = new NotNullValueProvider(property.ValueProvider, fieldType);
                    }
                }
                properties.Add(property);
            }
            return properties;
        }

        // Base classes first, then the type's own fields.
        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerializedField(f))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields;
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            bool isReference = f.IsDefined(typeof(SerializeReference), true);
            if (!f.IsPublic && !isReference && !f.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            if (isReference)
            {
                Type t = ElementType(f.FieldType) ?? f.FieldType;
                return !t.IsValueType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
            }
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
            {
                return false;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                // Unity writes every UnityEngine.Object field as {"instanceID": n}, while this
                // stub drops all of them but Sprite and AudioClip and writes those as names.
                return IsNameReference(t);
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            // Unity's JsonUtility skips dictionary fields, while this stub reads and writes them.
            Type dict = DictionaryInterface(t);
            if (dict != null)
            {
                Type[] kv = dict.GetGenericArguments();
                return IsSerializableType(kv[0]) && IsSerializableType(kv[1]);
            }
            if (t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsNameReference(Type t)
        {
            return typeof(Sprite).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t);
        }

        private static bool IsListOrArray(Type t)
        {
            return ElementType(t) != null;
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        private static bool IsDictionary(Type t)
        {
            return DictionaryInterface(t) != null;
        }

        private static Type DictionaryInterface(Type t)
        {
            if (t.IsInterface && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IDictionary<,>))
            {
                return t;
            }
            foreach (Type i in t.GetInterfaces())
            {
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                {
                    return i;
                }
            }
            return null;
        }

        // Unity never writes null for a string, list, array or plain serializable class: it writes
        // "", [] or an object with default fields.
        private class NotNullValueProvider : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type type;

            public NotNullValueProvider(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null || !writing)
                {
                    return value;
                }
                if (type == typeof(string))
                {
                    return "";
                }
                if (type.IsArray)
                {
                    return Array.CreateInstance(type.GetElementType(), 0);
                }
                if (type.IsInterface || type.IsAbstract)
                {
                    return null;
                }
                return CreateInstance(type);
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }
        }
    }

    // A Sprite or AudioClip reference: written as its name, read back as a blank placeholder of that name.
    internal class NameReferenceConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return UnityContractResolver.IsNameReference(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Object obj = value as Object;
            if (obj is null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteValue(obj.name);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string name = null;
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            if (reader.TokenType == JsonToken.StartObject)
            {
                // Also accept {"name": "..."}.
                Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
                name = (string)o["name"];
                if (name == null)
                {
                    return null;
                }
            }
            else
            {
                name = Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            Type type = objectType.IsAbstract ? (typeof(Sprite).IsAssignableFrom(objectType) ? typeof(Sprite) : typeof(AudioClip)) : objectType;
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = name;
            return placeholder;
        }
    }
}
