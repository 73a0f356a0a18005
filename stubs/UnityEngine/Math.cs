// Stand-in for the Unity engine's value types and math: Vector2, Vector3, Quaternion, Color, Rect,
// RectOffset, Resolution, Mathf and Random. Unity is not on this machine; this is a plain replacement.
using System;
using System.Globalization;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public void Set(float newX, float newY) {
            x = newX;
            y = newY;
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y) : this(x, y, 0) {
        }

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a) {
            return a * d;
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        /// <summary>
        /// Degrees, applied z, then x, then y, as in Unity.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) {
            return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        }

        static Quaternion Axis(float ax, float ay, float az, float degrees) {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red {
            get { return new Color(1, 0, 0); }
        }

        public static Color gray {
            get { return new Color(0.5f, 0.5f, 0.5f); }
        }

        public static Color white {
            get { return new Color(1, 1, 1); }
        }
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class RectOffset {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public struct Resolution {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Mathf {
        public static int Max(int a, int b) {
            return Math.Max(a, b);
        }

        public static int Min(int a, int b) {
            return Math.Min(a, b);
        }

        public static float Abs(float f) {
            return Math.Abs(f);
        }

        public static float Clamp(float value, float min, float max) {
            return value < min ? min : value > max ? max : value;
        }

        public static float Lerp(float a, float b, float t) {
            return a + (b - a) * Clamp(t, 0, 1);
        }

        public static int CeilToInt(float f) {
            return (int)Math.Ceiling(f);
        }
    }

    public static class Random {
        /// <summary>
        /// Seeded with 0 at load, so every run repeats one sequence, unlike Unity, which seeds its
        /// generator differently at each launch. It is System.Random, so a given seed yields other
        /// numbers than in Unity.
        /// </summary>
        static System.Random generator = new System.Random(0);

        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// [min, max); with the bounds swapped, (max, min], so Range(20, 5) gives 6..20.
        /// </summary>
        public static int Range(int min, int max) {
            if (min < max) {
                return generator.Next(min, max);
            }
            if (min > max) {
                return generator.Next(max + 1, min + 1);
            }
            return min;
        }

        /// <summary>
        /// Both bounds inclusive.
        /// </summary>
        public static float Range(float min, float max) {
            return min + (float)generator.NextDouble() * (max - min);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) {
            float h = Range(hueMin, hueMax) * 6;
            float s = Range(saturationMin, saturationMax);
            float v = Range(valueMin, valueMax);
            int sector = (int)Math.Floor(h) % 6;
            float f = h - (float)Math.Floor(h);
            float p = v * (1 - s);
            float q = v * (1 - s * f);
            float t = v * (1 - s * (1 - f));
            switch (sector) {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }
    }
}
