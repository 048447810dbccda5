// The start: does the engine's part for the game's scripts. It builds the scene, runs frames of 1/30 s
// and turns the commands typed on standard input into touches, tilt and collisions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using RacingGameKit;
using RacingGameKit.RGKCar;

// Reads standard input line by line until it ends, hands each line to Scene.run and prints
// Scene.state() once before the first line and again after every line. An unknown or malformed
// command prints the usage text and then an unchanged state, because run returns false before any
// side effect or frame. Scene's constructor resets the static Engine, builds every object and
// field the game's scripts read, and runs one frame, so their Start methods have run before the
// first command. Invariant culture is set first so that the numbers state() interpolates print
// with a dot whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scene scene = new Scene();
Console.WriteLine(scene.state());
for (string line; (line = Console.ReadLine()) != null;) {
	if (!scene.run(line.Trim())) Console.WriteLine(Scene.usage);
	Console.WriteLine(scene.state());
}

/// <summary>
/// The scene as the scripts' fields need it, started with its first frame.
/// </summary>
public class Scene {
	public const float frame = 1 / 30f;
	public const string usage = "usage: down ID | up ID | tap ID | wait S | tilt X | gear D|R|N | hit V [N] | mine | finish";
	/// <summary>
	/// customControl's screens, lights and signs: each gets an object of its own name.
	/// </summary>
	static FieldInfo[] screens = typeof(customControl).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
		.Where(f => f.FieldType == typeof(GameObject)).ToArray();

	public Main main;
	public customControl control;
	public RGKCar_Engine car;
	public destructAbleCar damage;
	public Race_Camera raceCam;
	public finishHandler finish;
	/// <summary>
	/// Keyed by the id that follows down, up or tap; ids such as Steer Left hold a space, which is
	/// why run keeps the whole rest of the line as one argument.
	/// </summary>
	public Dictionary<string, tk2dButton> buttons = new Dictionary<string, tk2dButton>();
	/// <summary>
	/// The player's collider, passed as the other collider when the mine and finish commands fire
	/// their trigger messages.
	/// </summary>
	Collider playerCollider;
	GameObject mine;

