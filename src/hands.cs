using UnityEngine;

// Marks the FPS hands model inside a car; GameController3 shows it only in the FPS camera mode.
public class hands : MonoBehaviour {
}
