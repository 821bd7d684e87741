// Stand-in for the Unity engine (UnityEngine): the host API, the stand-in's only addition to Unity's API. It plays the part of the Unity player: resets the world, registers scenes and resources, runs frames, feeds input. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// Stand-in's host API: plays the part of the Unity player.
	public static class Host
	{
		/// <summary>
		/// Every frame lasts exactly this long, so time is frames times 0.02; Unity's frame time
		/// varies.
		/// </summary>
		public const float DeltaTime = 0.02f;

		// frames run since Reset
		public static int Frame { get { return Engine.s_frame; } }

		// empties the world (every object, DontDestroyOnLoad ones and prefabs too, are destroyed without script calls),
		// time and frame 0, input, logs, scene builders and resources cleared, Random re-seeded; dataPath null = the default
		public static void Reset(string dataPath = null)
		{
			Engine.Reset();
			EventSystem.Reset();
			Resources.Clear();
			Input.Clear();
			Input.s_mousePosition = Vector3.zero;
			Random.Reseed();
			Screen.Reset();
			Application.s_dataPath = dataPath ?? Application.DefaultDataPath;
		}

		// builder run when that scene loads
		public static void AddScene(string name, Action build)
		{
			Engine.s_builders[name] = build;
		}

		// what Resources.Load(path) returns for non-data assets (e.g. prefabs)
		public static void AddResource(string path, Object asset)
		{
			Resources.s_registered[path] = asset;
		}

		// name of the last loaded scene
		public static string Scene { get { return Engine.s_scene; } }

		// every scene loaded, in order
		public static List<string> SceneLog { get { return Engine.s_sceneLog; } }

		// Debug.Log / print lines (LogError lines start with "Error: ", exceptions thrown by scripts with "Exception: ")
		public static List<string> Log { get { return Engine.s_log; } }

		public static bool QuitRequested { get { return Engine.s_quit; } }

		// one frame: Start of new scripts, Update, coroutines, LateUpdate, end-of-frame coroutines, delayed destroys,
		// pending scene load; then Frame++, time += DeltaTime, input cleared
		public static void Step()
		{
			Engine.Step();
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Engine.Step();
		}

		// steps until done() is true; false if maxFrames ran out
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Engine.Step();
			}
			return done();
		}

		// makes go an asset: removed from the scene (no Find, no Update, survives scene loads), still usable with Instantiate
		public static void Prefab(GameObject go)
		{
			if (Object.IsNull(go)) throw new ArgumentNullException("go");
			if (go.m_transform.m_parent != null)
			{
				go.m_transform.m_parent.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
			}
			Engine.RemoveRoot(go);
			go.m_asset = true;
			Engine.SyncTree(go);
		}

		// Input.GetKeyUp(key) and Input.anyKeyDown are true during the next frame
		public static void KeyUp(KeyCode key)
		{
			Input.s_keysUp.Add(key);
		}

		// Input.GetMouseButtonDown(button) and Input.anyKeyDown are true during the next frame
		public static void MouseDown(int button)
		{
			Input.s_mouseDown.Add(button);
		}

		public static Vector3 MousePosition
		{
			get { return Input.s_mousePosition; }
			set { Input.s_mousePosition = value; }
		}
	}
}
