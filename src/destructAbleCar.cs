/*
 * Swaps through a chain of damage models as collisions wear down a health pool; only the first
 * model starts active.
 */
using UnityEngine;

public class destructAbleCar : MonoBehaviour {

	public GameObject[] models;
	int modelQueue = 0;
	float phaseHealth, phaseHealthMax =40;
	float threshold = 2; //impact power threshold
	
	void Start () {
		for(int i=1;i < models.Length; i++){
			models[i].SetActive(false);
		}
		phaseHealth = phaseHealthMax;
	}
	
	void OnCollisionEnter(Collision col){
		float impactPower = col.relativeVelocity.magnitude;
		// Impacts below 2 units of relative speed do no damage. Example: hits of 15, 15 and 12
		// take health from 40 below zero and swap models.
		if(impactPower >= threshold){
			phaseHealth -= impactPower;
			if(phaseHealth <= 0){
				// At the last model, health still refills but no further swap happens.
				if(modelQueue < models.Length-1){
					models[modelQueue].SetActive(false);
					models[modelQueue+1].SetActive(true);
					modelQueue++;
				}
				phaseHealth = phaseHealthMax;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
