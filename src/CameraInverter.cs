/*
 * Mirrors the camera image by scaling its captured projection matrix with invertVector before
 * culling, and inverts GL culling during rendering so the mirrored faces are not culled as back
 * faces.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraInverter : MonoBehaviour {

	Matrix4x4 baseMat;
	Camera cam;
	public Vector3 invertVector = new Vector3 (-1, 1, 1);
	void Start()
	{
		cam = GetComponent<Camera> ();
		baseMat = cam.projectionMatrix;
	}

	void OnPreCull()
	{
		cam.ResetWorldToCameraMatrix ();
		cam.ResetProjectionMatrix ();
		cam.projectionMatrix = baseMat * Matrix4x4.Scale (invertVector);
		
	}

	void OnPreRender ()
	{
		GL.invertCulling = true;
	}

	void OnPostRender ()
	{
		GL.invertCulling = false;
	}

}
