// Stand-in for the ad plug-in on the tagged ads object: each request that the game sends is only
// printed as "ad: " and its name. No ads are served.
using UnityEngine;

public class AdsPlugin : MonoBehaviour
{
	static void Ad(string name) => System.Console.WriteLine("ad: " + name);

	public void CacheInterstitialNew() => Ad(nameof(CacheInterstitialNew));
	public void ShowAdsMainMenu() => Ad(nameof(ShowAdsMainMenu));
	public void ShowAdsLevelComplete() => Ad(nameof(ShowAdsLevelComplete));
	public void ShowAdsGameOver() => Ad(nameof(ShowAdsGameOver));
	public void Show_More_Apps() => Ad(nameof(Show_More_Apps));
	public void CacheChartboostStartupAd() => Ad(nameof(CacheChartboostStartupAd));
	public void ShowChartboostStartupAd() => Ad(nameof(ShowChartboostStartupAd));
}
