/*
 * Jitters this object's local position around the spot recorded in Start. The offset is a random
 * point in the unit sphere scaled by ShakeAmount times a force. Each frame that force drops by
 * DecreaseFactor per second until it reaches zero, when the spot is restored. Shake starts or
 * renews a shake.
 */
using UnityEngine;
using System.Collections;

public class CameraShaker : MonoBehaviour {
	private float ShakeAmount; 				// The initial shake amount (how strongly it shakes)
	private float DecreaseFactor; 			// The intial decrease factor (how quickly the shake slows down)
	private float shakeForce; 		

	private Vector3 cameraPos;
	private IEnumerator ShakeCoroutine;

	private void Start() {
		cameraPos = transform.localPosition;
	}

	private void Update() {
		if (shakeForce > 0){
			// Skipped when deltaTime is zero, as while paused, so the shake neither moves nor
			// decays.
			if(Time.deltaTime > 0) {
				transform.localPosition = Random.insideUnitSphere * ShakeAmount * shakeForce + cameraPos;
				shakeForce -= Time.deltaTime * DecreaseFactor;
				if (shakeForce <= 0) {
					shakeForce = 0;
					transform.localPosition = cameraPos;
				}
			}
		}
	}

	public void Shake(float ShakeAmount, float DecreaseFactor, float shakeForce){
		if (this.shakeForce <= 0){
			this.shakeForce = shakeForce;
			this.DecreaseFactor = DecreaseFactor;
			this.ShakeAmount = ShakeAmount;
		} else {
			// Example: a running shake of amount 1 and decay 2, hit by Shake(0.5, 3, 1), gets
			// force 1, decay 3 and amount 1.
			this.shakeForce = shakeForce;
			if (this.DecreaseFactor < DecreaseFactor) this.DecreaseFactor = DecreaseFactor;
			if (this.ShakeAmount < ShakeAmount) this.ShakeAmount = ShakeAmount;
		}
	}

	private IEnumerator ShakeCam(float ShakeAmount, float DecreaseFactor, float shakeForce){
		while (shakeForce > 0 && Time.deltaTime > 0){
			transform.localPosition = Random.insideUnitSphere * ShakeAmount * shakeForce + cameraPos;
			shakeForce -= Time.deltaTime * DecreaseFactor;
			if (shakeForce <= 0) {
				shakeForce = 0;
				transform.localPosition = cameraPos;
			}
			yield return null;
		}
	}
}
