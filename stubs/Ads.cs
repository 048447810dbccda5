// Stand-in for the ad services and the HUD speedometer: no ad is fetched or drawn, each call is logged or counted.
using UnityEngine;

public class AVAdMobManager {
	public static AVAdMobManager Instance = new AVAdMobManager();
	public AVAdPositionConfiguration bannerPosition;
	public bool bannerShown, interstitialLoaded;
	public int interstitialsShown;

	public void SetBannerConfiguration(AVAdPositionConfiguration position) { bannerPosition = position; }
	public void ShowBanner() { bannerShown = true; }
	public void CreateAdMobInterstitials() { interstitialLoaded = true; }
	public bool IsAdMobInterstitialReady() => interstitialLoaded;

	public void ShowAbMobIntersitial() {
		interstitialsShown++;
		Debug.Log("interstitial shown");
	}
}

public class InHouseAds {
	public static InHouseAds instance = new InHouseAds();
	public void GetXMLFromServer() { Debug.Log("in-house ads: no ad server here"); }
}

public class DynamicAds : MonoBehaviour {
	public void refreshAdvert() { Debug.Log("dynamic ad refreshed"); }
}

public class MoreGamesPage : MonoBehaviour {
	public void init() { Debug.Log("more games page opened"); }
}

public enum AVInAppID { }

public class SpeedometerUI : MonoBehaviour { }
