/*
 * Drives the car and level selection screen: buttons cycle a car index and a level id with
 * wrap-around, and levels beyond the stored maxUnlockLevel display as ?. startGame saves both
 * choices to PlayerPrefs for the level scene to read. Only one panel in penals is active at a
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class selectMenuController : MonoBehaviour {

	public GameObject[] penals, cars;
	public GameObject loadingScreen;
	public Text levelDisplayText; 
	private int levelid = 1, carid,maxUnlockedLevel;
	public int noOfLevels=10;
	// Use this for initialization
	void Start () {
		// Read once in Start, so a level unlocked later only shows after this scene reloads.
		maxUnlockedLevel = PlayerPrefs.GetInt ("maxUnlockLevel", 1);
        foreach(GameObject go in penals)
        {
            go.SetActive(false);
        }
        penals[0].SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showLoading()
	{
		loadingScreen.SetActive(true);
		StartCoroutine("Delay");
	}
	
	IEnumerator Delay()
	{
		yield return new WaitForSeconds(3);
		loadingScreen.SetActive(false);
	}

	public void showPenal (int index)
	{
		// Opening the panel named pnl_carSelection is refused while the chosen level is locked, so
		// a locked level cannot be started through it.
		if (penals [index].name == "pnl_carSelection" && levelid > maxUnlockedLevel) {
			return;
		}
		foreach (GameObject go in penals) {
			go.SetActive (false);
		}
		penals [index].SetActive (true);
	}

	public void nextCar()
	{
		carid++;
		if (carid > cars.Length - 1) {
			carid  = 0;
		}
		foreach(GameObject go in cars)
		{
			go.SetActive(false);
		}
		cars[carid].SetActive(true);
	}

	public void prevCar()
	{
		carid--;
		if (carid < 0) {
			carid  = cars.Length - 1;
		}
		foreach(GameObject go in cars)
		{
			go.SetActive(false);
		}
		cars[carid].SetActive(true);
	}

	public void nextLevel()
	{
		// Wraps within 1 to noOfLevels: with 10 levels, next from 10 gives 1 and prev from 1 gives
		// 10.
		levelid++;
		if (levelid > noOfLevels) {
			levelid = 1;
		}
		if (levelid > maxUnlockedLevel) {
			levelDisplayText.text = "?";
		} else {
			levelDisplayText.text = levelid.ToString ();
		}
	}

	public void prevLevel()
	{
		levelid--;
		if (levelid < 1) {
			levelid = noOfLevels;
		}
		if (levelid > maxUnlockedLevel) {
			levelDisplayText.text = "?";
		} else {
			levelDisplayText.text = levelid.ToString ();
		}
	}

	public void startGame()
	{
		showLoading ();
		PlayerPrefs.SetInt ("levelId", levelid);
		PlayerPrefs.SetInt ("carId", carid);
		PlayerPrefs.Save ();
		// Loads whichever scene follows this one in build order.
		Application.LoadLevel(Application.loadedLevel + 1);
	}

	public void SetControls(int id)
	{
		PlayerPrefs.SetInt ("controls", id);
		PlayerPrefs.Save ();
	}
}
