/*
 * Both tests start from Host.Begin, then drive components by calling Host.Play and Engine.Step and
 * check camera shake offsets and keyboard key state after each call.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests {
	[Fact]
	public void ShakeMovesTheCameraAroundItsRestAndComesBack() {
		Host.Begin();
		Host.Play("1");
		CameraShaker shaker = Object.FindObjectOfType<CameraShaker>();
		Transform camera = shaker.transform;
		// With amount 2, every frame below must keep the camera within distance 2 of its rest
		// position.
		shaker.Shake(2, 1, 1);
		for (int i = 0; i < 30; i++) {
			Engine.Step(1 / 60f);
			Assert.InRange(Vector3.Distance(camera.localPosition, Scene.cameraRest), 0f, 2f);
		}
		// A weaker call during the shake resets the force but keeps amount 2 and decay 1.
		shaker.Shake(0.5f, 0.5f, 1);
		float farthest = 0;
		for (int i = 0; i < 20; i++) {
			Engine.Step(1 / 60f);
			farthest = System.Math.Max(farthest, Vector3.Distance(camera.localPosition, Scene.cameraRest));
		}
		// A peak offset above 0.5 shows the shake kept amount 2 rather than taking the weaker
		// call's 0.5.
		Assert.True(farthest > 0.5f);
		Host.Play("41");
		Assert.Equal(Scene.cameraRest, camera.localPosition);
		shaker.Shake(2, 1, 1);
		// A zero-length step after a new shake must leave the camera exactly at rest.
		Engine.Step(0);
		Assert.Equal(Scene.cameraRest, camera.localPosition);
	}

	[Fact]
	public void KeyboardKeysAreHeldEveryFrameAndDownOnlyOnTheFirst() {
		Host.Begin();
		InputKeyboard keyboard = new GameObject().AddComponent<InputKeyboard>();
		keyboard.jumpKey = KeyCode.Space;
		keyboard.shootKey = KeyCode.Return;
		Host.Play("1 Space");
		Assert.True(keyboard.checkKey(InputBase.keys.jump) && keyboard.checkKeyDown(InputBase.keys.jump));
		Assert.False(keyboard.checkKey(InputBase.keys.shoot) || keyboard.checkKeyDown(InputBase.keys.shoot));
		// Space is held across both calls, so it still reads as held but no longer as down.
		Host.Play("1 Space");
		Assert.True(keyboard.checkKey(InputBase.keys.jump));
		Assert.False(keyboard.checkKeyDown(InputBase.keys.jump));
	}
}
