// Stand-in for the Unity engine: vectors, rotations, maths, random numbers and time.
// Not Unity's code; written from the calls that the game's scripts make.
using System;
using System.Globalization;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float this [int axis] {
			get { return axis == 0 ? x : axis == 1 ? y : z; }
			set {
				if (axis == 0) x = value;
				else if (axis == 1) y = value;
				else z = value;
			}
		}

		public float magnitude { get { return MathF.Sqrt (x * x + y * y + z * z); } }

		public Vector3 normalized { get { return magnitude > 1e-5f ? this / magnitude : zero; } }

		public static Vector3 Scale (Vector3 a, Vector3 b) {
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		/// <summary>Degrees, applied as Unity does: about Z, then X, then Y.</summary>
		public static Quaternion Euler (float x, float y, float z) {
			return About (Vector3.up, y) * About (Vector3.right, x) * About (Vector3.forward, z);
		}

		private static Quaternion About (Vector3 axis, float degrees) {
			float half = degrees * Mathf.Deg2Rad / 2;
			Vector3 v = axis * MathF.Sin (half);
			return new Quaternion (v.x, v.y, v.z, MathF.Cos (half));
		}

		/// <summary>The angles that Euler takes back, each from 0 to 360.</summary>
		public Vector3 eulerAngles {
			get {
				float sinX = Math.Clamp (2 * (w * x - y * z), -1f, 1f);
				return new Vector3 (Wrap (MathF.Asin (sinX)),
					Wrap (MathF.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
					Wrap (MathF.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
			}
		}

		private static float Wrap (float radians) {
			float degrees = radians * Mathf.Rad2Deg % 360;
			return degrees < 0 ? degrees + 360 : degrees;
		}

		public static Quaternion Inverse (Quaternion q) {
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (r.x, r.y, r.z);
		}
	}

	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180;
		public const float Rad2Deg = 180 / MathF.PI;

		public static int FloorToInt (float f) {
			return (int) MathF.Floor (f);
		}

		public static float Atan2 (float y, float x) {
			return MathF.Atan2 (y, x);
		}
	}

	/// <summary>Seeded once by the host with InitState, so the same input gives the same run.</summary>
	public static class Random {
		private static System.Random generator = new System.Random (0);

		public static void InitState (int seed) {
			generator = new System.Random (seed);
		}

		public static float Range (float min, float max) {
			return min + (float) generator.NextDouble () * (max - min);
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		/// <summary>The physics step: each frame runs as many as the time gone by holds, maybe none.</summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
	}
}
