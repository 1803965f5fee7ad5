using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A colour button of the garage: shows a body or wheel colour and its lock.
/// </summary>
public class ColorButton : MonoBehaviour
{
    public Button button;
    public Image image;
    public GameObject lockObject;
    public Text timeText;
    public CarTuningController.ColorState colorEntity;

    public void SetLocked(bool locked)
    {
        lockObject.SetActive(locked);
    }
}
