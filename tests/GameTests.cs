/*
 * Checks the game end to end through Scene: each test drives it with the commands the console
 * accepts and asserts on the scripts' fields, Engine's object list and what was logged. xUnit
 * makes a new instance per test, so the constructor builds a fresh Scene, which clears the static
 * Engine first. Parallel runs are turned off because Engine, Time, Handheld,
 * AVAdMobManager.Instance, PlayerPrefs.path and Console's output are shared statics. Each wait
 * rounds to frames of 1/30 s and every other command adds one frame, which the timings below
 * count.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs, each through the scene that the start builds, with its commands.
/// </summary>
public class GameTests {
	Scene scene;
	customControl control;
	RacingGameKit.RGKCar.RGKCar_Engine car;

	public GameTests() {
		// A new empty temp file per test, so a best lap saved by one test is never read by
		// another; an empty file reads as no keys.
		PlayerPrefs.path = Path.GetTempFileName();
		scene = new Scene();
		control = scene.control;
		car = scene.car;
	}

	/// <summary>
	/// Runs the commands and returns what was logged meanwhile.
	/// </summary>
	string run(params string[] lines) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			// The failure message is the command itself, so a rejected command names itself in the
			// test output.
			foreach (string line in lines) Assert.True(scene.run(line), line);
		} finally {
			// Restored in finally so a failed assertion does not leave later output captured.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static int count(string log, string text) => Regex.Matches(log, text).Count;
	/// <summary>
	/// Instantiate appends (Clone) to the name, so this counts live copies of one prefab.
	/// </summary>
	int clones(string name) => Engine.objects.Count(o => o.name == name + "(Clone)");

	[Fact]
	public void startUpShowsMenuAndBannerWithThreeIdleCars() {
		Assert.Same(scene.main, Main.instance);
		Assert.True(control.mainMenu.activeSelf && control.splashScreen.activeSelf);
		Assert.False(control.controls.activeSelf || control.controlScreen.activeSelf || control.rearMirror.activeSelf || control.homeBut.activeSelf);
		Assert.False(control.speedoMeter.enabled || control.freeDrive.enabled);
		// Three AI cars after the constructor's single frame, although the scene was built with
		// only the AI car original, which sits outside Engine.objects.
		Assert.Equal(3, scene.aiCars().Count);
		Assert.DoesNotContain(scene.aiCars(), a => a.engine.enabled);
		Assert.Equal(AVAdPositionConfiguration.eAdConfigTopCenter, AVAdMobManager.Instance.bannerPosition);
		Assert.True(AVAdMobManager.Instance.bannerShown && AVAdMobManager.Instance.interstitialLoaded);
	}

	[Fact]
	public void menuButtonsSwitchScreensAndMoveTheAd() {
		run("tap Startgame");
		Assert.True(control.controlScreen.activeSelf && control.homeBut.activeSelf && !control.splashScreen.activeSelf);
		Assert.Equal(tk2dBaseSprite.Anchor.LowerCenter, control.advertAnchor.AnchorPoint);
		run("tap keypad", "tap initMenu");
		Assert.True(control.splashScreen.activeSelf);
		Assert.False(control.controlScreen.activeSelf || control.homeBut.activeSelf || control.controls.activeSelf || control.rearMirror.activeSelf);
		Assert.Equal(tk2dBaseSprite.Anchor.LowerRight, control.advertAnchor.AnchorPoint);
		Assert.Contains("more games page", run("tap more games"));
	}

	[Theory]
	[InlineData("keypad", true)]
	[InlineData("tilt", false)]
	public void eachControlModeStartsTheRace(string mode, bool wheel) {
		run("tap Startgame", "tap " + mode);
		Assert.Equal(wheel, control.steeringWheel.activeSelf);
		Assert.True(control.raceManager.started && control.speedoMeter.enabled && control.startSign.activeSelf);
		Assert.True(control.controls.activeSelf && control.rearMirror.activeSelf && !control.mainMenu.activeSelf);
	}

	[Fact]
	public void startLightsCountDownThenReleaseTheCars() {
		// The tap's frame plus 30 frames puts the first check about 1.03 s after the button.
		string log = run("tap keypad", "wait 1");
		Assert.True(control.startRed.activeSelf && !control.startYellow.activeSelf);
		Assert.Equal(100, car.handbrake);
		log += run("wait 1");
		Assert.True(control.startYellow.activeSelf && !control.startGreen.activeSelf);
		log += run("wait 1");
		Assert.True(control.startGreen.activeSelf);
		Assert.Equal(0, car.handbrake);
		Assert.All(scene.aiCars(), a => Assert.True(a.engine.enabled));
		Assert.Equal(2, count(log, "sound race blip"));
		Assert.Equal(1, count(log, "sound race start"));
		run("wait 1");
		Assert.False(control.startSign.activeSelf);
	}

	[Fact]
	public void pedalsDependOnTheGear() {
		run("down Accel");
		Assert.Equal(0.5f, car.throttle);
		run("up Accel", "down Brake");
		Assert.True(car.brake == 1 && car.throttle == 0 && control.brakeLight.activeSelf);
		run("gear R");
		Assert.True(car.brake == 0 && car.throttle == 0.5f && control.reverseLight.activeSelf);
		run("up Brake", "down Accel");
		Assert.True(car.brake == 1 && !control.brakeLight.activeSelf);
	}

	[Fact]
	public void steeringRampsCentresAndFollowsTilt() {
		run("tap keypad", "down Steer Left");
		Assert.Equal(-0.024f, car.steer, 4);
		run("wait 1");
		Assert.InRange(car.steer, -0.93f, -0.91f);
		run("down Steer Right", "wait 0.5");
		Assert.Equal(0, car.steer, 3);
		run("tap tilt", "tilt 0.5", "wait 0.5");
		Assert.Equal(0.2f, car.steer, 3);
	}

	[Fact]
	public void nitroLastsTwoAndAHalfSeconds() {
		// The tap's frame plus 72 frames is about 2.43 s, still boosting; 3 more frames reach
		// about 2.53 s, past the two and a half seconds.
		run("tap nos", "wait 2.4");
		Assert.True(car.UseNitro);
		run("wait 0.1");
		Assert.False(car.UseNitro);
	}

	[Fact]
	public void mirrorLooksBackOnlyWhileHeld() {
		run("down Mirror");
		Assert.Equal(180, scene.raceCam.GameCameraSettings.CameraAngle);
		run("up Mirror");
		Assert.Equal(0, scene.raceCam.GameCameraSettings.CameraAngle);
	}

	[Fact]
	public void cameraButtonChangesTheView() {
		run("tap Camera");
		Assert.Equal(1, scene.raceCam.view);
	}

	[Fact]
	public void flipCarResetsThePlayerAndTheField() {
		// The tap's frame plus 123 frames, about 4.13 s, by which the fourth AI car has arrived.
		run("tap keypad", "wait 4.1");
		var before = scene.aiCars();
		Assert.Equal(4, before.Count);
		car.transform.position = new Vector3(5, 0, 40);
		car.rigidbody.velocity = new Vector3(0, 0, 20);
		// Registered by hand so the test can see FlipCar empty the list.
		control.raceManager.RegisteredRacers.Add(before[0].gameObject);
		run("tap nos", "tap FlipCar");
		Assert.False(car.UseNitro);
		Assert.Equal(Vector3.zero, car.transform.position);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
		Assert.Equal("N", car.GearAuto);
		Assert.True(control.startSign.activeSelf && !control.startGreen.activeSelf);
		Assert.Equal(100, car.handbrake);
		Assert.Empty(control.raceManager.RegisteredRacers);
		Assert.Equal(3, scene.aiCars().Count);
		Assert.Empty(scene.aiCars().Intersect(before));
	}

	[Fact]
	public void aiCarsArriveOnTheScheduleInTurnedSlotsUpToThirteen() {
		run("tap keypad");
		// The waits add up: counting the tap's frame, the counts are checked about 3.93, 4.13,
		// 11.13, 19.13, 28.13 and 38.13 s after the tap, and 100 s more reaches the cap of
		// thirteen.
		foreach (var (wait, cars) in new[] { (3.9, 3), (0.2, 4), (7, 5), (8, 6), (9, 7), (10, 8), (100, 13) }) {
			run("wait " + wait);
			Assert.Equal(cars, scene.aiCars().Count);
		}
		var ai = scene.aiCars();
		for (int i = 0; i < ai.Count; i++) {
			// The i-th car in aiCars() order is expected on spawn point i % 4, so the slots are
			// reused in turn.
			Assert.Equal(control.spawnObjects[i % 4].transform.position, ai[i].transform.position);
			Assert.True(ai[i].engine.enabled);
		}
	}

	[Fact]
	public void hardHitWrecksAnAiCarWithTheCrashViewAndRefillsItsSlot() {
		run("wait 90");
		var wreck = scene.aiCars()[0];
		// A hit of 5 is below AICarHandler's threshold of 10 and must change nothing; 20 wrecks
		// the first AI car.
		run("hit 5 1");
		Assert.Equal(1, Time.timeScale);
		run("hit 20 1");
		Transform cam = scene.raceCam.transform;
		Assert.True(Time.timeScale == 0.2f && !scene.raceCam.enabled && !wreck.engine.enabled);
		Assert.Equal(new Vector3(0, 2.5f, -3), cam.position);
		Assert.True((cam.forward - (wreck.transform.position - cam.position).normalized).magnitude < 1e-4);
		// 46 frames after the hit the slow motion still holds and 6 more end it, so it lasts
		// between about 1.5 and 1.7 s of frames.
		run("wait 1.5");
		Assert.Equal(0.2f, Time.timeScale);
		run("wait 0.2");
		Assert.True(Time.timeScale == 1 && scene.raceCam.enabled);
		run("hit 20 1", "wait 3");
		Assert.Equal(1, Time.timeScale);
		// The wreck is gone from the scene after three more seconds, and its slot is refilled
		// within ten.
		Assert.Equal(12, scene.aiCars().Count);
		Assert.DoesNotContain(wreck, scene.aiCars());
		run("wait 10");
		Assert.Equal(13, scene.aiCars().Count);
	}

	[Fact]
	public void interstitialsShowAtOnceAndEveryMinute() {
		Assert.Equal(1, AVAdMobManager.Instance.interstitialsShown);
		run("wait 59");
		Assert.Equal(1, AVAdMobManager.Instance.interstitialsShown);
		run("wait 1.1");
		Assert.Equal(2, AVAdMobManager.Instance.interstitialsShown);
	}

	[Fact]
	public void screenshotHidesAndShowsObjectsForOneFrame() {
		// The screenshot's file name is read back from the log line that CaptureScreenshot writes.
		string file = Regex.Match(run("tap screenshot"), @"screen_shoot_\S+").Value;
		string[] shown = File.ReadAllLines(file);
		Assert.Contains("logo", shown);
		Assert.DoesNotContain("ad anchor", shown);
		run("wait 0.04");
		Assert.True(control.advertAnchor.gameObject.activeSelf);
		Assert.DoesNotContain(Engine.objects, o => o.name == "logo" && o.activeSelf);
	}

	[Fact]
	public void explosionChainShakesTheCamera() {
		Transform cam = scene.raceCam.transform;
		string log = run("mine", "wait 0.4");
		// Single works because the effect originals are outside Engine.objects, so only the
		// spawned blast counts.
		Vector3 blast = Engine.objects.Single(o => o.GetComponent<ParticleSystem>() != null).transform.position;
		Assert.InRange(blast.z, 3, 6);
		Assert.Equal(1, count(log, "sound explosion"));
		Assert.NotEqual(new Vector3(0, 2, -5), cam.position);
		Assert.Equal(12, Handheld.vibrations);
		log += run("wait 0.2", "wait 0.6");
		Assert.Equal(3, count(log, "sound explosion"));
		run("wait 3");
		int vibrations = Handheld.vibrations;
		run("wait 1");
		Assert.Equal(vibrations, Handheld.vibrations);
		Assert.DoesNotContain(Engine.objects, o => o.GetComponent<ParticleSystem>() != null || o.GetComponent<AudioSource>() != null);
	}

	[Fact]
	public void hitAtSpeedThrowsAShortSpark() {
		// A hit of 0.5 is too soft for a spark or a vibration; 1 makes one at the contact point
		// that run puts 2 units ahead of the player.
		run("hit 0.5");
		Assert.Equal(0, Handheld.vibrations + clones("spark"));
		run("hit 1");
		Assert.Equal(1, Handheld.vibrations);
		Assert.Equal(new Vector3(0, 0, 2), Engine.objects.Single(o => o.name == "spark(Clone)").transform.position);
		run("wait 0.2");
		// 6 frames later the spark remains; 6 more and it is gone.
		Assert.Equal(1, clones("spark"));
		run("wait 0.2");
		Assert.Equal(0, clones("spark"));
	}

	[Fact]
	public void damageModelsChangeEveryFortyPointsAndStayOnTheLast() {
		for (int i = 0; i < 30; i++) run("hit 1.9");
		// Had the thirty 1.9 hits counted, this 30 would pass forty points; models[0] still being
		// shown means they add nothing, and the next 10 reaches forty.
		run("hit 30");
		Assert.True(scene.damage.models[0].activeSelf);
		run("hit 10");
		Assert.True(scene.damage.models[1].activeSelf && !scene.damage.models[0].activeSelf);
		run("hit 40", "hit 40", "hit 40");
		Assert.True(scene.damage.models[2].activeSelf && !scene.damage.models[1].activeSelf);
	}

	[Fact]
	public void lapTimerKeepsTheBestLapOfAMinuteOrMore() {
		// A lap of about 30 s is under a minute, so the text keeps 00:00:00; the 61 s lap is then
		// kept, and the slower 70 s lap does not replace it.
		run("finish", "wait 30", "finish");
		Assert.StartsWith("Best Lap\n00:00:00", scene.finish.bestTimeTxt.text);
		run("wait 61", "finish", "wait 70", "finish");
		Assert.StartsWith("Best Lap\n01:01:", scene.finish.bestTimeTxt.text);
		// A new Scene clears Engine but not PlayerPrefs.path, so the best lap is read back from
		// the same file.
		scene = new Scene();
		Assert.StartsWith("Best Lap\n01:01:", scene.finish.bestTimeTxt.text);
	}
}
