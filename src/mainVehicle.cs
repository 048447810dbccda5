/*
 * Runs collision feedback and queued explosions for the player vehicle. Qualifying impacts vibrate
 * and emit a short-lived spark at the first contact point. explosionTriggered queues explosions,
 * which Update releases one per half second around the car through Main.addExplosion.
 */
using UnityEngine;

public class mainVehicle : MonoBehaviour {

	float delay;
	int explosionNum;
	float explosionDelay = 0.5f;
	float threshold = 1; // impact threshold
	
	void Start () {
	}
	
	public void explosionTriggered(int num){
		// A delay of zero makes the first explosion fire on the next Update; a new call replaces
		// any queued count.
		explosionNum = num;
		delay = 0;
	}
	
	void OnCollisionEnter(Collision col){
		float impactPower = col.relativeVelocity.magnitude;
		if(impactPower >= threshold){
			Main.vibrate();
			// Sparks point against the car's velocity.
			Vector3 sparkDir = -rigidbody.velocity;
			// The vertical component is forced to at least +40, so sparks always tilt upward.
			sparkDir.y = Mathf.Max(40,Mathf.Abs(sparkDir.y));
			GameObject spark = (GameObject)Instantiate(Main.instance.spark,col.contacts[0].point ,Quaternion.LookRotation(sparkDir));
			Destroy(spark,0.3f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(explosionNum > 0){
			if(delay <= 0){
				// Each explosion lands 3 to 6 units ahead and up to 2 units to either side.
				Main.instance.addExplosion(transform.position + transform.forward * (3 + Random.value*3) + transform.right * (Random.value*4-2));
				explosionNum --;
				delay = explosionDelay;
			}
			else
				delay -= Time.deltaTime;
		}
	}
}
