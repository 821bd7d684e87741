// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, find). Not Unity's code; written from this project's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal RectTransform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dying;			// being destroyed: no more callbacks but OnDestroy
		internal bool m_asset;			// root flag: a prefab asset, not in the scene
		internal bool m_dontDestroy;	// root flag: survives scene loads

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			Init(name);
			Engine.AddRoot(this);
		}

		// a GameObject outside the scene (clones before they are placed, hidden objects)
		internal GameObject(string name, bool inScene)
		{
			Init(name);
			if (inScene) Engine.AddRoot(this);
		}

		void Init(string name)
		{
			this.name = name;
			m_transform = new RectTransform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			Engine.Track(this);
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_go.m_activeSelf) return false;
				return true;
			}
		}

		internal GameObject Root
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null) t = t.m_parent;
				return t.m_go;
			}
		}

		// in the scene, active and not being destroyed: scripts run
		internal bool IsLive
		{
			get
			{
				if (m_destroyed) return false;
				Transform t = m_transform;
				while (true)
				{
					GameObject g = t.m_go;
					if (!g.m_activeSelf || g.m_dying) return false;
					if (t.m_parent == null) return !g.m_asset;
					t = t.m_parent;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			m_activeSelf = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T t) return t;
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			if (activeInHierarchy) Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list)
		{
			foreach (Component c in go.m_components)
				if (!c.m_destroyed && c is T t) list.Add(t);
			foreach (Transform child in go.m_transform.m_children)
				if (child.m_go.m_activeSelf && !child.m_go.m_destroyed) Collect(child.m_go, list);
		}

		// by name anywhere in the scene, or by a path ("a/b/c": "a" anywhere, "/a/b/c": "a" a root); active objects only
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string first = cut < 0 ? path : path.Substring(0, cut);
				string rest = cut < 0 ? "" : path.Substring(cut + 1);
				foreach (GameObject root in Engine.Roots())
				{
					GameObject g = name[0] == '/' ? (root.name == first && root.m_activeSelf ? root.m_transform.FindPath(rest, true)?.m_go : null)
						: FindActive(root, first, rest);
					if (g != null) return g;
				}
				return null;
			}
			foreach (GameObject root in Engine.Roots())
			{
				GameObject g = FindActive(root, name, "");
				if (g != null) return g;
			}
			return null;
		}

		static GameObject FindActive(GameObject go, string name, string rest)
		{
			if (!go.m_activeSelf) return null;
			if (go.name == name)
			{
				Transform t = go.m_transform.FindPath(rest, true);
				if (t != null) return t.m_go;
			}
			foreach (Transform child in go.m_transform.m_children)
			{
				GameObject g = FindActive(child.m_go, name, rest);
				if (g != null) return g;
			}
			return null;
		}
	}
}
