using UnityEngine;
using UnityEngine.UI;

// The garage's dialog for a colour that unlocks by time: the colour and the time left.
public class TimeDialogHolder : MonoBehaviour {
	public CarTuningController.ColorState colorState;
	public Image image;
	public Text timeRemainingText;
}
