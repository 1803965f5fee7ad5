/*
 * Syncs rotation as Euler angles. The owner writes them, and other clients set their rotation
 * directly from each packet.
 */
using UnityEngine;

public class NetworkSun : NetworkObject
{
    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.rotation.eulerAngles);
        }
        else
        {
            transform.rotation = Quaternion.Euler((Vector3)stream.ReceiveNext());
        }
    }
}
