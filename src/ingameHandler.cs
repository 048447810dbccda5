/*
 * Every interstitialTime seconds of real time since startup, flags customControl to show an
 * interstitial advert.
 */
using UnityEngine;

public class ingameHandler : MonoBehaviour {

	float countdown;
	public float interstitialTime = 60;
	void Start () {
		countdown = interstitialTime;
	}
	
	void Update () {
		// Real time is used, so the crash slow-motion does not delay the advert.
		if(Time.realtimeSinceStartup >= countdown){
			customControl.showAdvert = true;
			countdown = Time.realtimeSinceStartup + interstitialTime;
		}
	}
}
