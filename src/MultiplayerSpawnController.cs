/*
 * Sets up a networked car when Photon instantiates it. On copies owned by others it disables the
 * listed objects, moves others to targetLayer, swaps the listed materials and applies the sender's
 * stored tuning. Every copy shows the sender's nickname.
 */
using UnityEngine;
using System;

public class MultiplayerSpawnController : Photon.PunBehaviour
{
	[Space] public int targetLayer;
	[Space] public ProfileHolder profile;

	public GameObject[] objectsToDisable = new GameObject[0];
	public GameObject[] objectsToChangeLayer = new GameObject[0];

	[Space] public OpponentMaterial[] renderersToChangeMaterial = new OpponentMaterial[0];

	public override void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		Debug.Log ("Instantiate " + gameObject.name);
		
		PhotonPlayerHolder holder = PhotonPlayerHolder.With (info.sender);
		RCC_Camera r = FindObjectOfType<RCC_Camera>();

		if (!info.sender.isLocal)
		{
			foreach (GameObject o in objectsToDisable)
				o.SetActive(false);
			
			foreach (GameObject g in objectsToChangeLayer)
				g.layer = targetLayer;

			foreach (OpponentMaterial mat in renderersToChangeMaterial)
				mat.renderer.material = mat.material;
			
			CarTuningController tuning = GetComponent <CarTuningController>();
			// Turned off before applying so that the opponent's tuning is applied with prefs
			// saving disabled.
			tuning.saveInPrefs = false;
			Debug.Log("Apply from MultiplayerSpawnController");
			tuning.ApplyTuningState (holder.TuningState);
	        	
	        if (r)
	        {
                // The nickname billboard is given the camera's transform to face.
                profile.billboardCanvas.lookTransform = r.transform;
            }
	        else
	        {
	            Debug.Log(gameObject.name + " : Cannot find VehicleCameraController!");
	        }
    	}
    	
    	// The profile display is enabled only on remote copies, so the local player does not see
    	// their own.
    	profile.enabled = !info.sender.isLocal;
    	profile.nicknameText.text = holder.Nickname;
    }
    
    [Serializable]
    public class OpponentMaterial
    {
    	public Renderer renderer;
    	public Material material;
    }
}
