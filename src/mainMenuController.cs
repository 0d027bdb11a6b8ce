/*
 * Starts the main menu scene: it finds the ads object, keeps the screen awake, asks for an
 * interstitial to be cached, hides the loading screen after three seconds and requests the menu
 * ad. Buttons call the scene-loading and quit methods, and each ad method sends a named message to
 * the ads object.
 */
using UnityEngine;
using System.Collections;

public class mainMenuController : MonoBehaviour {

	public GameObject loadingScreen;
	public GameObject admobObject;

	// Use this for initialization
	void Start () {
		admobObject = GameObject.FindGameObjectWithTag("adsObject");
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		CacheAllAds ();
		showLoading ();
		ShowMainMenuAd ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Unlike the other scenes' version, this does not activate loadingScreen; it only hides it
	/// after 3 s, so it has an effect only if the screen is already showing.
	/// </summary>
	public void showLoading()
	{
		StartCoroutine("Delay");
	}

	IEnumerator Delay()
	{
		yield return new WaitForSeconds(3);
		loadingScreen.SetActive(false);
	}

	public void levelSelectionScene()
	{
		Application.LoadLevel ("sc_carLevelSelection");
	}

	public void settings()
	{
		Application.LoadLevel ("sc_settingsMenu");
	}

	public void quit()
	{
		Application.Quit ();
	}

	public void CacheAllAds()
	{
		// If the ads object was not found in Start, this call only searches again and sends
		// nothing, so the cache request is dropped.
		if (admobObject != null) 
		{
			admobObject.SendMessage ("CacheInterstitialNew");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
	}

	public void ShowMainMenuAd()
	{
		if (admobObject != null) 
		{
			admobObject.SendMessage ("ShowAdsMainMenu");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
	}
	
	public void ShowMoreGamesAd()
	{
		if (admobObject != null) 
		{
			admobObject.SendMessage ("Show_More_Apps");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
	}

	public void CacheStartupAd()
	{
		if (admobObject != null) 
		{
			admobObject.SendMessage ("CacheChartboostStartupAd");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
	}
	
	public void ShowStartupAd()
	{
		if (admobObject != null) 
		{
			admobObject.SendMessage ("ShowChartboostStartupAd");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
	}
}
