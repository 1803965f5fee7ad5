/*
 * Raises the static onSpawned event with this object's ID when it is enabled, and onDestroyed when
 * it is disabled.
 */
using UnityEngine;

public class MissionOwner : MonoBehaviour
{
	public string ID = "owner";
	public delegate void StringDelegate(string id);

	public static event StringDelegate onSpawned;
	public static event StringDelegate onDestroyed;

	void OnEnable()
	{
		if (onSpawned != null)
			onSpawned (ID);
	}

	void OnDisable()
	{
		if (onDestroyed != null)
			onDestroyed(ID);
	}
}
