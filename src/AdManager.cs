/*
 * Keeps one persistent ad object and shows interstitials no more often than every 90 seconds plus
 * an adjustable extra; calls made before CreateAdManager do nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {
	public const float MinInterstitialDelay = 90f;

	public static float InterstitialDelayAdjust;

	private static AdManager instance;

	private float nextInterstitialTime;

	public static void CreateAdManager() {
		if (instance != null) return;
		instance = new GameObject("_AdManager").AddComponent<AdManager>();
		DontDestroyOnLoad(instance.gameObject);
		Advertisement.Initialize(Constants.UNITY_ADS_ID_ANDROID, false);
	}

	public static void showInterstitial() {
		if (instance != null) instance.showAd();
	}

	void showAd() {
		if (!GameGlobal.hasAds || Time.realtimeSinceStartup < nextInterstitialTime || !Advertisement.IsReady()) return;
		// Real time ignores time scale; with an adjust of 30, the next ad waits at least 120
		// seconds.
		nextInterstitialTime = Time.realtimeSinceStartup + MinInterstitialDelay + InterstitialDelayAdjust;
		Advertisement.Show();
	}
}