	public Scene() {
		// Must come before any object is made: each GameObject adds itself to Engine.objects, so
		// without the clear a second Scene, as in the lap timer test, would be stepped alongside
		// the first one's objects.
		Engine.Clear();
		// A fresh ad manager, so the banner and interstitial counts that state() prints start from
		// this scene.
		AVAdMobManager.Instance = new AVAdMobManager();
		customControl.showAdvert = true;
		main = new GameObject("Main").AddComponent<Main>();
		// The sound, the effects and the spark sit on prefab objects outside the scene, as
		// originals for Instantiate; handed a component, Instantiate clones that component's whole
		// object.
		main.audio = prefab("sound").AddComponent<AudioSource>();
		main.explodeSounds = new[] { clip("explosion 1", 2), clip("explosion 2", 1.5f), clip("explosion 3", 2.5f) };
		main.raceBlip = clip("race blip", 0.3f);
		main.raceStart = clip("race start", 1);
		main.explosions = new[] { effect("fireball", 1.5f), effect("smoke burst", 2) };
		main.spark = prefab("spark");

		GameObject player = new GameObject("player car") { tag = "Player" };
		main.vehicle = player.AddComponent<mainVehicle>();
		car = player.AddComponent<RGKCar_Engine>();
		player.AddComponent<Rigidbody>();
		playerCollider = player.AddComponent<Collider>();
		damage = player.AddComponent<destructAbleCar>();
		// state() reports the first active model's index plus one, so a 0 there means none of
		// these models is active.
		damage.models = new[] { new GameObject("model 1"), new GameObject("model 2"), new GameObject("model 3") };

		GameObject camera = new GameObject("race camera");
		camera.transform.position = new Vector3(0, 2, -5);
		raceCam = camera.AddComponent<Race_Camera>();
		main.cam = camera.AddComponent<Camera>();

		control = new GameObject("control").AddComponent<customControl>();
		// Fields whose names start with start begin hidden and the rest begin shown; anything else
		// the first state line shows as hidden was hidden by the game's scripts during
		// construction or the first frame.
		foreach (FieldInfo f in screens) {
			GameObject screen = new GameObject(f.Name);
			screen.SetActive(!f.Name.StartsWith("start"));
			f.SetValue(control, screen);
		}
		control.myCar = car;
		control.raceCam = raceCam;
		control.freeDrive = player.AddComponent<RacingGameKit.RGKCar.CarControllers.RGKCar_C2_FreeDrive>();
		control.speedoMeter = new GameObject("speedometer").AddComponent<SpeedometerUI>();
		// The AI car original stays out of the scene; engine points at a component on the same
		// object, so each clone's engine is remapped to the clone's own component.
		GameObject aiCar = prefab("AI car");
		control.otherCar = aiCar.AddComponent<AICarHandler>();
		control.otherCar.engine = aiCar.AddComponent<RGKCar_Engine>();
		aiCar.AddComponent<Rigidbody>();
		control.spawnObjects = new SpawnPointItem[4];
		for (int i = 0; i < 4; i++) {
			control.spawnObjects[i] = new GameObject("spawn point " + (i + 1)).AddComponent<SpawnPointItem>();
			// Alternates lanes and steps forward 6 units: i from 0 to 3 gives (-2, 0, 10), (2, 0,
			// 16), (-2, 0, 22) and (2, 0, 28).
			control.spawnObjects[i].transform.position = new Vector3(i % 2 * 4 - 2, 0, 10 + i * 6);
		}
		control.raceManager = new GameObject("race manager").AddComponent<Race_Manager>();
		control.delayTimer = new float[] { 5, 8, 10 };
		GameObject anchor = new GameObject("ad anchor"), logo = new GameObject("logo");
		logo.SetActive(false);
		control.advertAnchor = anchor.AddComponent<tk2dCameraAnchor>();
		control.dynamicAd = anchor.AddComponent<DynamicAds>();
		control.moreGamesPage = new GameObject("more games page").AddComponent<MoreGamesPage>();
		control.screenShot = new GameObject("screen shooter").AddComponent<ScreenShooter>();
		// The screenshot test checks that the ad anchor is left out of the captured list and that
		// the inactive logo is put in.
		control.screenShot.notIncluded = new[] { anchor };
		control.screenShot.forceIncluded = new[] { logo };
		foreach (string id in new[] { "Accel", "Brake", "Steer Left", "Steer Right", "Mirror", "screenshot", "FlipCar", "Camera", "nos", "keypad", "tilt", "Startgame", "initMenu", "more games" }) {
			GameObject button = new GameObject("button " + id);
			buttons[id] = button.AddComponent<tk2dButton>();
			// Each button object pairs the tk2dButton that run touches with a customButton
			// carrying the id and the control it signals.
			customButton forward = button.AddComponent<customButton>();
			forward.signalTo = control;
			forward.id = id;
		}

		mine = new GameObject("mine");
		// Three blasts: the explosion test expects three explosion sounds from one trigger.
		mine.AddComponent<explosionTrigger>().numExplosion = 3;
		finish = new GameObject("finish line").AddComponent<finishHandler>();
		finish.bestTimeTxt = new GameObject("lap text").AddComponent<tk2dTextMesh>();
		// The interstitial test expects a second interstitial after about sixty seconds.
		new GameObject("ad timer").AddComponent<ingameHandler>().interstitialTime = 60;
		new GameObject("menu preview").AddComponent<mainmenuPreviewer>().raceCam = raceCam;
		// One frame, so every behaviour's Start and first Update have run before the first command
		// or state line.
		Engine.Step(frame);
	}

	/// <summary>
	/// An original to clone, kept out of the scene like a prefab.
	/// </summary>
	static GameObject prefab(string name) {
		GameObject original = new GameObject(name);
		// Removed from Engine.objects, so the original is never stepped, counted by aiCars() or
		// listed in a screenshot, while it still holds its components for cloning.
		Engine.objects.Remove(original);
		return original;
	}

	static AudioClip clip(string name, float length) => new AudioClip { name = name, length = length };

	static ParticleSystem effect(string name, float duration) {
		ParticleSystem effect = prefab(name).AddComponent<ParticleSystem>();
		effect.duration = duration;
		return effect;
	}

	/// <summary>
	/// The AI cars in the scene, in the order of customControl's list.
	/// </summary>
	public List<AICarHandler> aiCars() => Engine.objects.Select(o => o.GetComponent<AICarHandler>()).Where(a => a != null).ToList();

