// Plain stand-in for the car-physics package (RCC_ classes), written from the scripts' calls.
using System;
using UnityEngine;

// Follows playerCar: behind and above it in TPS, inside it in FPS. The pivot is a child at the camera's pose.
public class RCC_Camera : MonoBehaviour {
	public enum CameraMode { TPS, FPS }

	public CameraMode cameraMode = CameraMode.TPS;
	public Transform playerCar;
	public GameObject pivot;
	const float Distance = 6f, Height = 2f;

	void Awake() {
		if (!pivot) {
			pivot = new GameObject("Pivot");
			pivot.transform.SetParent(transform, false);
		}
	}

	public void ChangeCamera() {
		cameraMode = (CameraMode)(((int)cameraMode + 1) % Enum.GetValues(typeof(CameraMode)).Length);
	}

	void LateUpdate() {
		if (!playerCar)
			return;
		Vector3 offset = cameraMode == CameraMode.FPS ? Vector3.up : Vector3.up * Height - playerCar.forward * Distance;
		transform.position = playerCar.position + offset;
		transform.rotation = playerCar.rotation;
	}
}
