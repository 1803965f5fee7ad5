/*
 * Attaches a ContentSettings.CarState value to a GameObject so other code can read it from the
 * scene.
 */
using UnityEngine;

public class CarStateHolder : MonoBehaviour
{
	public ContentSettings.CarState state;
}
