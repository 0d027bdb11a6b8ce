/*
 * Runs one driving level: Start reads the chosen level and car from PlayerPrefs and startLevel
 * places and activates them, then Update counts the level's time down and shows the retry panel
 * when time runs out or the car drops too low. Buttons call the pause, restart, menu and
 * next-level methods, and gameCompleteMenu records progress. Time.timeScale is set to 0 behind
 * each panel and back to 1 before play resumes or a scene loads. Ads are requested by sending
 * messages to an object tagged adsObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	public GameObject gcPenal, pausePenal, retryPenal, loadingScreen,mobileGUI;
    public RCCCarCamera camController;
	public Text timeElapsed;
    public RCCCarControllerV2 carController;
    public GameObject[] cars;
    public GameObject[] levelsSPs;

    public GameObject vehicle;
	private int currentLevelId, currentCarId;
	/// <summary>
	/// remMin and remSec start above zero so the time-up test cannot pass on the first frame,
	/// before Update has computed them.
	/// </summary>
	private float startTime = 60f, timeLimit, remMin = 0.1f, remSec = 0.1f;
	private bool retry = false;
	public GameObject admobObject;

	// Use this for initialization
	void Start () {
		
        admobObject = GameObject.FindGameObjectWithTag("adsObject");
        if(gcPenal != null)
        {
            gcPenal.SetActive(false);
        }
        if(pausePenal != null)
        {
            pausePenal.SetActive(false);
        }
        if(retryPenal != null)
        {
            retryPenal.SetActive(false);
        }

        if(mobileGUI != null)
        {
            mobileGUI.SetActive(true);
        }


       
		currentLevelId = PlayerPrefs.GetInt("levelId");
		currentCarId = PlayerPrefs.GetInt("carId");

		startLevel(currentLevelId,currentCarId);

		Time.timeScale = 1;
		CacheAllAds ();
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
	// Update is called once per frame
	void Update () {
		
		// Falling below height 90 or reaching 0 : 0 fails the level; the retry flag makes the
		// panel, ad request and freeze happen only once.
		if (cars[currentCarId].transform.position.y < 90 || (remMin <= 0 && remSec <= 0)) {
			if (!retry) {
				retryPenal.SetActive (true);
				retry = true;
				StartCoroutine ("ShowLevelFailedAd");
				Time.timeScale = 0;
				return;
			}
		}
		// Remaining time is timeLimit + startTime - timeSinceLevelLoad; with startTime 90 and 75 s
		// gone, 15 remain and the label reads 0 : 15.
		remMin = Mathf.FloorToInt ((timeLimit + startTime - Time.timeSinceLevelLoad) / 60f); 
		remSec = Mathf.Floor ((timeLimit + startTime - Time.timeSinceLevelLoad) % 60); 
		timeElapsed.text = remMin + " : " + remSec; 
	}

	public void restart()
	{
		showLoading ();
		Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel); 
	}

	public void pauseGame ()
	{
		Time.timeScale = 0;
		pausePenal.SetActive(true);
	}

	public void continueGame()
	{
		Time.timeScale = 1;
		pausePenal.SetActive(false);
	}


	public void mainMenu()
	{
		Time.timeScale = 1;
        Application.LoadLevel("sc_mainMenu");
	}

    public void startLevel(int levelNo,int carId)
    {
        // A missing levelId key reads as 0 and falls back to level 1; spawn points are zero-based,
        // so level 3 uses levelsSPs[2].
        if (levelNo > levelsSPs.Length || levelNo < 1)
        {
            levelNo = 1;
        }
        if (carId >= cars.Length || carId < 0)
        {
            carId = 0;
        }

		// Levels 1 to 10 get fixed countdowns in seconds; any other valid level gets 120.
		switch(levelNo)
		{
		case 1:
			startTime = 90f;
			break;
		case 2:
			startTime = 100f;
			break;
		case 3:
			startTime = 130f;
			break;
		case 4:
			startTime = 130f;
			break;
		case 5:
			startTime = 160f;
			break;
		case 6:
			startTime = 160f;
			break;
		case 7:
			startTime = 160f;
			break;
		case 8:
			startTime = 180f;
			break;
		case 9:
			startTime = 180f;
			break;
		case 10:
			startTime = 180f;
			break;
		default:
			startTime = 120f;
			break;
		}
        vehicle.transform.position = levelsSPs[levelNo - 1].transform.position;
        vehicle.transform.rotation = levelsSPs[levelNo - 1].transform.rotation;

        // Only the chosen car stays active, and Update checks that same car's height.
        foreach (GameObject car in cars)
        {
            car.SetActive(false);
        }
        cars[carId].SetActive(true);
        camController.playerCar = cars[carId].transform;
   }

    public void gameCompleteMenu()
    {
        if(gcPenal != null)
        {
            // Repeat calls do nothing once the panel is up; maxUnlockLevel only rises, so
            // finishing level 2 with 4 already unlocked leaves it at 4.
            if(!gcPenal.activeSelf)
            {
                mobileGUI.SetActive(false);
                gcPenal.SetActive(true);
                StartCoroutine("ShowLevelCompleteAd");
                int maxUnlockedLevel = PlayerPrefs.GetInt("maxUnlockLevel", 1);
                if (maxUnlockedLevel < (currentLevelId + 1))
                {
                    PlayerPrefs.SetInt("maxUnlockLevel", (currentLevelId + 1));
                    PlayerPrefs.Save();
                }
                Time.timeScale = 0;
            }
        }
    }

	public void nextLevel()
	{
		showLoading ();
		// The reloaded scene's Start reads this id back; past levelsSPs.Length, startLevel falls
		// back to level 1.
		PlayerPrefs.SetInt ("levelId", (currentLevelId + 1));
		PlayerPrefs.SetInt ("carId", currentCarId);

		PlayerPrefs.Save ();
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel);
	}

	public void CacheAllAds()
	{
		// If the ads object is missing, this call only searches for it again and sends nothing.
		if (admobObject != null) 
		{
			admobObject.SendMessage ("CacheInterstitialNew");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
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

	public void ShowLevelFailedAd()
	{
		if (admobObject != null) 
		{
			admobObject.SendMessage ("ShowAdsGameOver");
		} 
		else 
		{
			admobObject = GameObject.FindGameObjectWithTag("adsObject");
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so while timeScale is 0 the ad waits until play resumes.
	/// </summary>
	public IEnumerator ShowGameCompleteAd() {
		yield return new WaitForSeconds(0.5f);
		ShowLevelCompleteAd();
	}

	public IEnumerator ShowGameOverAd() {
		yield return new WaitForSeconds(0.5f);
		ShowLevelFailedAd();
	}

	public IEnumerator LoadWithDelay_MainMenu() 
	{
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel (1);
	}

	public IEnumerator LoadWithDelay_NextLevel() 
	{
		yield return new WaitForSeconds (1.5f);
		// After scene index 5 it wraps to scene index 2.
		if (Application.loadedLevel != 5) {
			Application.LoadLevel (Application.loadedLevel + 1);
		}else {
			Application.LoadLevel (2);
		}
	}
	
	public IEnumerator LoadWithDelay_Restart() 
	{
		yield return new WaitForSeconds (1.5f);
		Application.LoadLevel (Application.loadedLevel);
	}
}
