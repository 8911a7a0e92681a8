// Working replacement for Unity.Mathematics: the float2, int2 and bool2 vectors and math functions src uses.
#pragma warning disable CS8981
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct bool2 : IEquatable<bool2>
    {
        public bool x;
        public bool y;

        public bool2(bool x, bool y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator bool2(bool value) => new bool2(value, value);
        public static bool2 operator !(bool2 value) => new bool2(!value.x, !value.y);
        public static bool2 operator &(bool2 a, bool2 b) => new bool2(a.x & b.x, a.y & b.y);
        public static bool2 operator |(bool2 a, bool2 b) => new bool2(a.x | b.x, a.y | b.y);
        public static bool2 operator ==(bool2 a, bool2 b) => new bool2(a.x == b.x, a.y == b.y);
        public static bool2 operator !=(bool2 a, bool2 b) => new bool2(a.x != b.x, a.y != b.y);

        public bool Equals(bool2 other) => x == other.x && y == other.y;
        public override bool Equals(object other) => other is bool2 value && Equals(value);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"bool2({x}, {y})";
    }

    [Serializable]
    public struct float2 : IEquatable<float2>
    {
        public float x;
        public float y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float2(float value)
        {
            x = value;
            y = value;
        }

        public static readonly float2 zero;

        public static implicit operator float2(float value) => new float2(value, value);
        public static implicit operator float2(UnityEngine.Vector2 value) => new float2(value.x, value.y);
        public static implicit operator UnityEngine.Vector2(float2 value) => new UnityEngine.Vector2(value.x, value.y);
        /// <summary>
        /// Explicit here, unlike Unity.Mathematics, where int2 converts to float2 implicitly, so
        /// code that assigns an int2 to a float2 without a cast compiles there but not against this
        /// stub.
        /// </summary>
        public static explicit operator float2(int2 value) => new float2(value.x, value.y);

        public static float2 operator +(float2 a, float2 b) => new float2(a.x + b.x, a.y + b.y);
        public static float2 operator -(float2 a, float2 b) => new float2(a.x - b.x, a.y - b.y);
        public static float2 operator *(float2 a, float2 b) => new float2(a.x * b.x, a.y * b.y);
        public static float2 operator /(float2 a, float2 b) => new float2(a.x / b.x, a.y / b.y);
        public static float2 operator -(float2 a) => new float2(-a.x, -a.y);
        public static bool2 operator <(float2 a, float2 b) => new bool2(a.x < b.x, a.y < b.y);
        public static bool2 operator >(float2 a, float2 b) => new bool2(a.x > b.x, a.y > b.y);
        public static bool2 operator <=(float2 a, float2 b) => new bool2(a.x <= b.x, a.y <= b.y);
        public static bool2 operator >=(float2 a, float2 b) => new bool2(a.x >= b.x, a.y >= b.y);
        public static bool2 operator ==(float2 a, float2 b) => new bool2(a.x == b.x, a.y == b.y);
        public static bool2 operator !=(float2 a, float2 b) => new bool2(a.x != b.x, a.y != b.y);

        public bool Equals(float2 other) => x == other.x && y == other.y;
        public override bool Equals(object other) => other is float2 value && Equals(value);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"float2({x}f, {y}f)";
    }

    [Serializable]
    public struct int2 : IEquatable<int2>
    {
        public int x;
        public int y;

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static readonly int2 zero;

        public static implicit operator int2(int value) => new int2(value, value);
        public static explicit operator int2(float2 value) => new int2((int)value.x, (int)value.y);

        public static int2 operator +(int2 a, int2 b) => new int2(a.x + b.x, a.y + b.y);
        public static int2 operator -(int2 a, int2 b) => new int2(a.x - b.x, a.y - b.y);
        public static int2 operator *(int2 a, int2 b) => new int2(a.x * b.x, a.y * b.y);
        public static int2 operator -(int2 a) => new int2(-a.x, -a.y);
        public static bool2 operator ==(int2 a, int2 b) => new bool2(a.x == b.x, a.y == b.y);
        public static bool2 operator !=(int2 a, int2 b) => new bool2(a.x != b.x, a.y != b.y);

        public bool Equals(int2 other) => x == other.x && y == other.y;
        public override bool Equals(object other) => other is int2 value && Equals(value);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"int2({x}, {y})";
    }

    public static class math
    {
        public const float PI = (float)Math.PI;

        public static float2 float2(float x, float y) => new float2(x, y);
        public static int2 int2(int x, int y) => new int2(x, y);
        public static int2 int2(int2 xy) => xy;
        public static int2 int2(float2 xy) => (int2)xy;
        public static bool2 bool2(bool x, bool y) => new bool2(x, y);

        /// <summary>
        /// Math.Abs throws OverflowException for int.MinValue, where Unity.Mathematics returns
        /// int.MinValue unchanged; the int2 overload below inherits this.
        /// </summary>
        public static int abs(int x) => Math.Abs(x);
        public static float abs(float x) => Math.Abs(x);
        public static float2 abs(float2 x) => new float2(Math.Abs(x.x), Math.Abs(x.y));
        public static int2 abs(int2 x) => new int2(Math.Abs(x.x), Math.Abs(x.y));

        // Sign is zero at zero, unlike Mathf.Sign.
        public static float sign(float x) => x > 0f ? 1f : x < 0f ? -1f : 0f;
        public static float2 sign(float2 x) => new float2(sign(x.x), sign(x.y));
        public static int sign(int x) => Math.Sign(x);

        public static int clamp(int x, int a, int b) => Math.Max(a, Math.Min(b, x));
        public static float clamp(float x, float a, float b) => Math.Max(a, Math.Min(b, x));
        public static float2 clamp(float2 x, float2 a, float2 b) => new float2(clamp(x.x, a.x, b.x), clamp(x.y, a.y, b.y));
        public static float saturate(float x) => clamp(x, 0f, 1f);

        public static float lerp(float x, float y, float s) => x + s * (y - x);
        public static float2 lerp(float2 x, float2 y, float s) => new float2(lerp(x.x, y.x, s), lerp(x.y, y.y, s));
        public static float unlerp(float a, float b, float x) => (x - a) / (b - a);

        /// <summary>
        /// With a NaN argument these differ from Unity.Mathematics, which returns x when y is NaN;
        /// here min(1f, NaN) tests 1 &lt; NaN, which is false, so it gives NaN.
        /// </summary>
        public static float min(float x, float y) => x < y ? x : y;
        public static float max(float x, float y) => x > y ? x : y;
        public static int min(int x, int y) => x < y ? x : y;
        public static int max(int x, int y) => x > y ? x : y;

        // select(a, b, c) is c ? b : a, per component.
        public static float select(float a, float b, bool c) => c ? b : a;
        public static int select(int a, int b, bool c) => c ? b : a;
        public static float2 select(float2 a, float2 b, bool2 c) => new float2(c.x ? b.x : a.x, c.y ? b.y : a.y);
        public static int2 select(int2 a, int2 b, bool2 c) => new int2(c.x ? b.x : a.x, c.y ? b.y : a.y);

        public static bool any(bool2 x) => x.x || x.y;
        public static bool all(bool2 x) => x.x && x.y;
    }
}
