/*
 * Fades an Image in, then after showLogoDelay seconds fades it out and loads nextLevelName once it
 * is nearly transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScreenFader : MonoBehaviour
{
    public string nextLevelName;
    Image image;
    Color32 colorTransparent = new Color32(255, 255, 255, 0);
    Color32 colorOpaque = new Color32(255, 255, 255, 255);
    public float fadeSpeed = 1.5f;
    public float showLogoDelay = 5f;
    bool up = true;

    void Awake()
    {
        image = GetComponent<Image>();
        image.color = colorTransparent;
        Invoke("ShowLogo", showLogoDelay);
    }

    void ShowLogo()
    {
        up = false;
    }

    void Update()
    {
        if (up)
        {
            // Color32.Lerp clamps t, which grows with total time, so after 1/fadeSpeed seconds
            // (about 0.67 at 1.5) the colour jumps straight to the target.
            image.color = Color32.Lerp(image.color, colorOpaque, fadeSpeed * Time.time);
        }
        else
        {
            image.color = Color32.Lerp(image.color, colorTransparent, fadeSpeed * Time.time);
            // image.color is a 0-to-1 Color, so this means near full transparency.
            if (image.color.a <= 0.01f)
            {
                if (nextLevelName != null && !nextLevelName.Equals(String.Empty))
                {
                    Application.LoadLevel(nextLevelName);
                }
            }
        }
    }
}
