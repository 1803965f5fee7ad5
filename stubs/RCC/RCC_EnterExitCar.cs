// Plain stand-in for the car-physics package (RCC_ classes), written from the scripts' calls.
using UnityEngine;

// Seats an on-foot player in the car it belongs to (the RCC_CarControllerV3 on it or a parent) and lets them out again.
public class RCC_EnterExitCar : MonoBehaviour {
	public bool isPlayerIn;
	public GameObject player;
	public float exitDistance = 2f;

	public bool AvailableToEnter { get { return !isPlayerIn; } }

	public RCC_CarControllerV3 car { get { return GetComponentInParent<RCC_CarControllerV3>(); } }

	public void Enter(GameObject player) {
		this.player = player;
		player.SetActive(false);
		isPlayerIn = true;
	}

	// The player comes back on the car's left side, facing the car's way.
	public void Exit() {
		if (!isPlayerIn)
			return;
		Transform carTransform = car ? car.transform : transform;
		if (player) {
			player.transform.position = carTransform.position - carTransform.right * exitDistance;
			player.transform.rotation = Quaternion.Euler(0f, carTransform.eulerAngles.y, 0f);
			player.SetActive(true);
		}
		isPlayerIn = false;
		player = null;
	}
}
