// Plain stand-in for the car-physics package (RCC_ classes), written from the scripts' calls.
using System.Collections;
using UnityEngine;

// Holds the car state the scripts read and write; the motion itself comes from the Rigidbody.
[RequireComponent(typeof(Rigidbody))]
public class RCC_CarControllerV3 : MonoBehaviour {
	public enum IndicatorsOn { Off, Right, Left, All }

	public bool engineRunning = true;
	public bool useDamage = true;
	public float maxspeed = 220f;
	public float gasInput, brakeInput, steerInput, handbrakeInput;
	public IndicatorsOn indicatorsOn = IndicatorsOn.Off;
	public bool highBeamHeadLightsOn;
	public int currentGear;
	// 1 drives forward, -1 reverses.
	public int direction = 1;

	// The transmission mode follows the shared settings.
	public bool autoReverse { get { return RCC_Settings.Instance.autoReverse; } }

	// km/h from the Rigidbody's velocity (m/s).
	public float speed {
		get {
			Rigidbody body = GetComponent<Rigidbody>();
			return body ? body.velocity.magnitude * 3.6f : 0f;
		}
	}

	public void StartEngine() { engineRunning = true; }
	public void KillEngine() { engineRunning = false; }

	// Gear -1 is reverse: it stays in gear 0 with direction -1.
	public IEnumerator ChangingGear(int gear) {
		direction = gear < 0 ? -1 : 1;
		currentGear = Mathf.Max(gear, 0);
		yield break;
	}
}
