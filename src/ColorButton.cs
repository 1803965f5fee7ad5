using UnityEngine;
using UnityEngine.UI;

// A colour button of the garage: shows a body or wheel colour and its lock.
public class ColorButton : MonoBehaviour {
	public Button button;
	public Image image;
	public GameObject lockObject;
	public Text timeText;
	public CarTuningController.ColorState colorEntity;

	public void SetLocked (bool locked) {
		lockObject.SetActive (locked);
	}
}
