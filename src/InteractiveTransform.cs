using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A tapped part (trunk lid, hood) that moves between its default pose (the one it starts in)
/// and its target pose (local position and rotation). Moving to the target invokes
/// interactInTarget, moving back invokes interactInDefault.
/// </summary>
public class InteractiveTransform : InteractiveObject
{
    public Vector3 targetLocalPosition;
    public Vector3 targetLocalEulerAngles;

    public UnityEvent interactInDefault = new UnityEvent();
    public UnityEvent interactInTarget = new UnityEvent();

    Vector3 defaultLocalPosition;
    Quaternion defaultLocalRotation;
    bool inTarget;

    void Awake()
    {
        defaultLocalPosition = transform.localPosition;
        defaultLocalRotation = transform.localRotation;
    }

    protected override void Interact()
    {
        inTarget = !inTarget;
        transform.localPosition = inTarget ? targetLocalPosition : defaultLocalPosition;
        transform.localRotation = inTarget ? Quaternion.Euler(targetLocalEulerAngles) : defaultLocalRotation;
        base.Interact();
        if (inTarget)
        {
            interactInTarget.Invoke();
        }
        else
        {
            interactInDefault.Invoke();
        }
    }
}
