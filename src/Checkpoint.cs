/*
 * When a collider tagged Player enters, this marks itself triggered, hides itself and sends
 * CheckpointTriggered to its parent, so it needs a parent transform.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour 
{
	public bool isTriggered = false;

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			isTriggered = true; 
			gameObject.SetActive (false);
			
			transform.parent.SendMessage ("CheckpointTriggered");

		}
	}
}
