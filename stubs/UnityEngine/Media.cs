// A plain stand-in for the game engine's drawing and sound, not the engine: it keeps what would be
// drawn and prints what would be played, with just the members that src/, the start and the tests call.
using System;

namespace UnityEngine {
	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class Material : Object {
		public Texture mainTexture;
		internal LineRenderer owner;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public struct Color {
		public float r, g, b, a;

		public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
	}

	public struct GradientColorKey {
		public Color color;
		public float time;

		public GradientColorKey(Color color, float time) {
			this.color = color;
			this.time = time;
		}
	}

	public struct GradientAlphaKey {
		public float alpha, time;

		public GradientAlphaKey(float alpha, float time) {
			this.alpha = alpha;
			this.time = time;
		}
	}

	public enum GradientMode {
		Blend,
		Fixed
	}

	public class Gradient {
		GradientAlphaKey[] alphas = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		public GradientMode mode;

		// A copy: changing the returned keys does not change the gradient.
		public GradientAlphaKey[] alphaKeys {
			get => (GradientAlphaKey[])alphas.Clone();
			set => alphas = value;
		}
	}

	public class LineRenderer : Component {
		Material own;
		Vector3[] points = new Vector3[0];
		public float widthMultiplier = 1;
		public Gradient colorGradient = new Gradient();

		// Each renderer gets its own material, a copy of the one it was made with.
		public Material material {
			get {
				if (own?.owner != this) own = new Material { owner = this, mainTexture = own?.mainTexture };
				return own;
			}
		}

		public int numPositions {
			get => points.Length;
			set => Array.Resize(ref points, value);
		}

		public int GetPositions(Vector3[] positions) {
			Array.Copy(points, positions, Math.Min(points.Length, positions.Length));
			return points.Length;
		}

		public void SetPositions(Vector3[] positions) {
			points = (Vector3[])positions.Clone();
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip) {
			Console.WriteLine("sound: " + clip.name);
		}

		public void Stop() { }
	}
}

namespace UnityEngine.Audio {
	public class AudioMixerSnapshot : Object {
		public void TransitionTo(float timeToReach) {
			Console.WriteLine("mixer: " + name);
		}
	}
}
