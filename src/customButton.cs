/*
 * Forwards the sibling tk2dButton's down, up and press events to a customControl, tagged with this
 * button's id string. The tk2dButton must be on the same GameObject when Start runs.
 */
using UnityEngine;

public class customButton : MonoBehaviour {

	public customControl signalTo;
	public string id;
	void Start () {
		tk2dButton button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent+= registerPressEvent;
		button.ButtonDownEvent += registerDownEvent;
		button.ButtonUpEvent += registerUpEvent;
	}
	
	void registerDownEvent (tk2dButton but){
		signalTo.triggerDownEvent(id);
	}
	
	void registerUpEvent (tk2dButton but){
		signalTo.triggerUpEvent(id);
	}
	
	void registerPressEvent (tk2dButton but){
		signalTo.triggerPressEvent(id);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
