/*
 * One wheel to collect in the wheels mission. Interacting asks the mission to store it, and if the
 * mission accepts, the plain wheel is swapped for its captured form. Enabling or resetting
 * restores the plain wheel.
 */
using UnityEngine;

public class WheelMissionWheel : MonoBehaviour
{

	public WheelsMission mission;

	[Space]
	public GameObject wheel;
	public GameObject capturedWheel;

	void OnEnable()
	{
		Reset ();
	}

	public void OnMissionActiveStateChanged(bool active)
	{
		// The true argument also finds inactive children, so interaction and the highlight can be
		// toggled even while hidden.
		GetComponentInChildren<InteractiveObject> (true).enabled = active;
		GetComponentInChildren<EmissiveIndicator>(true).enabled = active;
	}

	public void OnInteract()
	{
		// The mission refuses when it has not started, when it has no trunk, when the trunk is
		// closed or when the trunk is full, and in those cases the wheel stays.
		if (mission && mission.OnWheelCaptured ()) {
			wheel.SetActive(false);
			capturedWheel.SetActive(true);
		}
	}

	public void Reset()
	{
		wheel.SetActive(true);
		capturedWheel.SetActive(false);
	}
}
