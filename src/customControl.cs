/*
 * Drives the player car from on-screen buttons or tilt, runs the start-light countdown and spawns
 * and resets the AI opponents. Buttons report string ids to the three trigger methods, which only
 * set flags, timers or screen states. Update turns the flags into throttle, brake and steering
 * each frame, ticks the countdown, spawns queued racers on a delay and handles the crash
 * slow-motion camera. Start registers this object as Main.GameControl and records the car's start
 * pose for the FlipCar reset.
 */
using UnityEngine;
using System.Collections.Generic;
public class customControl : MonoBehaviour {
	
	public RacingGameKit.RGKCar.RGKCar_Engine myCar;
	public RacingGameKit.Race_Camera raceCam;
	public GameObject brakeLight, reverseLight, controls, mainMenu,splashScreen,controlScreen, steeringWheel,homeBut;
	public RacingGameKit.RGKCar.CarControllers.RGKCar_C2_FreeDrive freeDrive;
	public SpeedometerUI speedoMeter;
	public AICarHandler otherCar;
	public RacingGameKit.SpawnPointItem[] spawnObjects;
	public ScreenShooter screenShot;
	public RacingGameKit.Race_Manager raceManager;
	public GameObject startSign, startRed,startYellow,startGreen, rearMirror;
	public float[] delayTimer;
	public tk2dCameraAnchor advertAnchor;
	public DynamicAds dynamicAd;
	public MoreGamesPage moreGamesPage;
	
	public static bool showAdvert = true;
	
	List<AICarHandler> carList = new List<AICarHandler>() ;
	
	/// <summary>
	/// Total opponents per race; numRacer counts how many of these are still to be spawned.
	/// </summary>
	int maxRacer = 13;
	
	
	
	float followTimer;
	GameObject crashedCar;
	
	
	// Use this for initialization
	void Start () {
		Main.GameControl = this;
		// Saved so FlipCar can return the car to this exact pose.
		initPos = myCar.transform.position;
		initRot = myCar.transform.rotation;
		mainMenu.SetActive(true);
		controls.SetActive(false);
		splashScreen.SetActive(true);
		controlScreen.SetActive(false);
		rearMirror.SetActive(false);
		homeBut.SetActive(false);
		// initializeRacer spawns three cars immediately, leaving ten to arrive on the spawn delay.
		numRacer = maxRacer;
		initializeRacer();
		
		//initialize ad here
		speedoMeter.enabled = false;
		freeDrive.enabled = false;
		AVAdMobManager.Instance.SetBannerConfiguration(AVAdPositionConfiguration.eAdConfigTopCenter);
			AVAdMobManager.Instance.ShowBanner();
			AVAdMobManager.Instance.CreateAdMobInterstitials();
		
	}
	
	/// <summary>
	/// Resets the delay schedule to its first entry and makes the first queued racer wait four
	/// seconds.
	/// </summary>
	void initializeRacer(){
		delayedRacer = 0;
		int initRacer = 3;
		startDelay = 4;
		for(int i=initRacer;i >0;i--){
			spawnCar();
		}
	}
	
	int spawnSlot;
	int numRacer;
	int delayedRacer;
	
	/// <summary>
	/// Destroying a car gives its slot back to numRacer, so Update spawns a replacement later.
	/// </summary>
	public void unregister(AICarHandler AiCar){
		carList.Remove(AiCar);
		Destroy(AiCar.gameObject);
		numRacer++;
	}
	
	/// <summary>
	/// float.MaxValue keeps the car held by the handbrake and AI engines off until initCountDown
	/// sets a real three-second count.
	/// </summary>
	float countDown = float.MaxValue;
	
	
	bool accel, brake, steerLeft, steerRight, useMirror, useTilt;
	float useNitro;
	
	float targetSteer;
	Vector3 initPos;
	Quaternion initRot;
	
	
	public void triggerDownEvent(string butID){
		Debug.Log(butID);
		switch(butID){
			case "Accel":
			// Accel drops any negative throttle and Brake any positive one, so Update's blend
			// starts from zero. Example: throttle -0.4 becomes 0.
			myCar.throttle = Mathf.Max(0,myCar.throttle);
			accel = true;			
			break;
			case "Brake":
			myCar.throttle = Mathf.Min(0,myCar.throttle);
			brake = true;
			break;
			case "Steer Left":
			steerLeft = true;
			break;
			case "Steer Right":
			steerRight = true;
			break;
			case "Mirror":
			useMirror = true;
			break;
			case "screenshot":
			screenShot.capture();
			break;
		}
	}
	public void triggerUpEvent(string butID){
		switch(butID){
			case "Accel":
			accel = false;			
			break;
			case "Brake":
			brake = false;
			break;
			case "Steer Left":
			steerLeft = false;
			break;
			case "Steer Right":
			steerRight = false;
			break;
			case "Mirror":
			useMirror = false;
			break;
		}
	}
	
	
	/// <summary>
	/// Shows the start sign with every lamp off; Update lights red at 2, yellow at 1 and green at
	/// 0.
	/// </summary>
	void initCountDown(){
		startSign.SetActive(true);
		startRed.SetActive(false);
		startYellow.SetActive(false);
		startGreen.SetActive(false);
		countDown = 3;
	}
	
