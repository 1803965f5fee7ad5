/*
 * Marks one material slot of this object's Renderer as paintable by the CarPainterV2 named in
 * painter. The properties read and write that slot, returning null or ignoring the value when
 * materialIndex is outside the array.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class CarPainterRenderer : MonoBehaviour {

    #region Variables

    private Renderer mRenderer;

    public CarPainterV2 painter;
    [Space]
    public int materialIndex = 0;

    public Renderer selfRenderer {
        get {
            if(!mRenderer) {
                mRenderer = GetComponent<Renderer>();
            }

            return mRenderer;
        }
    }

    public Material paintMaterial {
        get {
            return materialIndex >= 0 && materialIndex < selfRenderer.materials.Length ? selfRenderer.materials[materialIndex] : null;
        }
        set {
            if(materialIndex >= 0 && materialIndex < selfRenderer.materials.Length) {
                // Renderer.materials gives per-renderer instances, so copying into them changes
                // only this renderer.
                selfRenderer.materials[materialIndex].CopyPropertiesFromMaterial(value);
            }
        }
    }

    public Material paintSharedMaterial {
        get {
            return materialIndex >= 0 && materialIndex < selfRenderer.sharedMaterials.Length ? selfRenderer.sharedMaterials[materialIndex] : null;
        }
        set {
            if (materialIndex >= 0 && materialIndex < selfRenderer.sharedMaterials.Length) {
                // Writing through sharedMaterials changes the material asset itself, so every
                // renderer using it sees the change.
                selfRenderer.sharedMaterials[materialIndex].CopyPropertiesFromMaterial(value);
            }
        }
    }

    #endregion
}
