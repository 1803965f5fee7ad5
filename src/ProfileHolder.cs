using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the billboard canvas while this component is enabled and hides it when disabled;
/// subclasses may assign billboardCanvas before calling the base methods.
/// </summary>
public class ProfileHolder : MonoBehaviour
{
    public Text nicknameText;
    public Image avatarImage;

    [Space]
    public BillboardObject billboardCanvas;

    protected virtual void OnEnable()
    {
        if (billboardCanvas)
            billboardCanvas.gameObject.SetActive(true);
    }

    protected virtual void OnDisable()
    {
        if (billboardCanvas)
            billboardCanvas.gameObject.SetActive(false);
    }
}
