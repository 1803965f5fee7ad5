/*
 * Recolours a list of CarPainterRenderer slots. On enable, it gathers the markers on this object
 * and its children whose painter is this instance. SetColor with a ColorState paints a temporary
 * copy of that state's material and copies it into each slot. SetColor with a Color tints each
 * slot's own material. SetMaterialColor chooses the shader property by shader name: the two masked
 * shaders take _MaskColor, the two colour-mask shaders get all four channel colours, and any other
 * shader uses the main colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarPainterV2 : MonoBehaviour {

    #region Variables

    private static Dictionary<string, int> dc;

    private List<CarPainterRenderer> mRenderers = new List<CarPainterRenderer>();

    #endregion

    #region Properties
    public List<CarPainterRenderer> renderers {
        get {
            return mRenderers;
        }
    }

    #endregion

    #region Main Methods

    private void OnEnable() {
        foreach(CarPainterRenderer pr in GetComponentsInChildren<CarPainterRenderer>()) {
            // Only markers naming this painter are taken, so nested painters keep their own slots,
            // and Contains stops repeated enables from adding a renderer twice.
            if(pr.painter == this && !renderers.Contains(pr)) {
                renderers.Add(pr);
            }
        }
    }

    #endregion

    #region Methods

    public virtual void SetColor(CarTuningController.ColorState c) {
        // A new copy of c.material is made on every call, so the source material stays unchanged;
        // the renderers copy its properties, and the copy is then destroyed.
        Material m = Instantiate(c.material);
        SetMaterialColor(m, c.color);

        foreach (CarPainterRenderer r in renderers) {
            r.paintMaterial = m;
        }

        Destroy(m);
    }

    public virtual void SetColor(Color color) {
        foreach (CarPainterRenderer r in renderers) {
            Material m = r.paintMaterial;
            SetMaterialColor(m, color);
            r.paintMaterial = m;
        }
    }

    protected void SetMaterialColor(Material m, Color c) {
        string shaderName = m.shader.name;
        switch (shaderName) {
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
