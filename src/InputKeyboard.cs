/*
 * Maps the four abstract actions to keys set on the component. Held keys are read through
 * Input.GetKey, and keys pressed this frame through Input.GetKeyDown.
 */
using UnityEngine;

public class InputKeyboard : InputBase {
	// Nombres de las teclas
	public KeyCode 
		jumpKey, 
		shootKey, 
		leftKey, 
		rightKey;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	override public bool checkKey(keys k) {
		switch(k) {
		case keys.left:
			return Input.GetKey(leftKey);
		case keys.right:
			return Input.GetKey(rightKey);
		case keys.jump:
			return Input.GetKey(jumpKey);
		case keys.shoot:
			return Input.GetKey(shootKey);
		}

		// Reached only for a value outside the four named actions, such as a cast integer, which
		// reads as not held.
		return false;
	}

	override public bool checkKeyDown(keys k) {
		switch(k) {
		case keys.left:
			return Input.GetKeyDown(leftKey);
		case keys.right:
			return Input.GetKeyDown(rightKey);
		case keys.jump:
			return Input.GetKeyDown(jumpKey);
		case keys.shoot:
			return Input.GetKeyDown(shootKey);
		}
		
		return false;
	}
}
