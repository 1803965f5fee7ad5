using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// While enabled, a tap on the object (OnMouseDown) invokes onInteract, which the scene wires to
/// the object's OnInteract (TransportableBox, TransportableObject, WheelMissionWheel).
/// </summary>
public class InteractiveObject : MonoBehaviour
{
    public UnityEvent onInteract = new UnityEvent();

    void OnMouseDown()
    {
        // The tap reaches disabled scripts too.
        if (isActiveAndEnabled)
        {
            Interact();
        }
    }

    protected virtual void Interact()
    {
        onInteract.Invoke();
    }
}
