/*
 * Static broadcast channel for car part events such as hood and trunk opening; any caller can
 * raise one with an optional sender, and every subscriber to onBehaviourEvent receives it.
 */
using UnityEngine;

public class BehaviourEvents : MonoBehaviour
{
	public enum Event { TRUNK_OPEN, TRUNK_CLOSE, HOOD_OPEN, HOOD_CLOSE }
	public delegate void BehaviourEventDelegate(Event e, GameObject sender);

	public static event BehaviourEventDelegate onBehaviourEvent;

	public static void OnBehaviourEvent(Event e, GameObject sender = null)
	{
		Debug.LogFormat ("Behaviour event : {0} ({1})", e, sender?sender.name:"null");
        if (onBehaviourEvent != null)
        {
            onBehaviourEvent(e, sender);
        }
	}

	/// <summary>
	/// For ButtonEvent callback
	/// </summary>
	/// <param name="name">Name.</param>
	public void OnShareEvent(string name)
	{
		// The name must match an Event member exactly, for example "HOOD_OPEN"; Enum.Parse throws
		// for any other string.
		Event e = (Event)System.Enum.Parse (typeof(Event), name);
		OnBehaviourEvent (e, gameObject);
	}
}
