/*
 * Switches a car's turn indicators on while its collider is inside this trigger and off when it
 * leaves, counting only layers in collisionMask.
 */
using UnityEngine;

public class BlinkerEnabler : MonoBehaviour {
    public LayerMask collisionMask;
    public BlinkerDirection direction;

    private void OnTriggerEnter(Collider c) {
        if (Utilities.IsMaskContainsLayer(collisionMask, c.gameObject.layer)) {
            // Any direction other than LEFT selects the right indicator.
            c.gameObject.GetComponentInParent<RCC_CarControllerV3>().indicatorsOn = direction == BlinkerDirection.LEFT ? RCC_CarControllerV3.IndicatorsOn.Left : RCC_CarControllerV3.IndicatorsOn.Right;
        }
    }

    private void OnTriggerExit(Collider c) {
        if (Utilities.IsMaskContainsLayer(collisionMask, c.gameObject.layer)) {
            c.gameObject.GetComponentInParent<RCC_CarControllerV3>().indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
        }
    }
}
