// Stand-in for Racing Game Kit: the car's inputs, the race camera and the race manager, no driving physics.
using System.Collections.Generic;
using UnityEngine;

namespace RacingGameKit {
	public class Race_Camera : MonoBehaviour {
		public CameraSettings GameCameraSettings = new CameraSettings();
		public int view;

		public void ChangeCamera() { view++; }
	}

	public class CameraSettings {
		public float CameraAngle;
	}

	public class Race_Manager : MonoBehaviour {
		public bool started;
		public List<GameObject> RegisteredRacers = new List<GameObject>();
		public void StartRace() { started = true; }
	}

	public class SpawnPointItem : MonoBehaviour { }
}

namespace RacingGameKit.RGKCar {
	public class RGKCar_Engine : MonoBehaviour {
		public float throttle, brake, steer, handbrake;
		public bool UseNitro;
		/// <summary>
		/// The gear that the kit's gearbox reports; the host may set it.
		/// </summary>
		public string GearAuto = "D";
	}
}

namespace RacingGameKit.RGKCar.CarControllers {
	public class RGKCar_C2_FreeDrive : MonoBehaviour { }
}
