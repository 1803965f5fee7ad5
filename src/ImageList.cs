/*
 * Steps an Image through spriteList and restarts at the first sprite on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Image))]
public class ImageList : MonoBehaviour
{
    private Image image;
    public Sprite[] spriteList = new Sprite[0];
    public UnityEvent onEnd;


    private int index =0;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        index = 0;
        if(spriteList.Length>0)
        {
            image.sprite = spriteList[index];
        }
    }

    public void Next()
    {
        // Past the last sprite the image keeps that sprite and every further call invokes onEnd;
        // with an empty list, the first call does.
        index++;
        if(index<spriteList.Length)
        {
            image.sprite = spriteList[index];
        }
        else
        {
            onEnd.Invoke();
        }
    }
}
