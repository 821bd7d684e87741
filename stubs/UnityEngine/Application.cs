// Stand-in for the Unity engine (UnityEngine): Application (paths, scene loads, quit), Time, Input, Screen, Debug. Not Unity's code; written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_dataPath = DefaultDataPath;

		internal static string DefaultDataPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
		}

		public static string dataPath { get { return s_dataPath; } }

		public static string streamingAssetsPath { get { return s_dataPath + "/StreamingAssets"; } }

		public static void LoadLevel(string name)
		{
			// Outside a frame step the scene loads at once, and inside one it loads at the end of
			// that step; Unity waits for the next frame.
			Engine.RequestScene(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_scene = name;
			op.m_frame = Engine.s_inFrame ? Engine.s_frame : Engine.s_frame - 1;
			Engine.s_loads.Add(op);
			return op;
		}

		public static void Quit()
		{
			// Only sets Engine.s_quit, unlike Unity, which shuts the player down.
			Engine.s_quit = true;
		}
	}

	// a scene load: waits at progress 0.9 while allowSceneActivation is false
	public sealed class AsyncOperation
	{
		internal string m_scene;
		internal int m_frame;
		/// <summary>
		/// Progress is 0.9 from the start; Unity's climbs from 0.
		/// </summary>
		internal float m_progress = 0.9f;

		internal AsyncOperation()
		{
		}

		public bool allowSceneActivation { get; set; } = true;

		public float progress { get { return m_progress; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.DeltaTime; } }

		public static float time { get { return (float)Engine.Now; } }
	}

	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		Space = 32,
		RightControl = 305,
		LeftControl = 306,
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();
		internal static readonly HashSet<int> s_mouseDown = new HashSet<int>();
		internal static Vector3 s_mousePosition;

		/// <summary>
		/// Counts released keys and pressed mouse buttons, unlike Unity, which counts presses only.
		/// </summary>
		public static bool anyKeyDown { get { return s_keysUp.Count > 0 || s_mouseDown.Count > 0; } }

		public static bool GetKeyUp(KeyCode key)
		{
			return s_keysUp.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_mouseDown.Contains(button);
		}

		public static Vector3 mousePosition { get { return s_mousePosition; } }

		internal static void Clear()
		{
			s_keysUp.Clear();
			s_mouseDown.Clear();
		}
	}

	public static class Screen
	{
		internal static int s_width = 1280;
		internal static int s_height = 720;
		internal static bool s_fullScreen;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }

		public static bool fullScreen
		{
			get { return s_fullScreen; }
			set { s_fullScreen = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			s_width = width;
			s_height = height;
			s_fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			s_width = 1280;
			s_height = 720;
			s_fullScreen = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Write("Error: " + (message == null ? "Null" : message.ToString()));
		}

		internal static void LogException(Exception e)
		{
			Write("Exception: " + e);
		}

		static void Write(string line)
		{
			Console.WriteLine(line);
			Engine.s_log.Add(line);
		}
	}
}
