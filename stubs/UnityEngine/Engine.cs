// Stand-in for the Unity engine (UnityEngine): the world behind the API (scene objects, script lifecycle, destroy, scene loads, the frame loop). Not Unity's code; written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> s_roots = new List<GameObject>();		// scene roots, in order
		internal static readonly List<GameObject> s_tracked = new List<GameObject>();	// every GameObject since Reset
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();	// in the order added
		static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();
		static string s_pendingScene;

		internal static int s_frame;
		internal static bool s_inFrame;
		internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static string s_scene = "";
		internal static readonly List<string> s_sceneLog = new List<string>();
		internal static readonly List<string> s_log = new List<string>();
		internal static bool s_quit;

		/// <summary>
		/// Game time is the frame count times Host.DeltaTime, so it moves in fixed amounts and only
		/// between steps; Unity's Time.time follows measured frame times.
		/// </summary>
		internal static double Now { get { return s_frame * (double)Host.DeltaTime; } }

		// ---- objects ----

		internal static void Track(GameObject go)
		{
			s_tracked.Add(go);
		}

		internal static void AddRoot(GameObject go)
		{
			if (!s_roots.Contains(go)) s_roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			s_roots.Remove(go);
		}

		internal static List<GameObject> Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in s_roots)
				if (!g.m_destroyed && !g.m_asset) list.Add(g);
			return list;
		}

		// active scene objects of a type (GameObjects or components), depth first from the roots
		internal static IEnumerable<Object> SceneObjects(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject root in Roots()) CollectActive(root, type, found);
			return found;
		}

		static void CollectActive(GameObject go, Type type, List<Object> found)
		{
			if (!go.m_activeSelf || go.m_destroyed || go.m_dying) return;
			if (type.IsInstanceOfType(go)) found.Add(go);
			foreach (Component c in go.m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform t in go.m_transform.m_children.ToArray()) CollectActive(t.m_go, type, found);
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: " + type + " is not a component type");
			if (typeof(Transform).IsAssignableFrom(type))
				throw new ArgumentException("AddComponent: a GameObject has its Transform already");
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = go;
			go.m_components.Add(c);
			if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				bool has = false;
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && req.m_type.IsInstanceOfType(c)) has = true;
				if (!has && !typeof(Transform).IsAssignableFrom(req.m_type)) AddComponent(go, req.m_type);
			}
			Component added = CreateComponent(go, type);
			if (added is MonoBehaviour mb) Sync(mb);
			return added;
		}

		// ---- lifecycle: bring a script's Awake/OnEnable/OnDisable in line with its object's state ----

		internal static void Sync(MonoBehaviour mb)
		{
			if (mb.m_destroyed || mb.m_go == null) return;
			if (mb.m_go.IsLive)
			{
				if (!mb.m_awoken)
				{
					mb.m_awoken = true;
					Magic.Call(mb, "Awake");
					if (mb.m_destroyed || !mb.m_go.IsLive) return;
				}
				if (mb.m_enabled && !mb.m_onEnabled)
				{
					mb.m_onEnabled = true;
					Magic.Call(mb, "OnEnable");
				}
				else if (!mb.m_enabled && mb.m_onEnabled)
				{
					mb.m_onEnabled = false;
					Magic.Call(mb, "OnDisable");
				}
			}
			else
			{
				if (mb.m_onEnabled)
				{
					mb.m_onEnabled = false;
					Magic.Call(mb, "OnDisable");
				}
				Scheduler.StopAll(mb);
			}
		}

		internal static void SyncTree(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb) Sync(mb);
			foreach (Transform t in go.m_transform.m_children.ToArray()) SyncTree(t.m_go);
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroys.Add(new KeyValuePair<Object, double>(obj, Now + Math.Max(0f, delay)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the Transform component of " + obj.name + " is not allowed.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			MarkDying(go);
			SyncTree(go);
			CallOnDestroy(go);
			if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
			else s_roots.Remove(go);
			MarkDestroyed(go);
		}

		static void MarkDying(GameObject go)
		{
			go.m_dying = true;
			foreach (Transform t in go.m_transform.m_children) MarkDying(t.m_go);
		}

		static void CallOnDestroy(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Magic.Call(mb, "OnDestroy");
			foreach (Transform t in go.m_transform.m_children.ToArray()) CallOnDestroy(t.m_go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
				if (c is MonoBehaviour mb) s_behaviours.Remove(mb);
			}
			foreach (Transform t in go.m_transform.m_children) MarkDestroyed(t.m_go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.m_onEnabled)
				{
					mb.m_onEnabled = false;
					Magic.Call(mb, "OnDisable");
				}
				Scheduler.StopAll(mb);
				if (mb.m_awoken) Magic.Call(mb, "OnDestroy");
				s_behaviours.Remove(mb);
			}
			c.m_destroyed = true;
			if (c.m_go != null) c.m_go.m_components.Remove(c);
		}

		// ---- scenes ----

		internal static void RequestScene(string name)
		{
			if (s_inFrame) s_pendingScene = name;
			else LoadSceneNow(name);
		}

		internal static void LoadSceneNow(string name)
		{
			// A scene holds only what its builder in s_builders makes. A name with no builder
			// still clears the scene and leaves it empty, whereas Unity logs an error and keeps
			// the current scene.
			foreach (GameObject root in s_roots.ToArray())
				if (!root.m_dontDestroy && !root.m_destroyed && !root.m_asset) DestroyGameObject(root);
			s_scene = name ?? "";
			s_sceneLog.Add(s_scene);
			Action build;
			if (name != null && s_builders.TryGetValue(name, out build) && build != null) build();
		}

		// ---- the frame ----

		internal static void Step()
		{
			// A step runs Start, Update, coroutines, LateUpdate, end-of-frame coroutines, due
			// destroys and scene loads; unlike Unity's frame, it has no FixedUpdate, OnGUI,
			// physics or rendering.
			if (s_inFrame) throw new InvalidOperationException("Host.Step called inside a frame");
			s_inFrame = true;
			try
			{
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_destroyed || mb.m_started || !mb.m_onEnabled || !mb.m_go.IsLive) continue;
					mb.m_started = true;
					object r = Magic.Call(mb, "Start");
					if (r is IEnumerator e && !mb.m_destroyed) Scheduler.Start(mb, e, null);
				}
				RunAll("Update");
				Scheduler.RunFrame();
				RunAll("LateUpdate");
				Scheduler.RunEndOfFrame();
				RunDestroys();
				RunLoads();
			}
			finally
			{
				s_inFrame = false;
				s_frame++;
				Input.Clear();
			}
		}

		static void RunAll(string method)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_started && mb.m_onEnabled && mb.m_go.IsLive) Magic.Call(mb, method);
		}

		static void RunDestroys()
		{
			double now = Now + 1e-6;
			List<KeyValuePair<Object, double>> due = new List<KeyValuePair<Object, double>>();
			foreach (var d in s_destroys)
				if (d.Value <= now) due.Add(d);
			foreach (var d in due)
			{
				s_destroys.Remove(d);
				DestroyNow(d.Key);
			}
		}

		static void RunLoads()
		{
			string scene = s_pendingScene;
			s_pendingScene = null;
			if (scene != null) LoadSceneNow(scene);
			foreach (AsyncOperation op in s_loads.ToArray())
			{
				if (!op.allowSceneActivation || op.m_frame >= s_frame) continue;
				s_loads.Remove(op);
				op.m_progress = 1f;
				LoadSceneNow(op.m_scene);
			}
		}

		// ---- reset ----

		internal static void Reset()
		{
			foreach (GameObject go in s_tracked)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
			s_tracked.Clear();
			s_roots.Clear();
			s_behaviours.Clear();
			s_destroys.Clear();
			s_loads.Clear();
			s_pendingScene = null;
			Scheduler.Clear();
			s_frame = 0;
			s_inFrame = false;
			s_builders.Clear();
			s_scene = "";
			s_sceneLog.Clear();
			s_log.Clear();
			s_quit = false;
		}
	}

	// Unity's "magic" script methods, found by name (private or public, declared in the class or a base class)
	internal static class Magic
	{
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_cache.TryGetValue(key, out m)) return m;
			m = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition)
					{
						m = mi;
						break;
					}
				}
				if (m != null) break;
			}
			s_cache[key] = m;
			return m;
		}

		// calls the method once (virtual dispatch picks the override); an exception is logged as Unity does
		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static IEnumerator CallCoroutineMethod(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			try
			{
				return (IEnumerator)m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
