/*
 * Synchronizes a car over Photon. The owner streams its control inputs, pose and velocity. Remote
 * copies copy the inputs into their car controller and, in FixedUpdate, ease toward the received
 * position pushed forward by velocity. They snap to it when the gap is too large.
 */
using UnityEngine;

public class NetworkCar : NetworkObject
{
	/// <summary>
	/// The gap in world units beyond which a remote car jumps straight to the received position.
	/// </summary>
	const float DISTANCE_TRESHOLD = 5f;
	RCC_CarControllerV3 m_CarInput;
	Rigidbody rb;

	private Vector3 correctPlayerPos ;
	private Quaternion correctPlayerRot ;
	private Vector3 currentVelocity     ;
	private float updateTime;
	
	Transform selfTransform;

	void Awake()
	{
		m_CarInput = GetComponent<RCC_CarControllerV3>();
		rb = GetComponent<Rigidbody>();
		selfTransform = transform;
	}
	
	public void FixedUpdate () 
	{
		if (!photonView.isMine)
		{
			// The aim point is extrapolated from the last packet. For example, a position of
			// (0,0,0) with a velocity of (10,0,0), received 0.1 s ago, gives (1,0,0). The car
			// moves a fraction of 4 × step time toward it.
			Vector3 target = Vector3.Lerp(selfTransform.position, correctPlayerPos + currentVelocity * (Time.time - updateTime), Time.deltaTime * 4);
			
			// If the eased point is more than 5 units from the received position, the car is
			// teleported so it cannot drift far behind.
			if (Mathf.Abs ((target - correctPlayerPos).magnitude) > DISTANCE_TRESHOLD)
				selfTransform.position = correctPlayerPos;
			else
				selfTransform.position = target;

			selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, correctPlayerRot, Time.deltaTime * 4);
		}
	}
	
	/// <summary>
	/// The reads must match the writes in count, type and order: steer, brake, handbrake, position,
	/// rotation, velocity, gas.
	/// </summary>
	private void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(m_CarInput.steerInput);
            stream.SendNext(m_CarInput.brakeInput);
            stream.SendNext(m_CarInput.handbrakeInput);
            
            stream.SendNext(selfTransform.position);
            stream.SendNext(selfTransform.rotation);
            stream.SendNext(rb.velocity);
            
            stream.SendNext(m_CarInput.gasInput);
        }
        else
        {
            m_CarInput.steerInput = (float)stream.ReceiveNext();
            m_CarInput.brakeInput = (float)stream.ReceiveNext();
            m_CarInput.handbrakeInput = (float)stream.ReceiveNext();
            
            correctPlayerPos = (Vector3) stream.ReceiveNext();
            correctPlayerRot = (Quaternion) stream.ReceiveNext();
            currentVelocity = (Vector3) stream.ReceiveNext();
            
            m_CarInput.gasInput = (float)stream.ReceiveNext();
            
            // Stamps the arrival time, which FixedUpdate uses to measure how long to extrapolate.
            updateTime = Time.time;
        }
   }
}
