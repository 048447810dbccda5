using UnityEngine;

/// <summary>
/// Holds the race camera for the menu preview.
/// </summary>
public class mainmenuPreviewer : MonoBehaviour {

	public RacingGameKit.Race_Camera raceCam;
	
	void Start () {
	
	}
	
	float initAngle;

	// Update is called once per frame
	void Update () {
		
	}
}
