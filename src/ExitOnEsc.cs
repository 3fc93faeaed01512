using UnityEngine;

public class ExitOnEsc : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// R reloads scene index 0.
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.Quit();

		if (Input.GetKeyDown(KeyCode.R))
			Application.LoadLevel(0);
	
	}
}
