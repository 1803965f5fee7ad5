/*
 * Exposes one RawImage; BrushUnlockController sets its texture and places this object.
 */
using RALNEDEX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BrushHolder : MonoBehaviour
{
    public RawImage image;
}
