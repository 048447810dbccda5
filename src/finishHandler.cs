/*
 * Times laps with a trigger the Player-tagged object leaves, and shows best and current lap on a
 * text mesh. The first exit starts the clock; each later exit ends a lap and restarts it. The best
 * time persists in PlayerPrefs.
 */
using UnityEngine;

public class finishHandler : MonoBehaviour {

	public float bestTime;
	float timeElapsed;
	bool isCounting =false;
	
	
	public tk2dTextMesh bestTimeTxt;
	// Use this for initialization
	void Start () {
		// -1 means no best yet; formatTime shows any non-positive time as zeros.
		bestTime = PlayerPrefs.GetFloat("bestTime",-1);
		updateText();
	}
	
	string formatTime(float time){
		if(time <= 0){
			return "00:00:00";	
		}
		
		// Example: 75.456 s gives 1 minute, 15 seconds, 45 hundredths, shown "01:15:45".
		int minutes = Mathf.FloorToInt(time/60);
		int seconds = Mathf.FloorToInt(time - minutes*60);
		int hundredths = Mathf.FloorToInt((time- minutes*60 - seconds)*100);
		
		string minString = minutes.ToString();
		string secString = seconds.ToString();
		string hundredthString = hundredths.ToString();
		
		if(minutes < 10)
			minString = "0"+minString;
		if(seconds < 10)
			secString = "0"+secString;
		if(hundredths < 10)
			hundredthString = "0"+hundredthString;
		return minString + ":" + secString + ":" + hundredthString;
	}
	void updateText(){
		bestTimeTxt.text = "Best Lap\n"+ formatTime(bestTime) +"\nCurrent Lap\n"+formatTime(timeElapsed);
	}
	
	void OnTriggerExit(Collider other) {
		if(other.CompareTag("Player")){
			if(isCounting){
				// A lap must beat the best, or there must be no best yet, and it must last at
				// least 60 seconds to be saved.
				if(timeElapsed <= bestTime || bestTime <= 0 ){
					if(timeElapsed >= 60){
						bestTime = timeElapsed;					
						PlayerPrefs.SetFloat("bestTime",bestTime);
					}
				}
				// The clock restarts on every completed lap, saved or not.
				timeElapsed = 0;
			}
			else
				isCounting = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isCounting){
			timeElapsed += Time.deltaTime;
			updateText();
		}
	}
}
