// Stands in for the Unity engine: its maths, as far as the scripts use it.
namespace UnityEngine
{
    /// <summary>
    /// These vector record structs compare exactly, field by field, whereas Unity's == on Vector2
    /// and Vector3 treats vectors within a tiny distance as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new(0, 0);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public void Scale(Vector3 scale) => this = new(x * scale.x, y * scale.y, z * scale.z);

        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            float lengthA = a.magnitude, lengthB = b.magnitude;
            var angle = MathF.Acos(Mathf.Clamp((a.x * b.x + a.y * b.y + a.z * b.z) / (lengthA * lengthB), -1, 1));
            if (!(angle > 1e-4f))
            {
                return a + (b - a) * t;
            }
            var direction = (a * (MathF.Sin((1 - t) * angle) / lengthA) + b * (MathF.Sin(t * angle) / lengthB)) * (1 / MathF.Sin(angle));
            return direction * Mathf.Lerp(lengthA, lengthB, t);
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle / Mathf.Rad2Deg / 2;
            var v = axis * (MathF.Sin(half) / axis.magnitude);
            return new(v.x, v.y, v.z, MathF.Cos(half));
        }

        // The scripts look along the z axis only (2D): a turn about forward that brings the y axis onto upwards.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => AngleAxis(Mathf.Atan2(-upwards.x, upwards.y) * Mathf.Rad2Deg, forward);

        public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(axis, v) * 2;
            return v + t * q.w + Vector3.Cross(axis, t);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public static float Min(float a, float b) => MathF.Min(a, b);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        private static readonly System.Random _random = new();
        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => Mathf.Lerp(minInclusive, maxInclusive, _random.Next(0x1000001) / (float)0x1000000);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color magenta => new(1, 0, 1);
        public static Color red => new(1, 0, 0);
        public static Color green => new(0, 1, 0);
        public static Color cyan => new(0, 1, 1);
        public static Color yellow => new(1, 0.92f, 0.016f);
    }
}
