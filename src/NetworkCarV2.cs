/*
 * Synchronizes a car over Photon using only pose and velocity. On instantiation, remote copies
 * keep only their Photon components enabled, so their movement comes solely from interpolation in
 * FixedUpdate. Either selfContained or networkContainer is shown, depending on ownership.
 */
using UnityEngine;

[RequireComponent(typeof (RCC_CarControllerV3))]
public class NetworkCarV2 : Photon.PunBehaviour
{
	const float DISTANCE_TRESHOLD = 5f;

	/// <summary>
	/// Active only on the owner's copy.
	/// </summary>
	public GameObject selfContained;
	/// <summary>
	/// Active only on remote copies.
	/// </summary>
	public GameObject networkContainer;

	RCC_CarControllerV3 car;
	Rigidbody selfRig;

	private Vector3 correctPlayerPos ;
	private Quaternion correctPlayerRot ;
	private Vector3 currentVelocity ;
	private float updateTime;
	
	Transform selfTransform;

	void Awake()
	{		
		car = GetComponent<RCC_CarControllerV3>();
		selfRig = GetComponent<Rigidbody>();
		selfTransform = transform;
    }

    public void FixedUpdate()
    {
    	if(!photonView.isMine)
    	{
    		// Aims at the last received position, advanced by velocity times the time since it
    		// arrived, and moves 4 × fixedDeltaTime of the way there each step.
    		Vector3 target = Vector3.Lerp(selfTransform.position, correctPlayerPos + currentVelocity * (Time.time - updateTime), Time.fixedDeltaTime * 4);
			
			// Snaps to the received position when the eased point is more than 5 units from it.
			if (Mathf.Abs ((target - correctPlayerPos).magnitude) > DISTANCE_TRESHOLD)
				selfTransform.position = correctPlayerPos;
			else
				selfTransform.position = target;

			selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, correctPlayerRot, Time.fixedDeltaTime * 4);
    	}
    }

    /// <summary>
    /// The owner sends position, rotation and velocity, read back in that order by remote copies.
    /// </summary>
    private void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(selfTransform.position);
            stream.SendNext(selfTransform.rotation);
            stream.SendNext(selfRig.velocity);
        }
        else
        {
            correctPlayerPos = (Vector3) stream.ReceiveNext();
            correctPlayerRot = (Quaternion) stream.ReceiveNext();
            currentVelocity = (Vector3) stream.ReceiveNext();
            // Marks when the pose arrived, so FixedUpdate can extrapolate from then.
            updateTime = Time.time;
        }
    }

    public override void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // With no sender, nothing is changed, and both containers keep their scene state.
        if (info.sender != null)
        {
            if (!info.sender.isLocal)
            {
                MonoBehaviour[] components = GetComponents<MonoBehaviour>();
                foreach (MonoBehaviour component in components)
                    component.enabled = component is PhotonView || component is Photon.MonoBehaviour;
            }
            
            if (selfContained)
                selfContained.SetActive(info.sender.isLocal);
            
            if (networkContainer)
                networkContainer.SetActive(!info.sender.isLocal);
        }
    }
}
