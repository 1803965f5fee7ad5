/*
 * Shows and hides the items in a trunk by toggling its child TrunkItem objects. Enabling the trunk
 * hides every item and its indicator. PutNext shows the first hidden item, and GetAll hides them
 * all again.
 */
using UnityEngine;

public class TrunkController : MonoBehaviour
{
	public EmissiveIndicator indicator;

	/// <summary>
	/// Only active items, because inactive children are skipped.
	/// </summary>
	public TrunkItem[] Items {
		get {
			return GetComponentsInChildren<TrunkItem> ();
		}
	}

	/// <summary>
	/// Includes inactive items, so hidden slots can be found and shown.
	/// </summary>
	public TrunkItem[] AllItems {
		get {
			return GetComponentsInChildren<TrunkItem> (true);
		}
	}

	/// <summary>
	/// Returns null when every item is already shown, which callers take to mean the trunk is full.
	/// </summary>
	public TrunkItem PutNext()
	{
		foreach (TrunkItem item in AllItems) {
			if(!item.gameObject.activeSelf)
			{
				item.gameObject.SetActive(true);
				return item;
			}
		}
		return null;
	}

	void OnEnable()
	{
		indicator.enabled = false;
		GetAll ();
	}
	/// <summary>
	/// Gets all the items in.
	/// </summary>
	public void GetAll()
	{
		foreach (TrunkItem item in AllItems) {
			item.gameObject.SetActive(false);
		}
	}
}
