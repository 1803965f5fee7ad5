/*
 * Turns this object gradually toward the position its target had when SetTarget was called; later
 * target movement is not followed.
 */
using UnityEngine;

public class Navigator : MonoBehaviour
{
    public GameObject target;
    private Transform myTransform;
    private Vector3 targetPosition;

    void Start()
    {
        myTransform = transform;
    }

    public void SetTarget(GameObject _target)
    {
        target = _target;
        targetPosition = _target.transform.position;
    }

    void FixedUpdate()
    {
        if (target)
        {
            Vector3 targetDir = targetPosition - myTransform.position;
            // RotateTowards treats this as radians per call, so up to 7 radians per second.
            float step = 7f * Time.deltaTime;
            Vector3 newDir = Vector3.RotateTowards(myTransform.forward, targetDir, step, 0.0f);
            Quaternion quad = Quaternion.LookRotation(newDir);
            quad.x = 0;
            quad.y = 0;
            myTransform.rotation = quad;
        }
    }
}