	public void carDestroyed(GameObject _crashedCar){
		// Update re-enables the camera and restores normal time when followTimer expires.
		Time.timeScale = 0.2f;
		raceCam.camera.fieldOfView = 70f;
		raceCam.enabled = false;
		crashedCar = _crashedCar;
		// followTimer falls by scaled deltaTime, so at timeScale 0.2 these 0.33 s last about 1.65
		// real seconds.
		followTimer = .33f;
		Debug.Log("init crash");
	}
	
	float startDelay = 6;
	
	public void triggerPressEvent(string butID){
		switch(butID){
			case "FlipCar":
			// Restores the start pose, zeroes motion and nitro and restarts the countdown;
			// resetGame then makes Update rebuild the AI field.
			myCar.transform.rotation = initRot;
			myCar.transform.position = initPos;
			myCar.GearAuto = "N";
			myCar.rigidbody.velocity = Vector3.zero;
			myCar.rigidbody.angularVelocity = Vector3.zero;
			initCountDown();
			targetSteer = 0;
			useNitro = 0;
			myCar.UseNitro = false;
			// Reset opponents reuse spawn points from the first slot.
			spawnSlot = 0;
			resetGame = true;
			break;
			case "Camera":
			raceCam.ChangeCamera();
			break;
			case "nos":
			useNitro = 2.5f;
			break;
			case "keypad":
			useTilt = false;
			// Both input modes fall through to the "init" case to start the race.
			triggerPressEvent("init");
			break;
			case "tilt":
			useTilt = true;			
			triggerPressEvent("init");
			break;
			case "Startgame":
			dynamicAd.refreshAdvert();
			advertAnchor.AnchorPoint = tk2dBaseSprite.Anchor.LowerCenter;
			homeBut.SetActive(true);
			splashScreen.SetActive(false);
			controlScreen.SetActive(true);		
			break;
			case "initMenu":			
			dynamicAd.refreshAdvert();
			advertAnchor.AnchorPoint = tk2dBaseSprite.Anchor.LowerRight;			
			homeBut.SetActive(false);
			splashScreen.SetActive(true);
			controlScreen.SetActive(false);
			controls.SetActive(false);
			rearMirror.SetActive(false);
			break;
			case "init":
			// The on-screen wheel shows only in keypad mode.
			steeringWheel.SetActive(!useTilt);
			raceManager.StartRace();
			speedoMeter.enabled = true;
			mainMenu.SetActive(false);
			controls.SetActive(true);
			rearMirror.SetActive(true);
			initCountDown();
			break;
			case "more games":
			moreGamesPage.init();
			break;
		}
	}
	bool resetGame;
	void spawnCar(){
		// Spawn points are used in rotation; spawnObjects must be non-empty.
		RacingGameKit.SpawnPointItem customSpawner = spawnObjects[spawnSlot];
		AICarHandler tempCar = (AICarHandler)Instantiate(otherCar, customSpawner.transform.position, customSpawner.transform.rotation);
		// Cars spawned before the green light start with their engine off; the countdown enables
		// them.
		tempCar.engine.enabled = countDown <= 0;
		carList.Add(tempCar);
		spawnSlot = (spawnSlot+1)%spawnObjects.Length;
		
		numRacer--;
	}
	
