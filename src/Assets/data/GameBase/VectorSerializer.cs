/*
 * Serializable float-field copies of Vector2 and Vector3: they are built from a vector or from
 * numbers, zero by default, and toVector2 and toVector3 build a new struct from the stored fields.
 */
using UnityEngine;
using System;

/// <summary>
/// Vector2 構造体のSerializer
/// </summary>
[Serializable]
public class Vector2Serializer {
	public float x, y;

	public Vector2Serializer() {
		x = 0.0f; y = 0.0f;
	}

	public Vector2Serializer(float x, float y) {
		this.x = x; this.y = y;
	}
	public Vector2Serializer(Vector2 d) {
		this.x = d.x; this.y = d.y;
	}

	/// <summary>
	/// Vector2 is a struct, so changing the result leaves the fields unchanged.
	/// </summary>
	public Vector2 toVector2() {
		return new Vector2(x,y);
	}
}

/// <summary>
/// Vector3 構造体のSerializer
/// </summary>
[Serializable]
public class Vector3Serializer {
	public float x, y, z;

	public Vector3Serializer() {
		x = 0.0f; y = 0.0f; z = 0.0f;
	}

	public Vector3Serializer(float x, float y, float z) {
		this.x = x; this.y = y; this.z = z;
	}
	public Vector3Serializer(Vector3 d) {
		this.x = d.x; this.y = d.y; this.z = d.z;
	}

	public Vector3 toVector3() {
		return new Vector3(x,y,z);
	}
}
