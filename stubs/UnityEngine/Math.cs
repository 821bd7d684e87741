// Stand-in for the Unity engine (UnityEngine): value types and math (Vector2, Vector3, Quaternion, Color, Rect, Mathf, Random). Not Unity's code; written from this project's calls.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	// holds Euler angles (degrees); enough for this project's rotations
	[Serializable]
	public struct Quaternion
	{
		internal Vector3 m_euler;

		public static Quaternion identity { get { return new Quaternion(); } }

		internal static Quaternion Euler(Vector3 euler)
		{
			Quaternion q = new Quaternion();
			q.m_euler = Normalize(euler);
			return q;
		}

		internal static Vector3 Normalize(Vector3 e)
		{
			return new Vector3(Angle(e.x), Angle(e.y), Angle(e.z));
		}

		static float Angle(float a)
		{
			a %= 360f;
			return a < 0f ? a + 360f : a;
		}

		// a turn about the z axis taking the direction of 'from' to that of 'to' (in the x-y plane)
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			double a = Math.Atan2(toDirection.y, toDirection.x) - Math.Atan2(fromDirection.y, fromDirection.x);
			return Euler(new Vector3(0f, 0f, (float)(a * 180.0 / Math.PI)));
		}
	}

	[Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	[Serializable]
	public struct Rect
	{
		float m_x, m_y, m_width, m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_width, m_height);
		}
	}

	public static class Mathf
	{
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Log10(float f) { return (float)Math.Log10(f); }

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float PingPong(float t, float length)
		{
			if (length <= 0f) return 0f;
			float m = t % (length * 2f);
			if (m < 0f) m += length * 2f;
			return length - Math.Abs(m - length);
		}

		internal static float Clamp01(float v)
		{
			return v < 0f ? 0f : (v > 1f ? 1f : v);
		}
	}

	public static class Random
	{
		/// <summary>
		/// Fixed seed, so every run gives the same numbers, where Unity seeds from the clock at
		/// startup.
		/// </summary>
		internal const int Seed = 12345;
		static System.Random s_rng = new System.Random(Seed);

		internal static void Reseed()
		{
			s_rng = new System.Random(Seed);
		}

		// max excluded
		public static int Range(int min, int max)
		{
			return min >= max ? min : s_rng.Next(min, max);
		}

		// max included
		public static float Range(float min, float max)
		{
			return min + (float)(s_rng.NextDouble() * (max - min));
		}
	}
}
