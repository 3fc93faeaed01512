// A plain stand-in for the game engine's physics, not the engine: boxes that touch and a character
// on a flat floor at y = 0, with just the members that src/, the start and the tests call.
using System;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public bool isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;

		// The box's 8 corners through its transform, taken as an axis-aligned box.
		internal bool Overlaps(BoxCollider other) {
			Vector3[] a = Corners(), b = other.Corners();
			Func<Func<Vector3, float>, bool> axis = f => a.Max(f) >= b.Min(f) && b.Max(f) >= a.Min(f);
			return axis(v => v.x) && axis(v => v.y) && axis(v => v.z);
		}

		Vector3[] Corners() {
			return Enumerable.Range(0, 8).Select(i => transform.TransformPoint(Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i >> 1 & 1) * 2 - 1, (i >> 2 & 1) * 2 - 1)))).ToArray();
		}
	}

	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }

		// A move that would end below the floor ends on it.
		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) p.y = 0;
			transform.position = p;
		}
	}
}
