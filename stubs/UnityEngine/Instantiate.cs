// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, copying an object tree with its components' fields. Not Unity's code; written from this project's calls.
// Copied: every instance field below the engine base classes (not [NonSerialized] ones). Unity objects inside the copied
// tree are remapped to their copies, outside ones kept; strings and values copied; arrays and List<T> copied element by
// element; [Serializable] classes of the project deep-copied; UnityEvents copied with their listeners (re-aimed at the
// copies). Other references (dictionaries, delegates, ...) are not Unity-serialized: the copy keeps what its constructor made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if (original is Component comp) srcRoot = comp.m_go;
			if (srcRoot == null)
			{
				Object copy = original.ShallowCopy();
				copy.m_destroyed = false;
				Dictionary<object, object> plain = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				CopyFields(original, copy, original.GetType(), typeof(Object), new Dictionary<object, object>(ReferenceEqualityComparer.Instance), plain);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Shell(srcRoot, null, map, pairs);
			root.name = srcRoot.name + "(Clone)";

			Dictionary<object, object> plainMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (var p in pairs)
			{
				if (p.Key is Behaviour b) ((Behaviour)p.Value).m_enabled = b.m_enabled;
				CopyFields(p.Key, p.Value, p.Key.GetType(), null, map, plainMap);
			}

			if (position.HasValue) root.m_transform.position = position.Value;
			if (rotation.HasValue) root.m_transform.rotation = rotation.Value;
			Engine.AddRoot(root);
			Register(root);
			Engine.SyncTree(root);
			return (Object)map[original];
		}

		// the copied objects and empty components, without any script call
		static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			RectTransform st = src.m_transform, dt = go.m_transform;
			map[st] = dt;
			dt.m_localPosition = st.m_localPosition;
			dt.m_localEuler = st.m_localEuler;
			dt.m_localScale = st.m_localScale;
			dt.m_sizeDelta = st.m_sizeDelta;
			dt.m_pivot = st.m_pivot;
			if (parent != null)
			{
				dt.m_parent = parent;
				parent.m_children.Add(dt);
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_go = go;
				go.m_components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_transform.m_children)
				if (!child.m_destroyed) Shell(child.m_go, dt, map, pairs);
			return go;
		}

		static void Register(GameObject go)
		{
			foreach (Component c in go.m_components)
				if (c is MonoBehaviour mb) Engine.s_behaviours.Add(mb);
			foreach (Transform t in go.m_transform.m_children) Register(t.m_go);
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
		}

		static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<object, object> map, Dictionary<object, object> plain)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Unity copies only public fields and fields marked [SerializeField], so a
					// private field without it keeps the clone's initial value there. This stub
					// copies private fields as well.
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object v = f.GetValue(src);
					object nv;
					if (Convert(v, map, plain, out nv)) f.SetValue(dst, nv);
				}
			}
		}

		// false: leave the destination's own value
		static bool Convert(object v, Dictionary<object, object> map, Dictionary<object, object> plain, out object result)
		{
			result = v;
			if (v == null || v is string) return true;
			if (v is Object o)
			{
				object mapped;
				if (map.TryGetValue(o, out mapped)) result = mapped;
				return true;
			}
			Type t = v.GetType();
			if (t.IsValueType) return true;
			object done;
			// Through this table, an object that several fields share stays shared in the copy.
			// Without [SerializeReference], Unity serializes each field's plain object on its own,
			// so the clone gets separate copies.
			if (plain.TryGetValue(v, out done))
			{
				result = done;
				return true;
			}
			if (v is Array a)
			{
				// The clone shares a multidimensional array with the source. Unity does not
				// serialize such arrays, so the clone's field keeps whatever its initializer made.
				if (a.Rank != 1) return true;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				plain[v] = copy;
				if (t.GetElementType().IsValueType)
				{
					Array.Copy(a, copy, a.Length);
					result = copy;
					return true;
				}
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					copy.SetValue(Convert(a.GetValue(i), map, plain, out e) ? e : a.GetValue(i), i);
				}
				result = copy;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				plain[v] = list;
				foreach (object item in (IList)v)
				{
					object e;
					list.Add(Convert(item, map, plain, out e) ? e : item);
				}
				result = list;
				return true;
			}
			if (v is UnityEventBase ev)
			{
				UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(t, true);
				plain[v] = copy;
				foreach (Delegate d in ev.m_listeners)
				{
					object target;
					if (d.Target is Object to && map.TryGetValue(to, out target))
						copy.m_listeners.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
					else
						copy.m_listeners.Add(d);
				}
				result = copy;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t) && !typeof(Delegate).IsAssignableFrom(t))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true)
					: RuntimeHelpers.GetUninitializedObject(t);
				plain[v] = copy;
				CopyFields(v, copy, t, null, map, plain);
				result = copy;
				return true;
			}
			return false;
		}

		static bool IsSystemType(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal) || ns.StartsWith("Microsoft.", StringComparison.Ordinal);
		}
	}
}
