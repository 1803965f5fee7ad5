using UnityEngine;

/// <summary>
/// Marks the FPS hands model inside a car; GameController3 shows it only in the FPS camera mode.
/// </summary>
public class hands : MonoBehaviour
{
}
