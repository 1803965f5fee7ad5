/*
 * Starts an endless yoyo tween on the Image's RectTransform, adding scale over one second and back
 * again; Pause halts it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuiDoScale : MonoBehaviour
{
    private RectTransform rectTransform;
    public Vector3 scale;

    private void Start()
    {
        rectTransform = GetComponent<Image>().rectTransform;
        rectTransform.DOScale(scale, 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }

    public void Pause()
    {
        rectTransform.DOPause();
    }
}
