/*
 * Abstract source answering whether each of four game actions is held or newly pressed.
 */
using UnityEngine;

public abstract class InputBase : MonoBehaviour {
	public enum keys {
		left,
		right,
		jump,
		shoot
	}

	public abstract bool checkKey(keys k);
	public abstract bool checkKeyDown(keys k);

}
