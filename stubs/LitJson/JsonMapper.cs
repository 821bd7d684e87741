// Stand-in for LitJson: JsonMapper handing on to System.Text.Json (public fields included). Not LitJson's code; written from this project's calls.
using System;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace LitJson
{
	public class JsonMapper
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions {
			IncludeFields = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { PlainMembers } },
		};

		public static string ToJson(object obj)
		{
			return obj == null ? "null" : JsonSerializer.Serialize(obj, obj.GetType(), s_options);
		}

		public static T ToObject<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, s_options);
		}

		// public fields, and properties with a getter and a setter (private setters are used);
		// getter-only properties (often computed) are left out; a private parameterless constructor is used
		static void PlainMembers(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--) {
				JsonPropertyInfo p = info.Properties[i];
				PropertyInfo pi = p.AttributeProvider as PropertyInfo;
				if (pi == null) continue;
				if (pi.GetSetMethod(true) == null) {
					info.Properties.RemoveAt(i);
				} else if (p.Set == null) {
					p.Set = (o, v) => pi.SetValue(o, v);
				}
			}
			if (info.CreateObject == null && info.Type.IsClass && !info.Type.IsAbstract) {
				ConstructorInfo c = info.Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (c != null) info.CreateObject = () => c.Invoke(null);
			}
		}
	}
}
