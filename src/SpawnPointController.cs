using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A multiplayer spawn point: occupied while a car's collider is inside its trigger.
/// </summary>
public class SpawnPointController : MonoBehaviour
{
    readonly HashSet<Collider> carColliders = new HashSet<Collider>();

    public bool IsOccupied
    {
        get
        {
            // A car destroyed inside the trigger sends no exit.
            carColliders.RemoveWhere(c => !c);
            return carColliders.Count > 0;
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.GetComponentInParent<RCC_CarControllerV3>())
        {
            carColliders.Add(c);
        }
    }

    void OnTriggerExit(Collider c)
    {
        carColliders.Remove(c);
    }
}
