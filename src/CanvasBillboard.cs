/*
 * Each frame, turns this UI element toward lookTransform, measuring from customTransform when
 * useCustomTransform is set and from this transform otherwise, and draws that direction as a red
 * debug ray.
 */
using UnityEngine;

public class CanvasBillboard : MonoBehaviour {

    #region Variables

    public bool useCustomTransform = false;
    public Transform customTransform;

    [Space]
    public Transform lookTransform;

    [Space]
    public bool freezeX = false;
    public bool freezeY = false;
    public bool freezeZ = false;

    private RectTransform selfTransform;
    private Transform mainTransform;

    #endregion

    #region Main Methods

    private void Awake() {
        selfTransform = GetComponent<RectTransform>();
        mainTransform = useCustomTransform ? customTransform : transform;
    }

    private void Update() {
        Vector3 direction = lookTransform.position - mainTransform.position;
        // The element's forward axis is turned along the direction.
        Quaternion rotation = Quaternion.LookRotation(direction);

        Debug.DrawRay(mainTransform.position, direction, Color.red);

        // The rotation is assigned in the parent's space, so a rotated parent adds its own
        // rotation on top of the world direction.
        selfTransform.localRotation = rotation;
    }

    #endregion
}
