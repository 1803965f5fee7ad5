using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage's dialog for a colour that unlocks by time: the colour and the time left.
/// </summary>
public class TimeDialogHolder : MonoBehaviour
{
    public CarTuningController.ColorState colorState;
    public Image image;
    public Text timeRemainingText;
}
