using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies a paint colour to one material slot on each renderer in renderers.
/// </summary>
public class CarPainter : MonoBehaviour {

    #region Variables

    private static Dictionary<string, int> db;

    public bool useClone = false;
    public int materialIndex = 0;

    [Space]
    public Renderer[] renderers = new Renderer[0];

    #endregion

    #region Methods

    /// <summary>
    /// With useClone the source material is instantiated first, so the colour is set on a copy
    /// instead of the shared asset; the copy is destroyed once its properties are copied.
    /// </summary>
    public virtual void SetColor(CarTuningController.ColorState c) {
        Material m = useClone ? Instantiate(c.material) : c.material;
        SetMaterialColor(m, c.color);

        foreach (var r in renderers) {
            // Renderer.materials returns per-renderer instances; materialIndex must be valid for
            // every renderer.
            Material[] mats = r.materials;
            mats[materialIndex].CopyPropertiesFromMaterial(m);
        }

        // The copy has given its properties to the renderers' own materials.
        if (useClone)
            Destroy(m);
    }

    public virtual void SetColor(Color color) {
        foreach (var r in renderers) {
            // Without useClone the shared material of the slot is recoloured, which affects every
            // object using it.
            Material m = useClone ? r.materials[materialIndex] : r.sharedMaterials[materialIndex];
            SetMaterialColor(m, color);

            Material[] mats = r.materials;
            mats[materialIndex].CopyPropertiesFromMaterial(m);
        }
    }

    /// <summary>
    /// Picks the colour property by shader name; unlisted shaders use the main colour.
    /// </summary>
    protected void SetMaterialColor(Material m, Color c) {
        string shaderName = m.shader.name;
        switch(shaderName) {
            case "OG/MaskedStandart(Specular setup)":
            case "Custom/CustomStandard (Specular setup)":
                m.SetColor("_MaskColor", c);
                break;
            case "ColorMask/Standard":
            case "ColorMask/Standard (Specular setup)":
                m.SetColor("_RedColor", c);
                m.SetColor("_BlueColor", c);
                m.SetColor("_GreenColor", c);
                m.SetColor("_AlphaColor", c);
                break;
            default:
                m.color = c;
                break;
        }
    }

    #endregion
}
