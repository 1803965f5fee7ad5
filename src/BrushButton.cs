/*
 * Holds references to one brush button's UI parts; SetLocked shows or hides the lock overlay only
 * when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrushButton : MonoBehaviour {

	public Button button;
	public RawImage image;
	public GameObject lockObject;
	public Text timeText;

    public void SetLocked(bool value)
    {
        if (lockObject)
        {
            lockObject.SetActive(value);
        }
    }
}
