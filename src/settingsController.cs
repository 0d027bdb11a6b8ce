using UnityEngine;

public class settingsController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void mainMenu()
	{
		Application.LoadLevel ("sc_mainMenu");
	}

	/// <summary>
	/// Uses the same "controls" key as the selection menu.
	/// </summary>
	public void SetControls(int id)
	{
		PlayerPrefs.SetInt ("controls", id);
		PlayerPrefs.Save ();
	}
}
