/*
 * Sets a car body colour on the renderer's material, choosing the shader property by shader name:
 * one mask colour, all four channel colours, or the plain material colour for any other shader.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class CarColorChanger : MonoBehaviour
{
	MeshRenderer meshRenderer;

	void Awake()
	{
		meshRenderer = GetComponent<MeshRenderer> ();
	}	

	// Update is called once per frame
	void Update ()
	{
	}

	public void SetColor(Color color)
	{
		if (meshRenderer == null) return;
		// Reading material gives this renderer its own material instance, so the colour does not
		// spread to other objects that share the asset.
		switch (meshRenderer.material.shader.name) {
		case "RALNEDEX/MaskedStandart(Specular setup)":
        case "Custom/CustomStandard (Specular setup)":
            meshRenderer.material.SetColor("_MaskColor", color);
			break;
        case "ColorMask/Standard":
		case "ColorMask/Standard (Specular setup)":
            meshRenderer.material.SetColor("_RedColor", color);
            meshRenderer.material.SetColor("_GreenColor", color);
            meshRenderer.material.SetColor("_BlueColor", color);
            meshRenderer.material.SetColor("_AlphaColor", color);
            break;
        default:
			meshRenderer.material.color = color;
			break;
		}
	}    
}
