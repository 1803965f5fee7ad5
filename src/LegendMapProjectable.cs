/*
 * Registers its map icon as a legend icon, so GPSNavigator scales it by the inverse zoom.
 */
using RALNEDEX;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LegendMapProjectable : MapProjectable
{
    protected override void OnEnable()
    {
        base.OnEnable();
        if(navigator && image)
            navigator.legendIcons.Add(image.GetComponent<RectTransform>());
    }

    protected override void OnDisable()
    {
        // Removed before base.OnDisable clears image, because this lookup needs it.
        if (navigator && image)
            navigator.legendIcons.Remove(image.GetComponent<RectTransform>());
        base.OnDisable();
    }
}
