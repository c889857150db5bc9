// Stand-in for the Unity engine, not Unity: the plain values, time, input and attributes that the scripts use.
namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 right => new(1, 0);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector4(Vector3 v) => new(v.x, v.y, v.z, 0);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Vector4
{
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}

/// <summary>
/// The default here is all zeros, not Unity's identity (0, 0, 0, 1).
/// </summary>
public struct Quaternion { public static Quaternion identity => default; }

public struct Color { public float r, g, b, a; }

public static class Mathf
{
    /// <summary>
    /// Math.Clamp throws when min is greater than max; Unity's Mathf.Clamp does not.
    /// </summary>
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static int Min(int a, int b) => Math.Min(a, b);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public static class Input
{
    public static Vector3 mousePosition { get; internal set; }
}

public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
public class ExecuteInEditMode : Attribute { }
public class SerializeField : Attribute { }
