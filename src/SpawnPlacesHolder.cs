using UnityEngine;

/// <summary>
/// On a car: where the passenger of the girl mission sits.
/// </summary>
public class SpawnPlacesHolder : MonoBehaviour
{
    public Transform girlSitPlace;
}
