using UnityEngine;

/// <summary>
/// AI racer: a hard hit wrecks it once, with the crash view on the wreck, and after removeDelay
/// seconds the wreck leaves the race so its slot is refilled.
/// </summary>
public class AICarHandler : MonoBehaviour {

	public RacingGameKit.RGKCar.RGKCar_Engine engine;
	public float crashThreshold = 10; // impact power that wrecks the car
	public float removeDelay = 3;
	float removeTimer;
	bool crashed = false;
	
	void OnCollisionEnter(Collision col){
		if(!crashed && col.relativeVelocity.magnitude >= crashThreshold){
			crashed = true;
			engine.enabled = false;
			removeTimer = removeDelay;
			Main.GameControl.carDestroyed(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(crashed){
			removeTimer -= Time.deltaTime;
			if(removeTimer <= 0)
				Main.GameControl.unregister(this);
		}
	}
}
