/*
 * Orbits a camera around a target by easing the current angles x and y toward targetX and targetY
 * each frame and placing the camera distance units away along the resulting rotation. Update reads
 * no input: it auto-rotates unless a manual move happened recently. Touch drag and pinch input is
 * applied only when UpdateCameraPosition is called. SetAngle changes the target angles from
 * outside. Each manual input opens a delay-second window in which auto-rotation is paused.
 */
using UnityEngine;

public class MouseOrbitImproved : MonoBehaviour
{
	public Transform target;
	public bool useTouch = true;
	public bool autoRotate = true;
	public float distance = 1.5f;
	public int cameraSpeed = 5;
	public float xSpeed = 175f;
	public float ySpeed = 75f;
	public int yMinLimit = 10;
	public int yMaxLimit = 80;
	public float minDistance = 0.5f;
	public float maxDistance = 1.5f;
	public float pinchSpeed;

	public bool UseTouch
	{
		get
		{
			return useTouch;
		}
		set
		{
			useTouch = value;
		}
	}

	public bool AutoRotate
	{
		get
		{
			return autoRotate;
		}
		set
		{
			autoRotate = value;
		}
	}
	float lastDist;
	float curDist;
	private float delay=5;
	public int yStart;
	private float x = 0.0f;
	/// <summary>
	/// x and y are the shown yaw and pitch in degrees, and targetX and targetY are the values they
	/// ease toward.
	/// </summary>
	private float targetX = 0.0f;
	private float y = 0.0f;
	private float targetY = 0.0f;
	Touch touch;
	bool isManualRotate;
	float startTime;
	float endTime;

	// Use this for initialization
	void Start()
	{
		Vector3 angles = transform.eulerAngles;

		x = angles.y;
		targetX = x;
		y = angles.x;
		targetY = y;

		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}

	/// <summary>
	/// Each axis goes through GetTargetAngle, so the easing takes the short way round instead of
	/// spinning almost a full turn.
	/// </summary>
	public void SetAngle(Vector2 angle)
	{
		targetX = GetTargetAngle (targetX, angle.x);
		targetY = GetTargetAngle (targetY, angle.y);
	}

	/// <summary>
	/// If the gap is over 180 degrees the target is shifted by whole turns to the nearest of its
	/// copies, e.g. current 350 and target -10 give 350, and current 10 and target 350 give -10.
	/// </summary>
	float GetTargetAngle(float current, float target)
	{
		if (Mathf.Abs (current - target) > 180)
			return target + Mathf.Round ((current - target) / 360) * 360;
		
		return target;
	}

	void Update()
	{
		if (target && GetComponent<Camera>())
		{
			if (!isManualRotate && autoRotate)
			{
				// With the default xSpeed of 175, this adds 0.35 degrees per frame.
				targetX += xSpeed * 0.002f;
			}
			else
			{
				// startTime starts at the time of the last manual input and grows by frame time,
				// so with delay 5 auto-rotation resumes about 5 seconds after the last touch.
				startTime += Time.deltaTime;
				if(startTime > endTime)
				{
					isManualRotate = false;
				}
			}

			// Only pitch is clamped, so yaw can grow without limit while auto-rotating.
			targetY = MouseOrbitImproved.ClampAngle(targetY, yMinLimit, yMaxLimit);

			// The factor deltaTime * 10 moves about a sixth of the remaining gap per frame at 60
			// fps, which gives a smooth catch-up.
			x = Mathf.Lerp(x, targetX, Time.deltaTime * 10f);
			y = Mathf.Lerp(y, targetY, Time.deltaTime * 10f);

			Quaternion rotation = Quaternion.Euler(y, x, 0);
			// The rotated -Z offset puts the camera behind the target and looking at it. For
			// example, pitch 30 raises it above the target.
			Vector3 position = new Vector3(0, 0, -distance);
			Vector3 targetPos = rotation * position + target.position;

			transform.rotation = rotation;
			transform.position = targetPos;
		}
	}

	public void UpdateCameraPosition()
	{
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved )
			{
				if (useTouch)
				{
					touch = Input.GetTouch(0);
					// A 10 pixel horizontal drag with xSpeed 175 adds 35 degrees of yaw. Moving
					// the finger up lowers targetY.
					targetX += touch.deltaPosition.x * xSpeed * 0.02f;
					targetY -= touch.deltaPosition.y * ySpeed * 0.02f;
					ManualRotate();
				}
			}
		}
		if (Input.touchCount > 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
			{
				if (useTouch)
				{
					Touch touchZero = Input.GetTouch(0);
					Touch touchOne = Input.GetTouch(1);
					curDist = Vector2.Distance(touchZero.position, touchOne.position);
					// The distance before this frame's move, so a new pinch is not compared with an old one.
					lastDist = Vector2.Distance(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
					// Spreading the fingers increases distance and pinching decreases it. The step
					// is the gap between the two touch deltas, scaled by pinchSpeed / 10.
					if (curDist > lastDist)
					{
						distance += Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed / 10;
					}
					else
					{
						distance -= Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed / 10;
					}
					// Keeps the zoom within minDistance to maxDistance, which by default is 0.5 to
					// 1.5.
					distance = Mathf.Clamp(distance, minDistance, maxDistance);
					lastDist = curDist;
					ManualRotate();
				}
			}
		}
	}

	/// <summary>
	/// Starts the pause of auto-rotation. Update leaves manual mode once startTime passes endTime.
	/// </summary>
	void ManualRotate()
	{
		isManualRotate = true;
		startTime = Time.timeSinceLevelLoad;
		endTime = Time.timeSinceLevelLoad + delay;
	}

	/// <summary>
	/// Wraps the angle by one turn at most and then clamps it. For example, -370 becomes -10, which
	/// is then raised to 10 with the default limits.
	/// </summary>
	static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f) angle += 360f;
		if (angle > 360f) angle -= 360f;
		return Mathf.Clamp(angle, min, max);
	}
}
