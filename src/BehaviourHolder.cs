/*
 * Tracks whether this car's hood and trunk are open by listening to global behaviour events and
 * keeping only those whose sender belongs to the same RCC_CarControllerV3.
 */
using UnityEngine;

[RequireComponent(typeof(RCC_CarControllerV3))]
public class BehaviourHolder : MonoBehaviour
{
	public bool HoodOpened { get; private set; }
	public bool TrunkOpened { get; private set; }

	void OnEnable()
	{
		BehaviourEvents.onBehaviourEvent += BehaviourEvents_onBehaviourEvent;
	}

	void OnDisable()
	{
		BehaviourEvents.onBehaviourEvent -= BehaviourEvents_onBehaviourEvent;
	}

	void BehaviourEvents_onBehaviourEvent (BehaviourEvents.Event e, GameObject sender)
	{
		// The sender's nearest controller, found on the sender itself or its parents, must be this
		// object's controller; events from other cars are ignored.
		if (GetComponent<RCC_CarControllerV3>() == sender.GetComponentInParent<RCC_CarControllerV3>()) {
			switch (e) {
			case BehaviourEvents.Event.HOOD_CLOSE:
				HoodOpened = false;
				break;
			case BehaviourEvents.Event.HOOD_OPEN:
				HoodOpened = true;
				break;
			case BehaviourEvents.Event.TRUNK_CLOSE:
				TrunkOpened = false;
				break;
			case BehaviourEvents.Event.TRUNK_OPEN:
				TrunkOpened = true;
				break;
			}
		}
	}
}
