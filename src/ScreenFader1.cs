/*
 * Same fade as ScreenFader, but the Image starts opaque black, shifts to opaque white until
 * showLogoDelay passes, then fades out and loads nextLevelName.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScreenFader1 : MonoBehaviour
{
	public string nextLevelName;
	Image image;
	Color32 colorBlack = new Color32(0, 0, 0, 255);
	Color32 colorWhite = new Color32(255, 255, 255, 255);

	Color32 colorTransparent = new Color32(255, 255, 255, 0);
	Color32 colorOpaque = new Color32(255, 255, 255, 255);
	public float fadeSpeed = 1.5f;
	public float showLogoDelay = 5f;
	bool up = true;

	void Awake()
	{
		image = GetComponent<Image>();
		image.color = colorBlack;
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
			// Alpha is already 255, so only the RGB channels change here.
			image.color = Color32.Lerp(image.color, colorOpaque, fadeSpeed * Time.time);
		}
		else
		{
			image.color = Color32.Lerp(image.color, colorTransparent, fadeSpeed * Time.time);
			if (image.color.a <= 0.01f)
			{
				// A null or empty name means the fade ends without loading a level.
				if (nextLevelName != null && !nextLevelName.Equals(String.Empty))
				{
					Application.LoadLevel(nextLevelName);
				}
			}
		}
	}
}
