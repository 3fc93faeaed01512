/*
 * Plays whole scenes through Host.Begin and Host.Play, as typed lines would, then checks the state
 * of the GameManager, characters and rays. The engine's state is static, so every test starts with
 * Begin. Frame counts stand for time at 60 frames a second; for instance, 430 frames take the
 * intro through to the selection.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {
	static GameManager Manager => Object.FindObjectOfType<GameManager>();

	// Through the intro and the selection (Return accepts both) to the first frames of a match.
	static Character[] Match() {
		// 430 frames (about 7.2 s) reach the selection, and 245 more (about 4.1 s) run into the
		// match.
		Host.Begin();
		Host.Play("430");
		Host.Play("1 Return");
		Host.Play("245");
		return Object.FindObjectsOfType<Character>();
	}

	/// <summary>
	/// Single throws unless exactly one live ray starts at this character's shoot point.
	/// </summary>
	static Ray RayOf(Character c) => Object.FindObjectsOfType<Ray>().Single(r => r.initialPosition == c.shootPoint);

	static Vector3[] Points(Ray r) {
		LineRenderer line = r.GetComponent<LineRenderer>();
		var points = new Vector3[line.numPositions];
		line.GetPositions(points);
		return points;
	}

	static (string, string) EndHeads() => (Manager.endHelmetWinner.sprite.name, Manager.endHelmetLoser.sprite.name);

	[Fact]
	public void IntroSlidesDownWaitsThenShowsTheSelection() {
		Host.Begin();
		// 120 frames is 2 s, when the intro panel is expected between y 19 and 21 on its way down
		// to 0.
		Host.Play("120");
		GameManager m = Manager;
		Assert.True(m.introScreenContent.activeSelf);
		Assert.False(m.characterSelectionContent.activeSelf || m.endSceneRoot.gameObject.activeSelf);
		Assert.InRange(m.introScreen.position.y, 19f, 21f);
		Host.Play("310");
		Assert.Equal(0f, m.introScreen.position.y);
		Assert.False(m.introScreenContent.activeSelf);
		Assert.True(m.characterSelectionContent.activeSelf);
		Assert.Equal(("Red", "Green"), (m.p1Head.sprite.name, m.p2Head.sprite.name));
		Assert.False(m.p1Selected.activeSelf || m.p2Selected.activeSelf);
	}

	[Fact]
	public void SelectionStepsHeadsForwardAndAcceptsEachPlayer() {
		Host.Begin();
		Host.Play("430");
		GameManager m = Manager;
		Host.Play("1 Horizontal1=-1 Horizontal2=1");
		Host.Play("1");
		Host.Play("1 Horizontal1=1");
		Host.Play("31");
		Host.Play("1 Horizontal2=1");
		// P1 is expected on Green and P2 on Red. So the -1 on Horizontal1 stepped forward too, and
		// the press one frame after that step left no mark, while the press after 31 idle frames
		// counted.
		Assert.Equal(("Green", "Red"), (m.p1Head.sprite.name, m.p2Head.sprite.name));
		Host.Play("1 Jump1");
		Assert.True(m.p1Selected.activeSelf);
		Assert.False(m.p2Selected.activeSelf);
		Host.Play("31");
		Host.Play("1 Horizontal1=1");
		Assert.Equal("Green", m.p1Head.sprite.name);
		Host.Play("1 Jump2");
		Assert.True(m.p2Selected.activeSelf);
	}

	[Fact]
	public void MatchStartsWithBothChosenCharactersFacingEachOther() {
		Character[] c = Match();
		Assert.False(Manager.characterSelectionContent.activeSelf);
		Assert.Equal(40f, Manager.introScreen.position.y);
		Assert.Equal(("Red", new Vector3(-10, 0, 0), 1f), (c[0].name, c[0].transform.position, c[0].characterVisual.localScale.x));
		Assert.Equal(("Green", new Vector3(10, 0, 0), -1f), (c[1].name, c[1].transform.position, c[1].characterVisual.localScale.x));
		Assert.Equal(("Horizontal1", "Fire2"), (c[0].HorizontalInput, c[1].ShootInput));
		Ray r1 = RayOf(c[0]), r2 = RayOf(c[1]);
		// rayDir follows facing, the collider tag names the player, and the texture carries the
		// name Scene gave it, "Red ray".
		Assert.Equal((1f, "Player1", "Red ray"), (r1.rayDir, r1.colliderTag, r1.GetComponent<LineRenderer>().material.mainTexture.name));
		Assert.Equal((-1f, "Player2", "Green ray"), (r2.rayDir, r2.colliderTag, r2.GetComponent<LineRenderer>().material.mainTexture.name));
	}

	[Fact]
	public void RReloadsTheSceneAndEscapeQuits() {
		Host.Begin();
		Host.Play("430");
		GameManager before = Manager;
		Host.Play("1 R");
		// The load happens at the end of the R frame, so two fresh frames find a new GameManager
		// with the intro barely moved.
		Host.Play("2");
		Assert.NotSame(before, Manager);
		Assert.True(Manager.introScreenContent.activeSelf);
		Assert.InRange(Manager.introScreen.position.y, 39f, 40f);
		Host.Play("1 Escape");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void CharacterMovesTurnsJumpsAndHoldsStillWhileShooting() {
		Character p1 = Match()[0];
		Host.Play("30 Horizontal1=-1");
		Assert.True(p1.transform.position.x < -10);
		Assert.Equal((-1f, -1f), (p1.characterVisual.localScale.x, RayOf(p1).rayDir));
		float x = p1.transform.position.x;
		// While Aim1 is held, the character still moves right but keeps facing left.
		Host.Play("30 Horizontal1=1 Aim1");
		Assert.True(p1.transform.position.x > x);
		Assert.Equal(-1f, p1.characterVisual.localScale.x);
		Host.Play("1 Jump1");
		Assert.True(p1.transform.position.y > 0);
		// 1000 frames is ample time to land; the controller clamps to the floor, so y is exactly
		// 0.
		Host.Play("1000");
		Assert.Equal(0f, p1.transform.position.y);
		x = p1.transform.position.x;
		Host.Play("1 Fire1");
		Host.Play("20 Horizontal1=1");
		// One frame after firing, 20 frames of right input leave x unchanged.
		Assert.Equal(x, p1.transform.position.x);
	}

	[Fact]
	public void RayGrowsToItsMaximumAndRunsTheWayTheCharacterFaces() {
		Character[] c = Match();
		Ray r = RayOf(c[0]);
		float length = r.maxDrawDistance;
		Host.Play("60");
		// 60 frames, or 1 s, add 5, so the ray grows 5 units a second; the 2 is decimal places.
		Assert.Equal(length + 5, r.maxDrawDistance, 2);
		Host.Play("720");
		// 720 more frames, or 12 s, would add 60, but the length stops at 60.
		Assert.Equal(60f, r.maxDrawDistance);
		foreach (Character each in c) {
			Vector3[] points = Points(RayOf(each));
			Assert.Equal(each.shootPoint.position, points[0]);
			Assert.Equal(Math.Sign(each.characterVisual.localScale.x), Math.Sign(points[^1].x - points[0].x));
		}
	}

	[Fact]
	public void AimAxesChangeTheWaveWithinTheirBounds() {
		Ray r = RayOf(Match()[0]);
		// One second of each axis is expected to take Frequency to 0.9 and Amplitude to 1.1.
		Host.Play("60 Frequency1=-1 Amplitude1=1");
		Assert.Equal(0.9f, r.Frequency, 3);
		Assert.Equal(1.1f, r.Amplitude, 3);
		// Ten seconds down would pass 0.1, so this is the floor; the next steps check ceilings of
		// 1 and 10.
		Host.Play("600 Frequency1=-1");
		Assert.Equal(0.1f, r.Frequency);
		Host.Play("600 Frequency1=1");
		Assert.Equal(1f, r.Frequency);
		Host.Play("5400 Amplitude1=1");
		Assert.Equal(10f, r.Amplitude);
		// At amplitude 10, the highest point of the line lies between 9 and 10 above the shoot
		// point.
		Assert.InRange(Points(r).Max(p => p.y) - r.initialPosition.position.y, 9f, 10f);
		Host.Play("6000 Amplitude1=-1");
		Assert.Equal(0.1f, r.Amplitude);
	}

	[Fact]
	public void ShotFreezesTheLineWithCollidersThenCharges() {
		Character p1 = Match()[0];
		Ray r = RayOf(p1);
		LineRenderer line = r.GetComponent<LineRenderer>();
		Assert.Equal(r.lineWithOnAim, line.widthMultiplier);
		r.lineWidthOnShoot = 2;
		Host.Play("1 Fire1");
		Assert.Equal(2f, line.widthMultiplier);
		Vector3[] shot = Points(r);
		Transform colliders = r.transform.GetChild(0);
		Assert.True(r.IsShooting);
		// One box per segment, so a line of n points gets n - 1 colliders.
		Assert.Equal(shot.Length - 1, colliders.childCount);
		// Each box carries the shooter's tag and the ray layer that the characters' deathMask
		// holds.
		Assert.All(Enumerable.Range(0, colliders.childCount).Select(colliders.GetChild), box => Assert.Equal(("Player1", Scene.rayLayer), (box.gameObject.tag, box.gameObject.layer)));
		Host.Play("1");
		Assert.True(p1.chargeRoot.activeSelf);
		Assert.NotEqual(Scene.cameraRest, Object.FindObjectOfType<CameraShaker>().transform.localPosition);
		Host.Play("28 Frequency1=-1");
		// 28 frames with the frequency axis held leave the fired line unchanged.
		Assert.Equal(shot, Points(r));
		// The 30th frame after the shot, half a second in, ends it: the boxes are gone, the start
		// alpha is 0 and the aim width is back.
		Host.Play("2");
		Assert.False(r.IsShooting || r.Show);
		Assert.Equal(0, colliders.childCount);
		Assert.Equal((0f, r.lineWithOnAim), (line.colorGradient.alphaKeys[0].alpha, line.widthMultiplier));
		// Fire while charging does nothing.
		Host.Play("1 Fire1");
		Assert.False(r.IsShooting);
		Assert.True(p1.chargeRoot.activeSelf);
		// 155 more frames, about 2.6 s, make the ray ready again, regrown from the character's
		// minimum length.
		Host.Play("155");
		Assert.True(r.Show);
		Assert.False(p1.chargeRoot.activeSelf);
		Assert.InRange(r.maxDrawDistance, p1.minRayLength, p1.minRayLength + 1);
	}

	[Fact]
	public void HitEndsTheMatchAndASecondMatchCanBeWonByPlayerTwo() {
		Match();
		// 300 more frames (5 s) let the ray grow long enough for the next shot to reach player 2,
		// 20 units away.
		Host.Play("300");
		Host.Play("1 Fire1");
		Host.Play("1");
		Assert.True(Manager.endSceneRoot.gameObject.activeSelf);
		Assert.Equal(("Red", "Green"), EndHeads());
		Assert.Empty(Object.FindObjectsOfType<Ray>());
		Host.Play("62");
		Assert.Empty(Object.FindObjectsOfType<Character>());
		Host.Play("1 Return");
		Assert.True(Manager.characterSelectionContent.activeSelf);
		Assert.False(Manager.endSceneRoot.gameObject.activeSelf);
		Host.Play("1");
		Host.Play("1 Return");
		// The same 545 frames of match as the first round, this time for player 2 to fire.
		Host.Play("545");
		Host.Play("1 Fire2");
		Host.Play("1");
		Assert.Equal(("Green", "Red"), EndHeads());
	}

	[Fact]
	public void OwnRayNeverKillsAndASecondHitInTheSameFrameChangesNothing() {
		Match();
		// The short first shot crosses only its own body.
		Host.Play("1 Fire1");
		Host.Play("1");
		Assert.False(Manager.endSceneRoot.gameObject.activeSelf);
		Host.Play("600");
		// Both players fire in the same frame, after 10 s of growth.
		Host.Play("1 Fire1 Fire2");
		Host.Play("1");
		// Player 1's body is checked first, so its death stands and player 2's is ignored.
		Assert.Equal(("Green", "Red"), EndHeads());
	}
}
