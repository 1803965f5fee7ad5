/*
 * Each physics step, turns this object so its forward axis points at lookTransform. The direction
 * is measured from customTransform when useCustomTransform is set, and from this object otherwise.
 */
using UnityEngine;

public class BillboardObject : MonoBehaviour {

    #region Variables

    public bool useCustomTransform = false;
    public Transform customTransform;

    [Space]
    public Transform lookTransform;

    [Space]
    public bool freezeX = false;
    public bool freezeY = false;
    public bool freezeZ = false;

    private Transform selfTransform;
    private Transform mainTransform;

    #endregion

    #region Main Methods

    private void Awake() {
        selfTransform = transform;
        mainTransform = useCustomTransform ? customTransform : selfTransform;
    }

    private void FixedUpdate() {
        // Without a look target, the rotation is left as it was.
        if(lookTransform) {
            Vector3 direction = lookTransform.position - mainTransform.position;
            Quaternion rotation = Quaternion.LookRotation(direction);

            selfTransform.rotation = rotation;
        }
    }

    #endregion

}
