/*
 * Turns a UI compass arrow towards a world target and shows the distance to it. Every FixedUpdate
 * subtracts the look rotation toward the target from the reference rotation. It then moves the yaw
 * into the rect's z axis and writes the angles to navigatorRect. The Target setter keeps
 * navigatorObject visible only while a target is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationTransform : MonoBehaviour
{
    public Vector3 rotationOffset = Vector3.zero;
    public float distanceTreshold = 500;
    public GameObject navigatorObject;
    public RectTransform navigatorRect;
    public Transform offsetTransform;
    [Space]
    public bool freezeX;
    public bool freezeY;

    [Space]
    public Text distanceText;

    [Space]
    public bool useSelfTransform;
    public Transform selfTransform;

    public Transform Target
    {
        get { return target; }
        set 
        { 
            target = value;
            navigatorObject.SetActive(target != null);
        }
    }
    public Transform target;
    private Vector3 direction;
    private Vector3 selfForward;
    private Vector3 euler;
    private float distance;

    private void OnEnable()
    {
        if(!selfTransform)
            selfTransform = transform;

        // Runs the setter so navigatorObject matches a target assigned in the inspector.
        Target = target;
    }

    private void OnDisable()
    {
        
    }

    private void FixedUpdate()
    {
        if (target)
        {
            selfForward = selfTransform.rotation.eulerAngles;

            if (offsetTransform)
                selfForward -= selfForward - offsetTransform.rotation.eulerAngles;

            direction = target.position - selfTransform.position;

            distance = direction.magnitude;
            // Scaling only lengthens the debug ray; LookRotation below uses the normalized
            // direction.
            direction = direction.normalized * 90;

            euler = selfForward - Quaternion.LookRotation(direction.normalized).eulerAngles + rotationOffset;

            var _z = euler.y;
            euler.y = freezeY ? 0 : euler.z;
            euler.z = _z;
            if (freezeX)
                euler.x = 0;
            navigatorRect.localEulerAngles = euler;

            if (distanceText)
            {
                // With the default 500 threshold, a distance of 320 shows as 320m and 1240 as
                // 1.2km.
                distanceText.text = distance < distanceTreshold ? string.Format("{0}m", (int) distance) : string.Format("{0:0.0}km", distance/1000f);
            }

            Debug.DrawRay(selfTransform.position, direction*10, Color.blue);
            Debug.DrawRay(selfTransform.position, selfTransform.forward*10, Color.blue);
        }
    }

    public void ClearTarget()
    {
        Target = null;
    }
}