	/// <summary>
	/// Parses with a dot as the decimal separator, so wait 1,5 is rejected.
	/// </summary>
	static bool number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

	/// <summary>
	/// Carries out one command and runs a frame, or the frames of a wait; false for a command that it
	/// does not know.
	/// </summary>
	public bool run(string line) {
		// At most two parts, the command word and the rest, so down Steer Left gives the argument
		// Steer Left.
		string[] words = line.Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		// The separate words are used only by hit, as its speed and car number.
		string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float value;
		switch (words[0]) {
			case "down":
			case "up":
			case "tap":
				if (!buttons.TryGetValue(arg, out tk2dButton button)) return false;
				// tap does both halves in one frame; down and up each do one half, so a press can
				// be held across wait commands.
				if (words[0] != "up") button.touchDown();
				if (words[0] != "down") button.touchUp();
				break;
			case "wait":
				if (!number(arg, out value)) return false;
				// Rounds to whole frames and skips the extra frame at the end: wait 1 runs 30
				// frames, wait 0.04 runs 1, and wait 0.01 or a negative time runs none.
				for (int i = (int)Math.Round(value / frame); i > 0; i--) Engine.Step(frame);
				return true;
			case "tilt":
				if (!number(arg, out value)) return false;
				Input.acceleration = new Vector3(value, 0, 0);
				break;
			case "gear":
				// Any non-empty text is accepted as the gear; it is not checked against D, R or N.
				if (arg == "") return false;
				car.GearAuto = arg;
				break;
			case "hit":
				List<AICarHandler> ai = aiCars();
				int n = 0;
				// The speed is required. A car number, if given, must run from 1 to the AI count
				// and picks from aiCars() in order; without one, n stays 0 and the player is hit.
				// hit 20 0 is rejected.
				if (args.Length == 0 || !number(args[0], out value) || args.Length > 1 && (!int.TryParse(args[1], out n) || n < 1 || n > ai.Count)) return false;
				Transform target = n == 0 ? car.transform : ai[n - 1].transform;
				// The relative velocity has the given speed as its magnitude, pointing back along
				// the target's forward, and the contact is 2 units ahead: the player at the origin
				// facing +z gets a contact at (0, 0, 2).
				target.gameObject.SendMessage("OnCollisionEnter", new Collision {
					relativeVelocity = target.forward * -value,
					contacts = new[] { new ContactPoint { point = target.position + target.forward * 2 } }
				});
				break;
			case "mine":
				mine.SendMessage("OnTriggerEnter", playerCollider);
				break;
			case "finish":
				finish.gameObject.SendMessage("OnTriggerExit", playerCollider);
				break;
			default:
				return false;
		}
		// Every accepted command except wait is applied first and then gets exactly one frame.
		Engine.Step(frame);
		return true;
	}

	/// <summary>
	/// What the screen would show.
	/// </summary>
	public string state() {
		List<AICarHandler> ai = aiCars();
		AVAdMobManager ads = AVAdMobManager.Instance;
		// Six lines of text; the lap text's own line breaks become spaces so that it stays on one
		// line.
		return string.Join("\n",
			"shown: " + string.Join(", ", screens.Where(f => ((GameObject)f.GetValue(control)).activeSelf).Select(f => f.Name)),
			$"car: gear {car.GearAuto}, throttle {car.throttle:0.00}, brake {car.brake}, steer {car.steer:0.00}, handbrake {car.handbrake}, nitro {car.UseNitro}, damage model {Array.FindIndex(damage.models, m => m.activeSelf) + 1}",
			$"AI cars: {ai.Count}, engines on: {ai.Count(a => a.engine.enabled)}",
			$"race camera: view {raceCam.view}, angle {raceCam.GameCameraSettings.CameraAngle}, enabled {raceCam.enabled}, field of view {main.cam.fieldOfView}; time scale {Time.timeScale}",
			"lap: " + finish.bestTimeTxt.text.Replace("\n", " "),
			$"vibrations: {Handheld.vibrations}; ad anchor {control.advertAnchor.AnchorPoint}; banner {ads.bannerPosition}, shown {ads.bannerShown}; interstitials shown: {ads.interstitialsShown}");
	}
}
