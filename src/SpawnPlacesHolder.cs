using UnityEngine;

// On a car: where the passenger of the girl mission sits.
public class SpawnPlacesHolder : MonoBehaviour {
	public Transform girlSitPlace;
}
