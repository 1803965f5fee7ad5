/*
 * Holds a dialog's OK button, so that WheelsMission can attach and detach its start and finish
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelMissionDialog : MonoBehaviour
{
	public Button okButton;

}
