/*
 * Relays the two interaction events of the required InteractiveTransform to the global
 * BehaviourEvents channel, sending the event chosen in the inspector for each, with this
 * GameObject as sender.
 */
using UnityEngine;

[RequireComponent(typeof(InteractiveTransform))]
public class BehaviourEventInteractiveTransform : MonoBehaviour
{
	public BehaviourEvents.Event onDefault;
    public BehaviourEvents.Event onTarget;

	InteractiveTransform io;

	void OnEnable()
	{
		io = GetComponent<InteractiveTransform> ();
		// Listeners are added on enable and removed on disable, so a disabled component relays
		// nothing.
		io.interactInDefault.AddListener (OnInteractedInDefault);
		io.interactInTarget.AddListener (OnInteractedInTarget);
	}

	void OnDisable()
	{
		io.interactInDefault.RemoveListener (OnInteractedInDefault);
		io.interactInTarget.RemoveListener (OnInteractedInTarget);
	}

	void OnInteractedInDefault()
	{
		BehaviourEvents.OnBehaviourEvent (onDefault, gameObject);
	}

	void OnInteractedInTarget()
	{
		BehaviourEvents.OnBehaviourEvent (onTarget, gameObject);
	}
}
