/*
 * Ends the level when anything enters this object's trigger by calling the game manager's
 * gameCompleteMenu, which itself ignores repeats. It also holds its own level-complete ad request,
 * with the same search-again-if-missing handling.
 */
using System.Collections;
using UnityEngine;

public class collisionDetection : MonoBehaviour {

	public GameObject gcPenal;
	public RCCCarControllerV2 carController;
	public GameObject mobileControllerCanvas;
	public GameManager gameManager;
	public GameObject admobObject;

	// Use this for initialization
	void Start () {
		admobObject = GameObject.FindGameObjectWithTag("adsObject");
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter (Collider other)
	{
		gameManager.gameCompleteMenu ();
	}

	public void ShowLevelCompleteAd()
	{
		if (admobObject != null) 
		{
			admobObject.SendMessage ("ShowAdsLevelComplete");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
	}

	public IEnumerator ShowGameCompleteAd() {
		yield return new WaitForSeconds(0.5f);
		ShowLevelCompleteAd();
	}

}
