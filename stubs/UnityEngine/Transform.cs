// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy, local and world values). Not Unity's code; written from this project's calls.
// World position is the sum of the parents' local positions; rotation and scale are not applied to it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Vector3 m_localEuler;
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		// keeps the world position, as Unity's SetParent(parent) does
		public void SetParent(Transform parent)
		{
			if (parent == m_parent || m_destroyed) return;
			if (parent != null && parent.IsChildOf(this)) throw new InvalidOperationException("SetParent: the new parent is a child of " + name);
			Vector3 pos = position;
			Vector3 euler = eulerAngles;
			if (m_parent != null) m_parent.m_children.Remove(this);
			else Engine.RemoveRoot(m_go);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			else Engine.AddRoot(m_go);
			position = pos;
			eulerAngles = euler;
			Engine.SyncTree(m_go);
		}

		// true for the parent itself too
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
				if (t == parent) return true;
			return false;
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = m_parent != null ? m_parent.m_children : null;
			// A root transform is left where it is. Unity reorders it among the scene's root
			// objects.
			if (list == null) return;
			list.Remove(this);
			if (index < 0) index = 0;
			if (index > list.Count) index = list.Count;
			list.Insert(index, this);
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		// a child path "a/b/c", inactive children included
		public Transform Find(string name)
		{
			return FindPath(name, false);
		}

		public Transform FindChild(string name)
		{
			return FindPath(name, false);
		}

		internal Transform FindPath(string path, bool activeOnly)
		{
			if (path == null) return null;
			if (path.Length == 0) return this;
			int cut = path.IndexOf('/');
			string first = cut < 0 ? path : path.Substring(0, cut);
			foreach (Transform child in m_children)
			{
				if (child.m_go.name != first || child.m_destroyed) continue;
				if (activeOnly && !child.m_go.m_activeSelf) continue;
				if (cut < 0) return child;
				Transform t = child.FindPath(path.Substring(cut + 1), activeOnly);
				if (t != null) return t;
			}
			return null;
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector3 position
		{
			get
			{
				Vector3 p = m_localPosition;
				for (Transform t = m_parent; t != null; t = t.m_parent) p = p + t.m_localPosition;
				return p;
			}
			set { m_localPosition = m_parent != null ? value - m_parent.position : value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localEuler; }
			set { m_localEuler = Quaternion.Normalize(value); }
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 e = m_localEuler;
				// World angles here are the plain sum of the local angles. Unity multiplies the
				// rotations, and that matches this sum only when every rotation turns about the
				// same single axis.
				for (Transform t = m_parent; t != null; t = t.m_parent) e = e + t.m_localEuler;
				return Quaternion.Normalize(e);
			}
			set { localEulerAngles = m_parent != null ? value - m_parent.eulerAngles : value; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(eulerAngles); }
			set { eulerAngles = value.m_euler; }
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localEulerAngles = m_localEuler + eulerAngles;
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		public Vector2 anchoredPosition
		{
			// This is just the local x and y. Unity measures anchoredPosition from the anchors, so
			// the two differ whenever the anchors and pivot don't line up with the parent's
			// origin.
			get { return new Vector2(m_localPosition.x, m_localPosition.y); }
			set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; }
		}

		public Rect rect
		{
			get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); }
		}
	}
}
