// Plain stand-in for the car-physics package (RCC_ classes), written from the scripts' calls.
using UnityEngine;

// Shared settings, created on first use.
public class RCC_Settings : ScriptableObject {
	public enum ControllerType { Keyboard, Mobile }

	static RCC_Settings instance;
	public static RCC_Settings Instance { get { return instance ? instance : (instance = CreateInstance<RCC_Settings>()); } }

	public ControllerType controllerType = ControllerType.Keyboard;
	public bool autoReverse = true;
	public bool useAccelerometerForSteering, useSteeringWheelForSteering;
}
