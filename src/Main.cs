/*
 * Central scene singleton for one-shot audio, random explosion effects and explosion-driven camera
 * shake with vibration. Awake publishes the instance, which other scripts use to reach it and its
 * spark and vehicle references. addExplosion plays a sound and particle effect at the point, then
 * arms the shake state that Update consumes each frame until its timer runs out.
 */
using UnityEngine;

public class Main : MonoBehaviour {

	public static customControl GameControl;	
	/// <summary>
	/// Assigned in Awake, so scripts that read it from their own Start find it already set.
	/// </summary>
	public static Main instance;
	
	public AudioSource audio;
	public AudioClip[] explodeSounds;
	public AudioClip raceBlip;
	public AudioClip raceStart;
	
	public ParticleSystem[] explosions;
	public ParticleSystem smoke;
	
	public mainVehicle vehicle;
	public GameObject spark;
	public Camera cam;
	
	public Material[] materialList;
	
	// Use this for initialization
	void Start () {
		InHouseAds.instance.GetXMLFromServer();
		
	}
	
	void Awake(){
		instance = this;
	}
	
	static public void vibrate(){
		Handheld.Vibrate();
	}
	
	public void playSound(AudioClip clip, Vector3 pos){
		// Each call clones the audio prefab, so overlapping sounds each get their own source.
		AudioSource mySource = (AudioSource)Instantiate(audio, pos, Quaternion.identity);
		mySource.clip = clip;
		mySource.transform.position = pos;
		mySource.Play();
		// The clone is destroyed once the clip's length has passed, so it lives exactly as long as
		// the sound.
		Destroy(mySource.gameObject, mySource.clip.length);
	}
	
	public void addExplosion(Vector3 pos){
		playSound(explodeSounds[Random.Range(0,explodeSounds.Length)],pos);
	
		ParticleSystem expl = (ParticleSystem)Instantiate(	explosions[Random.Range(0,explosions.Length)],pos,Quaternion.identity);
		Destroy(expl.gameObject,expl.duration);
		
		float dist=  (vehicle.transform.position - pos).magnitude;	
		// Shake only fires within 170 units of the player vehicle: full strength up to 100, fading
		// linearly to zero at 170.
		if(dist < 170){			
			camShakeX = Random.value;
			camShakeY = Random.value;
			if(dist > 100){
				// Example: at distance 135, scale = 1 - 35/70 = 0.5, halving both random offsets.
				float scale = 1 - (dist-100) / 70;
				camShakeX *= scale;
				camShakeY *= scale;
			}
			camShakeTimer = 3;
		}
	}
	
	/// <summary>
	/// Shake offsets in camera-right and camera-up units, plus seconds of shake left; the timer is
	/// in scaled time.
	/// </summary>
	float camShakeX,camShakeY;
	float camShakeTimer;
	
	// Update is called once per frame
	void Update () {
		if(camShakeTimer > 0){
			// The offset is added on top of the camera's current position each frame.
			Vector3 pos = cam.transform.position + cam.transform.right*camShakeX + cam.transform.up*camShakeY; 
			cam.transform.position = pos;
			vibrate();
			// Flipping the sign and multiplying by 0.6 each frame gives a decaying back-and-forth:
			// 1, -0.6, 0.36, -0.216.
			camShakeX *= -0.6f;
			camShakeY *= -0.6f;	
			camShakeTimer -= Time.deltaTime;
		}
	}
}
