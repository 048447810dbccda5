/*
 * Takes screenshots with chosen objects hidden or revealed only for the captured frame. Start
 * lists the objects whose active state must flip: listed exclusions that are active and forced
 * inclusions that are inactive. capture only sets a flag; LateUpdate flips the listed objects and
 * requests the shot, and the next Update flips them back.
 */
using UnityEngine;
using System.Collections.Generic;
public class ScreenShooter : MonoBehaviour {

	public bool pauseEditor=false;
	
	bool recoverState = false;
	
	public GameObject[]		notIncluded;
	public GameObject[] 	forceIncluded;
	
	/// <summary>
	/// Built once in Start, so later activation changes to the listed objects are not reflected.
	/// </summary>
	List<GameObject>		toggleList = new List<GameObject>();
	
	bool doCapture = false;
	void Start () {
		for(int i=0;i < notIncluded.Length;i++){
			if(notIncluded[i].activeSelf == true) toggleList.Add(notIncluded[i]);			
		}
		for(int i=0;i < forceIncluded.Length;i++){
			if(forceIncluded[i].activeSelf == false) toggleList.Add(forceIncluded[i]);			
		}
	}
	
	public void capture(){
		doCapture = true;
	}
	
	void LateUpdate () {
		if(doCapture){
			doCapture = false;
			// Setting recoverState here means the following frame's Update undoes the toggle.
			recoverState = true;
			for(int i =0;i < toggleList.Count;i++){
				toggleList[i].SetActive(!toggleList[i].activeSelf);
			}
			// A random float in the name keeps successive screenshots from overwriting each other.
			string filename = "screen_shoot_" + UnityEngine.Random.value + ".jpg";
			Application.CaptureScreenshot(filename);
		}	
	}
	
	void Update(){
		if(recoverState){
			for(int i =0;i < toggleList.Count;i++){
				toggleList[i].SetActive(!toggleList[i].activeSelf);
			}
			recoverState = false;
		}
	}
}
