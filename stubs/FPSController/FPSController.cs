// Plain stand-in for the first-person controller package, written from the scripts' calls.
using UnityEngine;

public class FPSController : MonoBehaviour {
	// The on-foot player's view camera.
	public Camera FPSCamera;
}
