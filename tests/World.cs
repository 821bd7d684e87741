using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: a new engine world on a temporary copy of the game's data, and the inspector's part (fields set by name).
static class World
{
	public static string Reset()
	{
		// Each call gets its own temporary folder, so tests never write into the built Assets or
		// into each other's copy.
		string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"), "Assets");
		CopyDir(Path.Combine(AppContext.BaseDirectory, "Assets"), dir);
		Host.Reset(dir);
		// Clears the cached static instance so a previous test's data is not reused.
		typeof(gameDatas).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return dir;
	}

	// the flow scenes as the player gives them, and the boot scene's RootManager (mode 0)
	public static void Boot()
	{
		Host.AddScene("RootManagerStart", () => new GameObject("RootManager").AddComponent<RootManagers.RootManager>().mode = 1);
		Host.AddScene("RootManagerEnd", () => new GameObject("RootManager").AddComponent<RootManagers.RootManager>().mode = 2);
		new GameObject("RootManager").AddComponent<RootManagers.RootManager>().mode = 0;
		Host.Run(100);
	}

	static void CopyDir(string from, string to)
	{
		Directory.CreateDirectory(to);
		// A missing source still yields an empty Assets folder rather than an exception.
		if (!Directory.Exists(from)) return;
		foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (var d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
	}

	static FieldInfo Field(Type t, string name)
	{
		// Walks base types because GetField does not return private fields declared on a base
		// class.
		for (; t != null; t = t.BaseType) {
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f;
		}
		throw new MissingFieldException(name);
	}

	// sets a field as the inspector would
	public static void Set(object o, string name, object value)
	{
		Field(o.GetType(), name).SetValue(o, value);
	}

	public static T Get<T>(object o, string name)
	{
		return (T)Field(o.GetType(), name).GetValue(o);
	}

	// a child object under parent, found by the path the scripts use
	public static GameObject Child(GameObject parent, string path)
	{
		GameObject go = parent;
		foreach (var part in path.Split('/')) {
			var t = go.transform.Find(part);
			// Missing path parts are created, so this never returns null.
			if (t == null) {
				var n = new GameObject(part);
				n.transform.SetParent(go.transform);
				t = n.transform;
			}
			go = t.gameObject;
		}
		return go;
	}
}
