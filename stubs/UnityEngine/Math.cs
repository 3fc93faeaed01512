// A plain stand-in for the game engine, not the engine: vectors, rotations, numbers and attributes,
// with just the members that src/, the start and the tests call.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	// Held as the three axes it turns x, y and z into rather than as four numbers.
	public struct Quaternion {
		Vector3 right, up, forward;

		public static Quaternion identity => new Quaternion { right = new Vector3(1, 0, 0), up = Vector3.up, forward = new Vector3(0, 0, 1) };

		public static Quaternion LookRotation(Vector3 forward) {
			Vector3 f = forward.normalized, r = Vector3.Cross(Vector3.up, f).normalized;
			return new Quaternion { right = r, up = Vector3.Cross(f, r), forward = f };
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion {
			right = new Vector3(q.right.x, q.up.x, q.forward.x),
			up = new Vector3(q.right.y, q.up.y, q.forward.y),
			forward = new Vector3(q.right.z, q.up.z, q.forward.z)
		};

		public static Vector3 operator *(Quaternion q, Vector3 v) => q.right * v.x + q.up * v.y + q.forward * v.z;
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { right = a * b.right, up = a * b.up, forward = a * b.forward };
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		// Uniform in the unit ball.
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					var v = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
					if (v.magnitude <= 1) return v;
				}
			}
		}
	}

	public struct LayerMask {
		public int value;

		/// <summary>
		/// Only int to LayerMask converts here; Unity also converts a LayerMask back to int.
		/// </summary>
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored, so adding a component does not add the required one as Unity does;
		/// Scene adds the CharacterController itself.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}
}
