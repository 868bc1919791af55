// Stand-in for the Unity engine, not Unity: the value types and maths that the game's scripts use.
using System;

namespace UnityEngine;

public struct Vector3
{
	public float x, y, z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);

	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => Normalize(this);
	/// <summary>
	/// Any index other than 0 or 1 gives z here, while Unity's indexer throws for an index outside
	/// 0 to 2.
	/// </summary>
	internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

	/// <summary>A vector too short to have a direction gives zero.</summary>
	public static Vector3 Normalize(Vector3 value) => value.magnitude > 1e-5f ? value / value.magnitude : zero;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

	public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	/// <summary>Degrees, turned about z, then x, then y.</summary>
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

	private static Quaternion AngleAxis(float degrees, Vector3 axis)
	{
		float half = degrees * MathF.PI / 360, sin = MathF.Sin(half);
		return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, MathF.Cos(half));
	}

	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Vector3 axis = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(axis, v) * 2;
		return v + t * q.w + Vector3.Cross(axis, t);
	}
}

/// <summary>Kept as the translation, rotation and scale it is made from, which is all that GUI.matrix is given.</summary>
public struct Matrix4x4
{
	private Vector3 translation, scale;
	private Quaternion rotation;

	public static Matrix4x4 identity => TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { translation = pos, rotation = q, scale = s };
	public Vector3 MultiplyPoint3x4(Vector3 point) => translation + rotation * new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z);
}

public struct Rect
{
	public float x, y, width, height;

	public Rect(float x, float y, float width, float height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public bool Contains(Vector3 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;

	/// <summary>
	/// This prints bare numbers with up to two decimals, while Unity's Rect.ToString labels each
	/// value, as in x: and width:.
	/// </summary>
	public override string ToString() => $"({x:0.##}, {y:0.##}, {width:0.##}, {height:0.##})";
}

public struct Color
{
	public float r, g, b, a;

	public Color(float r, float g, float b, float a)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	public static Color black => new Color(0, 0, 0, 1);
	public static Color red => new Color(1, 0, 0, 1);
	public static Color white => new Color(1, 1, 1, 1);

	public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
}

/// <summary>No layers are kept: a ray hits every solid box.</summary>
public struct LayerMask { }

public static class Mathf
{
	public static float Abs(float f) => MathF.Abs(f);
	public static float Sin(float f) => MathF.Sin(f);
	public static float Clamp(float value, float min, float max) => MathF.Max(min, MathF.Min(max, value));
	public static float Clamp01(float value) => Clamp(value, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
	public static int RoundToInt(float f) => (int)MathF.Round(f);
}
