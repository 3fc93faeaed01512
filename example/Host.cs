/*
 * Runs the game from typed lines. Begin empties the engine and builds the scene, and Play replaces
 * the held inputs and steps that many frames of 1/60 s. Screen reads the GameManager, every
 * character, its ray and the camera into text, and the tests drive the game through the same Begin
 * and Play.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the scene, runs frames of 1/60 s from typed lines
/// "&lt;frames&gt; &lt;name&gt;[=&lt;value&gt;] ..." and prints what the screen shows after each.
/// </summary>
public static class Host {
	public static int Main() {
		// Fixes number formats so Screen prints 0.50, not 0,50, on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Begin();
		// Stops at the end of input or once Application.Quit has set quitRequested.
		for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;) {
			if (line.Trim() == "") continue;
			Console.WriteLine(Play(line) ? Screen() : "cannot read: " + line);
		}
		return 0;
	}

	public static void Begin() {
		Engine.Clear();
		Application.quitRequested = false;
		Input.held = new Dictionary<string, float>();
		// A frame on the empty scene lets Input snapshot the cleared map, so a key held on the
		// next line counts as newly pressed. Engine.Clear does not reset time, so Time.time runs
		// on across Begin calls.
		Engine.Step(0);
		Scene.Build();
	}

	// Holds the named axes, buttons and keys for that many frames; false when the line can't be read.
	public static bool Play(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var held = new Dictionary<string, float>();
		// For "30 Horizontal1=-1", frames is 30 and Horizontal1 is held at -1; a bare name such as
		// Jump1 is held at 1.
		if (!int.TryParse(words[0], out int frames) || frames < 0) return false;
		foreach (string[] pair in words.Skip(1).Select(w => w.Split('='))) {
			float value = 1;
			// Rejects "a=b=c", an empty name such as "=1", and a value that is not a number.
			if (pair.Length > 2 || pair[0] == "" || pair.Length == 2 && !float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
			held[pair[0]] = value;
		}
		// The whole map is replaced, so any name not on this line is released.
		Input.held = held;
		for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Step(1 / 60f);
		return true;
	}

	public static string Screen() {
		var m = UnityEngine.Object.FindObjectOfType<GameManager>();
		var screens = new[] { (m.introScreenContent, "intro"), (m.characterSelectionContent, "selection"), (m.endSceneRoot.gameObject, "end screen") };
		string shown = string.Join(", ", screens.Where(s => s.Item1.activeSelf).Select(s => s.Item2));
		string text = $"t={Time.time:F2}s screen: {(shown == "" ? "match" : shown)}, intro panel at +{m.introScreen.position.y:F2}";
		if (m.characterSelectionContent.activeSelf)
			text += $"\nheads: P1 {m.p1Head.sprite?.name}{(m.p1Selected.activeSelf ? " (selected)" : "")}, P2 {m.p2Head.sprite?.name}{(m.p2Selected.activeSelf ? " (selected)" : "")}";
		if (m.endSceneRoot.gameObject.activeSelf)
			text += $"\nwinner {m.endHelmetWinner.sprite?.name}, loser {m.endHelmetLoser.sprite?.name}";
		foreach (Character c in UnityEngine.Object.FindObjectsOfType<Character>()) {
			// The player number is the last character of the jump axis name, so "Jump1" gives 1;
			// facing follows the sign of the visual's x scale.
			text += $"\nP{c.JumpInput.Last()} {c.name} at {c.transform.position} facing {(c.characterVisual.localScale.x > 0 ? "right" : "left")}";
			Ray r = UnityEngine.Object.FindObjectsOfType<Ray>().FirstOrDefault(x => x.initialPosition == c.shootPoint);
			if (r != null)
				text += $", ray length {r.maxDrawDistance:F2} frequency {r.Frequency:F2} amplitude {r.Amplitude:F2} "
					+ (r.IsShooting ? $"shooting with {r.transform.GetChild(0).childCount} colliders" : r.Show ? "ready" : "charging");
		}
		// The camera's displacement from where Scene placed it; this is zero unless something has
		// moved it.
		return text + $"\ncamera offset {UnityEngine.Object.FindObjectOfType<CameraShaker>().transform.localPosition - Scene.cameraRest}";
	}
}
