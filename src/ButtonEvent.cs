/*
 * Forwards the required Button's click to a serialized UnityEvent; removing the listener before
 * adding it keeps only one listener even if OnEnable runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class ButtonEvent : MonoBehaviour
{
	public UnityEvent onClick;

	void OnEnable ()
	{
		Button button = GetComponent<Button> ();
		button.onClick.RemoveListener (OnClick);
		button.onClick.AddListener (OnClick);
	}
	
	void OnClick()
	{
		onClick.Invoke ();
	}
}
