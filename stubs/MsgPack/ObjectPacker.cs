// Stand-in for MsgPack (ObjectPacker): hands on to the NuGet package MessagePack. Not the library's code; written from this project's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		// values held as object keep their exact type, plain classes go by member name
		static readonly MessagePackSerializerOptions s_options = MessagePackSerializerOptions.Standard.WithResolver(
			CompositeResolver.Create(
				new IMessagePackFormatter[] { ObjectFormatter.Instance },
				new IFormatterResolver[] {
					NativeDateTimeResolver.Instance,
					BuiltinResolver.Instance,
					DynamicEnumResolver.Instance,
					DynamicGenericResolver.Instance,
					PlainObjectResolver.Instance,
				}));

		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize(o == null ? typeof(object) : o.GetType(), o, s_options);
		}

		public T Unpack<T>(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<T>(buf, s_options);
		}
	}

	// classes and structs as a map of their public fields and of their properties that have a setter (private too)
	internal sealed class PlainObjectResolver : IFormatterResolver
	{
		public static readonly PlainObjectResolver Instance = new PlainObjectResolver();

		static class Cache<T>
		{
			public static readonly IMessagePackFormatter<T> Formatter = Make();

			static IMessagePackFormatter<T> Make()
			{
				Type t = typeof(T);
				if (t.IsPrimitive || t.IsPointer || t == typeof(string) || typeof(Delegate).IsAssignableFrom(t)) return null;
				if (t.IsInterface || t.IsAbstract) return new AsObject<T>();
				return new PlainFormatter<T>();
			}
		}

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			return Cache<T>.Formatter;
		}
	}

	// a value held as object: [type name, value], so an int comes back an int and a class its class
	internal sealed class ObjectFormatter : IMessagePackFormatter<object>
	{
		public static readonly ObjectFormatter Instance = new ObjectFormatter();

		public void Serialize(ref MessagePackWriter writer, object value, MessagePackSerializerOptions options)
		{
			if (value == null) {
				writer.WriteNil();
				return;
			}
			Type t = value.GetType();
			if (t == typeof(object)) {
				writer.WriteArrayHeader(0);
				return;
			}
			writer.WriteArrayHeader(2);
			writer.Write(t.AssemblyQualifiedName);
			MessagePackSerializer.Serialize(t, ref writer, value, options);
		}

		public object Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil()) return null;
			if (reader.ReadArrayHeader() == 0) return new object();
			Type t = Type.GetType(reader.ReadString(), true);
			return MessagePackSerializer.Deserialize(t, ref reader, options);
		}
	}

	// fields typed as an interface or abstract class keep their real class
	internal sealed class AsObject<T> : IMessagePackFormatter<T>
	{
		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			ObjectFormatter.Instance.Serialize(ref writer, value, options);
		}

		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			return (T)ObjectFormatter.Instance.Deserialize(ref reader, options);
		}
	}

	internal sealed class PlainFormatter<T> : IMessagePackFormatter<T>
	{
		sealed class Member
		{
			public string Name;
			public Type Type;
			public Func<object, object> Get;
			public Action<object, object> Set;
		}

		static readonly Dictionary<string, Member> s_members = Members();

		static Dictionary<string, Member> Members()
		{
			Dictionary<string, Member> d = new Dictionary<string, Member>();
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (Skip(f.FieldType) || d.ContainsKey(f.Name)) continue;
				d[f.Name] = new Member { Name = f.Name, Type = f.FieldType, Get = f.GetValue, Set = f.SetValue };
			}
			foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public)) {
				if (Skip(p.PropertyType) || d.ContainsKey(p.Name) || p.GetIndexParameters().Length > 0) continue;
				if (p.GetGetMethod() == null || p.GetSetMethod(true) == null) continue;
				d[p.Name] = new Member { Name = p.Name, Type = p.PropertyType, Get = o => p.GetValue(o), Set = (o, v) => p.SetValue(o, v) };
			}
			return d;
		}

		// engine objects (scene things) and delegates are not data
		static bool Skip(Type t)
		{
			return typeof(Delegate).IsAssignableFrom(t) || typeof(UnityEngine.Object).IsAssignableFrom(t);
		}

		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			if (value == null) {
				writer.WriteNil();
				return;
			}
			object box = value;
			writer.WriteMapHeader(s_members.Count);
			foreach (Member m in s_members.Values) {
				writer.Write(m.Name);
				MessagePackSerializer.Serialize(m.Type, ref writer, m.Get(box), options);
			}
		}

		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil()) return default(T);
			object box = Create();
			int n = reader.ReadMapHeader();
			for (int i = 0; i < n; i++) {
				string name = reader.ReadString();
				Member m;
				if (name == null || !s_members.TryGetValue(name, out m)) {
					reader.Skip();
					continue;
				}
				m.Set(box, MessagePackSerializer.Deserialize(m.Type, ref reader, options));
			}
			return (T)box;
		}

		static object Create()
		{
			Type t = typeof(T);
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				return Activator.CreateInstance(t, true);
			}
			return RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
