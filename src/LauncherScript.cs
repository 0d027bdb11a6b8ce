using UnityEngine;

public class LauncherScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The launcher immediately hands off to build index 1.
		Application.LoadLevel (1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