	void Update () {
		float throttle = 0;
		brakeLight.SetActive(false);
		reverseLight.SetActive(false);
		// Brake wins when both pedals are held. In gear D it brakes; in any other gear it gives
		// full throttle with no brake.
		if(brake){
			brakeLight.SetActive(true);
			if(myCar.GearAuto == "D"){
				myCar.brake = 1f;
				throttle =0f;
			}
			else{
				if(myCar.GearAuto == "R") reverseLight.SetActive(true);
				myCar.brake = 0;
				throttle = 1;
			}
		}
		else if(accel){
			// Accelerate while in reverse gear applies the brake instead of throttle.
			if(myCar.GearAuto == "R"){
				myCar.brake = 1;	
			}
			else{
				myCar.brake = 0f;
				throttle = 1;
			}
		}
		else{
			
			myCar.brake = 0f;
			throttle = 0;
		}
		if(useTilt)
			targetSteer = Input.acceleration.x * 0.4f;
		else{
			// Both or neither steer buttons held centres steering at once.
			if(steerLeft == steerRight){
				targetSteer = 0;	
			}
			else{
				if(steerLeft){
					// Steering ramps 0.03 per frame and snaps to zero on reversing direction.
					// Example: from 0 to full lock takes 34 frames.
					targetSteer = Mathf.Clamp(targetSteer - 0.03f, -1,0);
				}else if(steerRight){
					targetSteer = Mathf.Clamp(targetSteer + 0.03f, 0,1);
				}
			}
		}
		// "nos" gives 2.5 seconds of nitro; UseNitro turns off on the frame the timer crosses
		// zero.
		if(useNitro > 0){
			useNitro -= Time.deltaTime;
			myCar.UseNitro = useNitro > 0;
			
		}
		// Each frame closes half the throttle gap and 80% of the steering gap. Example: throttle 0
		// toward 1 gives 0.5, 0.75, 0.875.
		myCar.throttle = Mathf.Lerp(myCar.throttle, throttle,0.5f);
		myCar.steer = Mathf.Lerp(myCar.steer, targetSteer, 0.8f);
		// Holding Mirror turns the race camera to face backwards.
		if(useMirror){
			raceCam.GameCameraSettings.CameraAngle = 180;
		}
		else{
			raceCam.GameCameraSettings.CameraAngle = 0;
		}
		
		// While the count is positive the handbrake stays at 100; each lamp checks activeSelf so
		// its blip plays only once.
		if(countDown > 0){
			countDown -= Time.deltaTime;
			myCar.handbrake = 100;
			// Green: start sound, handbrake released, and every AI car spawned so far gets its
			// engine enabled.
			if(countDown <= 0){
				Main.instance.playSound(Main.instance.raceStart, raceCam.transform.position);
				myCar.handbrake = 0f;
				startGreen.SetActive(true);
				for(int i = 0, len = carList.Count; i < len; i++)	{
					carList[i].engine.enabled = true;
				}
			}
			else if(countDown <= 1){
				if(!startYellow.activeSelf){
					Main.instance.playSound(Main.instance.raceBlip, raceCam.transform.position);
					startYellow.SetActive(true);
				}				
			}
			else if(countDown <= 2){
				if(!startRed.activeSelf){
					Main.instance.playSound(Main.instance.raceBlip, raceCam.transform.position);
					startRed.SetActive(true);
				}
			}
		}else if(countDown > -1){
			// The sign stays up one more second past green, then hides.
			countDown -= Time.deltaTime;
			if(countDown <= -1)
				startSign.SetActive(false);
		}
		// Destroys all AI cars and clears the race manager's racer list before respawning a fresh
		// field.
		if(resetGame){
			int numCar =carList.Count;
			while(numCar > 0){
				numCar--;
				Destroy(carList[numCar].gameObject);
			}
			carList.Clear();
			raceManager.RegisteredRacers.Clear();
			numRacer = maxRacer;
			startDelay = 0;
			resetGame = false;
			// initializeRacer then sets the delay to four seconds and restarts the schedule.
			initializeRacer();
		}
		else if(numRacer > 0){
			// Each later racer waits the current delayTimer entry; the index stops at the last
			// entry. Example: {2,5} gives waits of 2, then 5, 5, and so on.
			if(startDelay<= 0){
				spawnCar();
				startDelay = delayTimer[delayedRacer];
				delayedRacer = Mathf.Min(delayedRacer+1,delayTimer.Length-1);
			}
			else
				startDelay-= Time.deltaTime;
		}
		
		if(followTimer > 0){
			// During the crash view the camera sits 2.5 units above and 3 behind the player, aimed
			// at the crashed car if it still exists.
			raceCam.transform.position = myCar.transform.position + Vector3.up * 2.5f - myCar.transform.forward * 3;
			if(crashedCar != null)
				raceCam.transform.LookAt(crashedCar.transform.position);
			followTimer -=Time.deltaTime;
			if(followTimer <= 0){
				raceCam.enabled = true;
				Time.timeScale = 1f;
				crashedCar = null;
			}
		}
		
		
		// showAdvert starts true and is set again by ingameHandler; it is cleared once the
		// interstitial is shown.
		if(showAdvert && AVAdMobManager.Instance.IsAdMobInterstitialReady() == true ){
			AVAdMobManager.Instance.ShowAbMobIntersitial();
			showAdvert = false;
		}
	}		
}
