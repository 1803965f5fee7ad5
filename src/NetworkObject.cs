/*
 * Base for networked objects: on Start, copies not owned locally disable every component listed in
 * componentsToDisable.
 */
using UnityEngine;

[RequireComponent(typeof (PhotonView))]
public class NetworkObject : Photon.PunBehaviour
{
	public MonoBehaviour[] componentsToDisable = new MonoBehaviour[0];
	
	void Start () 
	{
		if (!photonView.isMine)
			foreach (MonoBehaviour component in componentsToDisable)
				component.enabled = false;
	}
}
