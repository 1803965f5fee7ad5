/*
 * Projects world positions on the XZ plane onto a 2D minimap, then keeps that map scaled and
 * positioned on each refresh. OnEnable measures the world and UI spans between three corner
 * points, and ResetMap anchors on the bottom-right corner. RefreshMap runs from OnGUI, or from
 * FixedUpdate when calculateOnFixedUpdate is set, and places the map, the player marker, the
 * legend icons and every projected object through CalculateScreenPosition. Zoom goes through the
 * ZoomFactor setter, animated by UpdateZoom after ZoomIn or ZoomOut. Moves from the
 * GestureDetector pan the static map through offset.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using RALNEDEX;

public class GPSNavigator : MonoBehaviour
{
    [System.Serializable]
    public class GPSPoint
    {
        public Transform pos3dTransform;
        public RectTransform pos2dTransform;

        /// <summary>
        /// World position of the corner; the span and projection code use only its x and z.
        /// </summary>
        public Vector3 pos3d
        {
            get
            {
                return pos3dTransform.position;
            }
        }

        /// <summary>
        /// UI-side corner in minimap local coordinates; the 3D and 2D sides of each point must
        /// describe the same map location.
        /// </summary>
        public Vector3 pos2d
        {
            get
            {
                return pos2dTransform.localPosition;                
            }
        }
    }

    /// <summary>
    /// DYNAMIC keeps the player marker at the origin and moves the map under it; STATIC keeps the
    /// map still, apart from the pan offset, and moves the marker.
    /// </summary>
    public enum MapType
    {
        STATIC, DYNAMIC
    }

    public MapType type;

    public Transform target;

	[Header("Navigation points")]
	public GPSPoint bottomLeft;
	public GPSPoint bottomRight;
	public GPSPoint topRight;

    [Header("UI")]
    public RectTransform minimapRect;
    public RectTransform positionRect;

	/// <summary>
	/// Spans set in OnEnable: x runs from bottom-left to bottom-right, and y from bottom-right to
	/// top-right along world z. They are divisors in CalculateScreenPosition, so coinciding corners
	/// give infinite or NaN positions.
	/// </summary>
	private float xDistance3d;
	private float xDistance2d;

	private float yDistance3d;
	private float yDistance2d;

    /// <summary>
    /// Bottom-right corner flattened to y = 0; CalculateScreenPosition measures every point from
    /// it.
    /// </summary>
    private Vector3 bottomRightPointPosition;
    private Vector3 targetScreenPosition;
    /// <summary>
    /// Set by ResetMap so that the next RefreshMap centres the pan offset on the player, once.
    /// </summary>
    private bool moveToPlayerPosition;

    [Space]
    public Text zoomFactorText;

    [Header("Other map objects")]
    public RectTransform container;
    public GameObject objectTemplate;

    /// <summary>
    /// Each projected world transform paired with its icon; every icon is repositioned on each
    /// refresh.
    /// </summary>
    private Dictionary<Transform, RectTransform> mapObjects = new Dictionary<Transform, RectTransform>();
    [Header("Player position")]
    public Vector3 rotationOffset = Vector3.zero;

    [Space]
    public List<RectTransform> legendIcons = new List<RectTransform>();

    [Header("Controls")]
    public Vector2 offset = Vector2.zero;

    [Space]
    [Range(1, 30)]
    public float maxZoomFactor = 10;

    public float defaultZoomFactor = 5;

    [Space]
    public float zoomSpeed = 1;
    public float moveSpeed = 1f;
    public float maxOffset = 200;

    [Space]
    public float zoomTime = 0.2f;

    [Space]
    public GestureDetector gesture;

    private float zoomFactor = 1;
    private float legendZoomFactor = 1;
    private Vector3 mapScale = Vector3.zero;
    private Vector3 legendScale = Vector3.zero;

    private float targetZoom = 1f;

    public float ZoomFactor
    {
        get
        {
            return zoomFactor;
        }
        set
        {
            // Clamps the value to 1..maxZoomFactor and derives a uniform map scale and its inverse
            // for legend icons. E.g. 4 gives a map scale of 4 and a legend scale of 0.25, while
            // 0.5 clamps to 1. The transforms change only at the next RefreshMap.
            zoomFactor = Mathf.Clamp(value, 1,maxZoomFactor);
            legendZoomFactor = 1/(zoomFactor);
            mapScale.x = zoomFactor;
            mapScale.y = zoomFactor;
            mapScale.z = zoomFactor;

            legendScale.x = legendZoomFactor;
            legendScale.y = legendZoomFactor;
            legendScale.z = legendZoomFactor;
        }
    }

    [Header("Target")]
    public RectTransform targetTransform;
    [Space]
    public bool calculateOnFixedUpdate = false;

    void OnEnable()
    {
        // Spans are measured only here, so corner points moved later are not reflected in them
        // until the component is re-enabled.
        xDistance3d = Mathf.Abs(bottomRight.pos3d.x - bottomLeft.pos3d.x);
        yDistance3d = Mathf.Abs(topRight.pos3d.z - bottomRight.pos3d.z);

        xDistance2d = Mathf.Abs(bottomRight.pos2d.x - bottomLeft.pos2d.x);
        yDistance2d = Mathf.Abs(topRight.pos2d.y - bottomRight.pos2d.y);

        ResetMap();

        if (gesture)
        {
            // Subscribed here and removed in OnDisable, so re-enabling never adds a second
            // handler.
            gesture.onMove += Gesture_onMove;
        }

        if(targetTransform)
        {
            targetTransform.gameObject.SetActive(false);
        }

        // Setting the target as well makes the next ZoomIn or ZoomOut step from the default rather
        // than from an older target.
        ZoomFactor = defaultZoomFactor;
        targetZoom = defaultZoomFactor;
    }

    public void ResetMap()
    {
        bottomRightPointPosition = new Vector3(bottomRight.pos3d.x, 0, bottomRight.pos3d.z);
        offset = Vector2.zero;
        moveToPlayerPosition = true;
    }

    void OnGUI()
    {
        if(zoomFactorText)
        {
            zoomFactorText.text = string.Format("{0:0.0}x", ZoomFactor);
        }

        // OnGUI can run several times per frame, so the map is refreshed once per GUI event unless
        // it runs on fixed update.
        if (!calculateOnFixedUpdate)
            RefreshMap();
    }

    public GameObject ProjectTransform(Transform transform)
    {
        var go = Instantiate(objectTemplate, container);
        // Dictionary.Add throws if this transform is already projected, and the icon has already
        // been instantiated by then.
        mapObjects.Add(transform, go.GetComponent<RectTransform>());
        
        return go;
    }

    /// <summary>
    /// Destroys the icon when one exists; returns false when the transform was not projected.
    /// </summary>
    public bool StopTransformProjection(Transform transform)
    {
        if (mapObjects.ContainsKey(transform))
        {
            Destroy(mapObjects[transform].gameObject);
        }

        return mapObjects.Remove(transform);
    }

    void OnDisable()
    {
        // Cancels a running zoom animation, leaving the zoom wherever it stopped.
        StopAllCoroutines();

        if (gesture)
        {
            gesture.onMove -= Gesture_onMove;
        }
    }

    private void Gesture_onZoom(float zoomDelta)
    {
        ZoomFactor = ZoomFactor + (zoomDelta * zoomSpeed);
    }

    private void Gesture_onMove(Vector2 swipeVector)
    {
        // The step is divided by zoom, and RefreshMap multiplies offset by zoom, so the map moves
        // by swipe * moveSpeed at any zoom. E.g. a 100 px swipe at zoom 4 and moveSpeed 1 adds 25.
        // The total is then clamped to a length of maxOffset.
        offset = Vector2.ClampMagnitude(offset + (swipeVector * moveSpeed * (1 / ZoomFactor)), maxOffset);
    }

    void FixedUpdate()
    {
        if (!calculateOnFixedUpdate)
            return;

        RefreshMap();
    }

    void RefreshMap()
    {
        if (minimapRect && target)
        {
            Vector3 playerPosition = CalculateScreenPosition(target.position);
            
            if(moveToPlayerPosition)
            {
                // Centres the static map on the player once after ResetMap; narrowing to Vector2
                // drops z, which CalculateScreenPosition leaves at 0.
                offset = -playerPosition;
                moveToPlayerPosition = false;
            }

            minimapRect.localScale = mapScale;
            switch (type)
            {
                case MapType.DYNAMIC:
                    // The map shifts opposite the player, scaled by zoom, so the player's map spot
                    // sits under the marker at the origin.
                    minimapRect.localPosition = -playerPosition * zoomFactor;
                    positionRect.localPosition = Vector3.zero;
                    // The negated yaw makes the marker's UI z rotation turn with the target's
                    // heading; rotationOffset is added before negating.
                    positionRect.localEulerAngles = new Vector3(0, 0, -(target.rotation.eulerAngles + rotationOffset).y);
                    break;
                case MapType.STATIC:
                    minimapRect.localPosition = offset * zoomFactor;
                    // The marker takes the unzoomed projected position; only the map itself is
                    // moved by offset and zoom.
                    positionRect.localPosition = playerPosition;
                    positionRect.localEulerAngles = new Vector3(0, 0, -(target.rotation.eulerAngles + rotationOffset).y);
                    break;
            }

            foreach (RectTransform rt in legendIcons)
            {
                rt.localScale = legendScale;
            }

            foreach (Transform t in mapObjects.Keys)
            {
                RectTransform rt = mapObjects[t];
                // Every refresh uses the same projection, so icons follow moving objects.
                rt.localPosition = CalculateScreenPosition(t.position);
            }
        }
    }

    public void ZoomIn()
    {
        // Steps the target by 1 within its range and restarts the animation from the current zoom,
        // so quick repeated taps add up. E.g. a target of 5 becomes 6, then 7.
        targetZoom = Mathf.Clamp(targetZoom + 1, 1, maxZoomFactor);

        StopAllCoroutines();
        StartCoroutine(UpdateZoom());
    }

    public void ZoomOut()
    {
        targetZoom = Mathf.Clamp(targetZoom - 1, 1, maxZoomFactor);

        StopAllCoroutines();
        StartCoroutine(UpdateZoom());
    }

    /// <summary>
    /// Takes the flattened offset from the bottom-right corner and splits it, by its angle to
    /// Vector3.back, into a world-z part and an unsigned world-x part. These become fractions of
    /// the world spans, mapped onto the UI spans leftward and upward from the 2D bottom-right. E.g.
    /// world BL (0,0,0), BR (100,0,0), TR (100,0,200) and UI BR (50,-50) with 100 by 100 UI spans:
    /// point (25,0,50) gives parts 75 and 50, fractions 0.75 and 0.25, and the result (-25,-25).
    /// </summary>
    public Vector3 CalculateScreenPosition(Vector3 position3d)
    {
        position3d.y = 0;

        float distance3d = (bottomRightPointPosition - position3d).magnitude;
        float angle3d = Vector3.Angle(Vector3.back, bottomRightPointPosition - position3d);

        float xDistance3d = distance3d * Mathf.Sin(angle3d * Mathf.Deg2Rad);
        // sin(90 - angle) is the cosine of the angle, which gives the z part.
        float yDistance3d = distance3d * Mathf.Sin((90 - angle3d) * Mathf.Deg2Rad);

        float xPercent = xDistance3d / this.xDistance3d;
        float yPercent = yDistance3d / this.yDistance3d;

        return new Vector3(bottomRight.pos2d.x - xDistance2d * xPercent, bottomRight.pos2d.y + yDistance2d * yPercent);
    }

    public void SetTarget(Transform target3dTransform)
    {
        if (targetTransform)
        {
            // A null target hides the marker; the marker's position is computed only here, not on
            // each refresh.
            targetTransform.gameObject.SetActive(target3dTransform != null);

            if (target3dTransform == null)
                return;

            targetScreenPosition = CalculateScreenPosition(target3dTransform.position);
            targetTransform.localPosition = targetScreenPosition;
        }
    }

    private System.Collections.IEnumerator UpdateZoom()
    {
        // Waits one frame before reading the zoom it starts from.
        yield return null;

        float timer = zoomTime;
        float startZoomValue = ZoomFactor;
        while(timer>=0)
        {
            // The Lerp runs from target to start, so timer/zoomTime of 1 gives the start zoom and
            // 0 gives the target. With zoomTime 0.2 and fixedDeltaTime 0.02 this takes about
            // eleven steps.
            ZoomFactor = Mathf.Lerp(targetZoom, startZoomValue, Mathf.Clamp01(timer / zoomTime));
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            timer -= Time.fixedDeltaTime;
        }
    }

    void OnDrawGizmos()
    {
    }
}
