// Stand-in for the Unity engine (not Unity's code): the value types and maths that the scripts use.
using System;

namespace UnityEngine
{
   [Serializable]
   public struct Vector2
   {
      public float x, y;

      public Vector2(float x, float y) { this.x = x; this.y = y; }

      public static Vector2 one { get { return new Vector2(1f, 1f); } }
      public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

      public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
      public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
      public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
      /// <summary>
      /// Unity prints each component with a fixed number of decimals, such as "(1.0, 2.0)". This
      /// stub uses .NET's default float format, so 1 prints as "1".
      /// </summary>
      public override string ToString() { return "(" + x + ", " + y + ")"; }
   }

   [Serializable]
   public struct Vector3
   {
      public float x, y, z;

      public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
      public Vector3(float x, float y) : this(x, y, 0f) { }

      public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
      public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
      public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
      public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
      public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
      public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
      public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

      public float sqrMagnitude { get { return x * x + y * y + z * z; } }
      public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
      public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

      public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
      public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
      public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
      public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
      public static Vector3 operator *(float d, Vector3 a) { return a * d; }
      public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
      public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
      public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
      public override bool Equals(object o) { return o is Vector3 v && this == v; }
      public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

      public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
      public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
      public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
      public static Vector3 Reflect(Vector3 v, Vector3 n) { return v - 2f * Dot(v, n) * n; }

      public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
      {
         t = Mathf.Clamp01(t);
         return a + (b - a) * t;
      }

      public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
      {
         Vector3 d = target - current;
         float m = d.magnitude;
         return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
      }

      /// <summary>
      /// As with Vector2, Unity prints fixed decimals here, while this stub uses .NET's default
      /// float format.
      /// </summary>
      public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
   }

   /// <summary>
   /// Unity's Quaternion defines Dot and the == and != operators, where == is true when the dot
   /// product is close to 1. This stub defines none of them, so two Quaternion values cannot be
   /// compared with ==.
   /// </summary>
   [Serializable]
   public struct Quaternion
   {
      public float x, y, z, w;

      public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

      public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

      public static Quaternion AngleAxis(float angle, Vector3 axis)
      {
         Vector3 n = axis.normalized;
         double h = angle * Math.PI / 360.0;
         float s = (float)Math.Sin(h);
         return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
      }

      /// <summary>Unity's order: around z, then x, then y.</summary>
      public static Quaternion Euler(float x, float y, float z)
      {
         return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
      }

      public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

      public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

      public Vector3 eulerAngles
      {
         get
         {
            // Rows of the rotation matrix R = Ry * Rx * Rz.
            float r02 = 2f * (x * z + w * y), r12 = 2f * (y * z - w * x), r22 = 1f - 2f * (x * x + y * y);
            float r10 = 2f * (x * y + w * z), r11 = 1f - 2f * (x * x + z * z);
            double ex = Math.Asin(Math.Max(-1f, Math.Min(1f, -r12)));
            double ey = Math.Atan2(r02, r22);
            double ez = Math.Atan2(r10, r11);
            return new Vector3(Deg(ex), Deg(ey), Deg(ez));
         }
      }

      private static float Deg(double radians)
      {
         float d = (float)(radians * 180.0 / Math.PI) % 360f;
         d = d < 0f ? d + 360f : d;
         return d >= 359.9999f ? 0f : d;
      }

      public static Quaternion operator *(Quaternion a, Quaternion b)
      {
         return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
      }

      public static Vector3 operator *(Quaternion q, Vector3 v)
      {
         Vector3 u = new Vector3(q.x, q.y, q.z);
         Vector3 t = 2f * Cross(u, v);
         return v + q.w * t + Cross(u, t);
      }

      private static Vector3 Cross(Vector3 a, Vector3 b)
      {
         return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
      }
   }

   [Serializable]
   public struct Color
   {
      public float r, g, b, a;

      public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

      public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
      public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
   }

   [Serializable]
   public struct Rect
   {
      public float x, y, width, height;

      public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
   }

   [Serializable]
   public struct Bounds
   {
      private Vector3 m_center, m_extents;

      public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

      public Vector3 center { get { return m_center; } set { m_center = value; } }
      public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
      public Vector3 extents { get { return m_extents; } }
      public Vector3 min { get { return m_center - m_extents; } }
      public Vector3 max { get { return m_center + m_extents; } }

      public bool Contains(Vector3 p)
      {
         Vector3 lo = min, hi = max;
         return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
      }

      public bool Intersects(Bounds b)
      {
         return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
      }

      /// <summary>Slab test: the distance along the ray to the box, when it meets it.</summary>
      internal bool IntersectRay(Ray ray, out float distance)
      {
         double tMin = 0.0, tMax = double.MaxValue;
         float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
         float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
         float[] lo = { min.x, min.y, min.z };
         float[] hi = { max.x, max.y, max.z };
         distance = 0f;
         for (int i = 0; i < 3; i++)
         {
            if (Math.Abs(d[i]) < 1e-9)
            {
               if (o[i] < lo[i] || o[i] > hi[i]) return false;
               continue;
            }
            double t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            if (tMin > tMax) return false;
         }
         distance = (float)tMin;
         return true;
      }
   }

   public struct Ray
   {
      public Vector3 origin;
      public Vector3 direction;

      public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

      public Vector3 GetPoint(float distance) { return origin + direction * distance; }
   }

   public struct RaycastHit
   {
      public Vector3 point { get; internal set; }
      public float distance { get; internal set; }
      public Collider collider { get; internal set; }
      public Transform transform { get { return collider == null ? null : collider.transform; } }
   }

   [Serializable]
   public struct LayerMask
   {
      [SerializeField] private int m_mask;

      public int value { get { return m_mask; } set { m_mask = value; } }
      public static implicit operator int(LayerMask mask) { return mask.m_mask; }
      public static implicit operator LayerMask(int mask) { return new LayerMask { m_mask = mask }; }
   }

   public static class Mathf
   {
      public const float Infinity = float.PositiveInfinity;

      public static float Abs(float f) { return Math.Abs(f); }
      public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
      public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
      public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
      public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
      public static float Min(float a, float b) { return a < b ? a : b; }
      public static float Max(float a, float b) { return a > b ? a : b; }
      public static int RoundToInt(float f) { return (int)Math.Round(f); }
   }

   public static class Random
   {
      internal static System.Random s_random = new System.Random();

      /// <summary>The maximum is excluded.</summary>
      public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }

      /// <summary>The maximum is included.</summary>
      public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
   }
}
