/*
 * Syncs the transform over Photon. The owner writes position, then Euler rotation, and remote
 * copies read them in that order and set them directly, with no smoothing.
 */
using UnityEngine;

public class NetworkTransform : NetworkObject
{
    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation.eulerAngles);
        }
        else
        {
            transform.position = (Vector3)stream.ReceiveNext();  
            transform.rotation = Quaternion.Euler((Vector3)stream.ReceiveNext());
        }
    }
}
