// Stand-in for UnityEngine.JsonUtility with the engine's rules: public and [SerializeField]
// fields, nested [Serializable] types, lists and one-dimensional arrays; no properties, no
// multi-dimensional arrays, enums as numbers, and nulls written as empty values.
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
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityContractResolver() };

		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj, settings);
		}

		public static T FromJson<T>(string json)
		{
			// A top-level array, list or primitive is read here as well, whereas Unity's FromJson
			// throws an ArgumentException when the JSON does not represent an object.
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		internal static bool IsSerializableType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string))
			{
				return true;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(type.GetGenericArguments()[0]);
			}
			return type.IsDefined(typeof(SerializableAttribute)) && !typeof(IDictionary).IsAssignableFrom(type);
		}

		internal static object CreateEmpty(Type type)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}

		sealed class UnityContractResolver : DefaultContractResolver
		{
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				contract.DefaultCreator = () => CreateEmpty(objectType);
				contract.DefaultCreatorNonPublic = false;
				return contract;
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					// Readonly fields pass this filter and are then made writable, so they are
					// written and read back, whereas Unity's serializer leaves readonly fields
					// out.
					members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField))) && IsSerializableType(f.FieldType)));
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				property.ObjectCreationHandling = ObjectCreationHandling.Replace;
				property.ValueProvider = new EmptyForNull(property.ValueProvider, ((FieldInfo)member).FieldType);
				return property;
			}
		}

		sealed class EmptyForNull : IValueProvider
		{
			readonly IValueProvider inner;
			readonly Type type;

			public EmptyForNull(IValueProvider inner, Type type)
			{
				this.inner = inner;
				this.type = type;
			}

			public object GetValue(object target)
			{
				return inner.GetValue(target) ?? CreateEmpty(type);
			}

			public void SetValue(object target, object value)
			{
				inner.SetValue(target, value);
			}
		}
	}
}
