/*
 * Builds in code every object the game needs: a camera with a shaker, an escape handler, an
 * inactive holder of prefabs (one ray and three characters), and a GameManager wired to its
 * screens, players, start points and sounds. Build registers itself as the engine's scene loader,
 * so a level load empties the scene and runs Build again.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Builds in code what the scene and the prefabs held; art and sounds are blank named placeholders.
/// </summary>
public static class Scene {
	public static readonly Vector3 cameraRest = new Vector3(0, 5, -20);
	/// <summary>
	/// Ray objects go on this layer, and every character's deathMask is its bit, 1 &lt;&lt; 8 =
	/// 256.
	/// </summary>
	public const int rayLayer = 8;

	public static void Build() {
		Engine.sceneLoader = Build;
		CameraShaker shaker = Make("Camera", null, cameraRest).AddComponent<CameraShaker>();
		Make("Exit").AddComponent<ExitOnEsc>();

		// Prefabs sit under an inactive holder, so they never run.
		Transform prefabs = Make("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		GameObject rayObject = Make("Ray", prefabs);
		rayObject.layer = rayLayer;
		// The alpha fades from 1 at the line's start to 0 at its end.
		rayObject.AddComponent<LineRenderer>().colorGradient = new Gradient { alphaKeys = new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) } };
		Ray ray = rayObject.AddComponent<Ray>();

		GameManager m = Make("GameManager").AddComponent<GameManager>();
		m.introScreen = Make("Intro").transform;
		m.introScreenContent = Make("Intro content", m.introScreen);
		m.characterSelectionContent = Make("Selection");
		Transform selection = m.characterSelectionContent.transform;
		m.p1Head = Make("P1 head", selection).AddComponent<SpriteRenderer>();
		m.p2Head = Make("P2 head", selection).AddComponent<SpriteRenderer>();
		m.p1Selected = Make("P1 selected", selection);
		m.p2Selected = Make("P2 selected", selection);
		m.endSceneRoot = Make("End").transform;
		m.endHelmetWinner = Make("Winner", m.endSceneRoot).AddComponent<SpriteRenderer>();
		m.endHelmetLoser = Make("Loser", m.endSceneRoot).AddComponent<SpriteRenderer>();
		// All three characters share the one ray prefab. The order sets the default heads, Red for
		// player 1 and Green for player 2, as the tests expect.
		m.players = new[] { Player("Red", prefabs, ray), Player("Green", prefabs, ray), Player("Blue", prefabs, ray) };
		// The start points sit 20 apart on the floor, at x = -10 and x = 10.
		m.player1InitialPos = Make("P1 start", null, new Vector3(-10, 0, 0)).transform;
		m.player2InitialPos = Make("P2 start", null, new Vector3(10, 0, 0)).transform;
		m.end = m.gameObject.AddComponent<AudioSource>();
		m.endClip = new AudioClip { name = "end" };
		m.menuSnapshot = new AudioMixerSnapshot { name = "menu" };
		m.battleSnapshot = new AudioMixerSnapshot { name = "battle" };
		m.winSnapshot = new AudioMixerSnapshot { name = "win" };
		m.shaker = shaker;
	}

	static CharacterInfo Player(string name, Transform prefabs, Ray ray) {
		GameObject body = Make(name, prefabs);
		Character c = body.AddComponent<Character>();
		BoxCollider box = body.AddComponent<BoxCollider>();
		// A trigger, so the engine's overlap check pairs it with the ray's boxes. It is 1.5 wide
		// and 4 tall, centred on the body's origin, so it spans y from -2 to 2.
		box.isTrigger = true;
		box.size = new Vector3(1.5f, 4, 1);
		body.AddComponent<CharacterController>();
		c.characterVisual = Make("Visual", body.transform).transform;
		// The point sits under the visual, so flipping the visual's x scale moves it from x 0.5 to
		// -0.5 beside the body.
		c.shootPoint = Make("Shoot point", c.characterVisual, new Vector3(0.5f, 1, 0)).transform;
		c.chargeRoot = Make("Charge", body.transform);
		// Starts hidden; the tests expect it shown only while the ray recharges.
		c.chargeRoot.SetActive(false);
		c.jumpEmitter = body.AddComponent<AudioSource>();
		c.shootEmitter = body.AddComponent<AudioSource>();
		c.chargeEmitter = body.AddComponent<AudioSource>();
		c.jumpClip = new AudioClip { name = "jump" };
		c.shootClip = new AudioClip { name = "shoot" };
		c.chargeClip = new AudioClip { name = "charge" };
		c.rayPrefab = ray;
		c.rayTexture = new Texture2D { name = name + " ray" };
		c.deathMask = 1 << rayLayer;
		return new CharacterInfo { headOnSelectionWindow = new Sprite { name = name }, prefab = c };
	}

	/// <summary>
	/// The parent is set before the position, so the position is local to the parent; with no
	/// parent it is the world position.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, Vector3 position = default) {
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = position;
		return g;
	}
}
