// Stand-in for the Unity engine's value types and static helpers that src/ uses.
#pragma warning disable 660, 661
namespace UnityEngine;

public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Compares exactly; Unity's == counts vectors as equal when they are only approximately so.
    /// </summary>
    public static bool operator ==(Vector2 a, Vector2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Vector2 a, Vector2 b)
    {
        return !(a == b);
    }
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public static readonly Vector3 zero = new Vector3(0, 0, 0);

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float magnitude
    {
        get { return System.MathF.Sqrt(x * x + y * y + z * z); }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Vector3 operator *(Vector3 a, float d)
    {
        return new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 toTarget = target - current;
        float distance = toTarget.magnitude;
        if (distance <= maxDistanceDelta || distance == 0)
        {
            return target;
        }
        return current + toTarget * (maxDistanceDelta / distance);
    }
}

public struct Quaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    // Rotation about y in degrees, 0 to 360.
    public float yaw
    {
        get
        {
            float degrees = System.MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
            return degrees < 0 ? degrees + 360 : degrees;
        }
    }

    // Unity's order: z, then x, then y.
    public static Quaternion Euler(float x, float y, float z)
    {
        float d = System.MathF.PI / 360;
        float cx = System.MathF.Cos(x * d), sx = System.MathF.Sin(x * d);
        float cy = System.MathF.Cos(y * d), sy = System.MathF.Sin(y * d);
        float cz = System.MathF.Cos(z * d), sz = System.MathF.Sin(z * d);
        return new Quaternion(
            sx * cy * cz + cx * sy * sz,
            cx * sy * cz - sx * cy * sz,
            cx * cy * sz - sx * sy * cz,
            cx * cy * cz + sx * sy * sz);
    }

    // Takes the shorter way and normalizes the result.
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = System.Math.Clamp(t, 0, 1);
        float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
        Quaternion q = new Quaternion(
            a.x + (sign * b.x - a.x) * t,
            a.y + (sign * b.y - a.y) * t,
            a.z + (sign * b.z - a.z) * t,
            a.w + (sign * b.w - a.w) * t);
        float length = System.MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
    }
}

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
}

public static class Mathf
{
    public const float Rad2Deg = 180 / System.MathF.PI;

    public static float Atan2(float y, float x)
    {
        return System.MathF.Atan2(y, x);
    }

    // Halves go to the even number, as in Unity.
    public static float Round(float f)
    {
        return System.MathF.Round(f, System.MidpointRounding.ToEven);
    }
}

public static class Random
{
    static System.Random generator = new System.Random();

    /// <summary>
    /// The seed feeds System.Random, so a given seed yields other numbers here than in Unity.
    /// </summary>
    public static void InitState(int seed)
    {
        generator = new System.Random(seed);
    }

    // Both ends included.
    public static float Range(float minInclusive, float maxInclusive)
    {
        return minInclusive + (maxInclusive - minInclusive) * generator.Next(0x1000001) / 0x1000000;
    }

    // The upper end excluded.
    public static int Range(int minInclusive, int maxExclusive)
    {
        return generator.Next(minInclusive, maxExclusive);
    }
}

public static class Time
{
    /// <summary>
    /// Every frame lasts the fixed step here, while Unity's deltaTime is the real length of the
    /// last frame.
    /// </summary>
    public static float deltaTime
    {
        get { return Engine.step; }
    }
}
