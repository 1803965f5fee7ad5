/*
 * Billboard canvas exposing the icon and nickname that ProfileHolderV2 takes over.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class ProfileCanvas : BillboardObject
{
	[Space]
	public Image icon;
	public Text nickname;
}
