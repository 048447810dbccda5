using UnityEngine;

public class explosionTrigger : MonoBehaviour {

	public int numExplosion = 3;
	
	void Start () {
	
	}
	
	/// <summary>
	/// Any collider entering, not only the player, starts the player's explosion sequence.
	/// </summary>
	void OnTriggerEnter(Collider col){
		Debug.Log("collide");
		Main.instance.vehicle.explosionTriggered(numExplosion);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
