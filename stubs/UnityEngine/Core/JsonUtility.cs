// Working replacement for Unity's JsonUtility: Unity's field rules (public or [SerializeField], no properties) on Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            JsonSerializer serializer = JsonSerializer.Create(settings);
            using StringWriter text = new StringWriter();
            using JsonTextWriter writer = new JsonTextWriter(text);
            writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
            writer.Indentation = 4;
            serializer.Serialize(writer, obj, obj.GetType());
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                // For a value type an empty or null string gives a default instance here, where
                // Unity returns null, so Unity's FromJson<T> throws for a struct type.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // A null target returns quietly here, where Unity throws an ArgumentNullException.
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
            {
                return;
            }
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(object) && type != typeof(Object); type = type.BaseType)
                {
                    int insertAt = 0;
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool marked = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), true) || field.IsDefined(typeof(SerializeReference), true);
                        if (marked && !field.IsInitOnly && IsSerializableType(field.FieldType, true) && members.All(member => member.Name != field.Name))
                        {
                            members.Insert(insertAt++, field);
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
                property.ValueProvider = new UnityValueProvider(property.ValueProvider, ((FieldInfo)member).FieldType);
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    // Unity makes such objects without running a constructor.
                    contract.OverrideCreator = null;
                    contract.CreatorParameters.Clear();
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                }
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((target, context) => ((ISerializationCallbackReceiver)target).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((target, context) => ((ISerializationCallbackReceiver)target).OnAfterDeserialize());
                }
                return contract;
            }

            static bool IsSerializableType(Type type, bool allowCollection)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    return true;
                }
                // Fields holding a UnityEngine.Object are left out here, where Unity writes them
                // as an object with an instanceID.
                if (typeof(Object).IsAssignableFrom(type) || type.IsPointer || type.IsInterface || typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }
                Type element = type.IsArray && type.GetArrayRank() == 1 ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    return allowCollection && IsSerializableType(element, false);
                }
                if (type.Namespace == "UnityEngine" && type.IsValueType)
                {
                    return true;
                }
                return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(type);
            }
        }

        sealed class UnityValueProvider : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type fieldType;

            public UnityValueProvider(IValueProvider inner, Type fieldType)
            {
                this.inner = inner;
                this.fieldType = fieldType;
            }

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null)
                {
                    return value;
                }
                if (fieldType == typeof(string))
                {
                    return string.Empty;
                }
                if (fieldType.IsArray)
                {
                    return Array.CreateInstance(fieldType.GetElementType(), 0);
                }
                // A null field of a serializable class is written as null here, where Unity writes
                // an object with its default field values.
                return fieldType.IsGenericType ? Activator.CreateInstance(fieldType) : null;
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }
        }
    }
}
