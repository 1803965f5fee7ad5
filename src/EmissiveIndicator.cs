using UnityEngine;

/// <summary>
/// The object glows while this component is enabled: its renderers' materials get an emission
/// colour in OnEnable and lose it in OnDisable.
/// </summary>
public class EmissiveIndicator : MonoBehaviour
{
    public Color emissionColor = Color.yellow;

    void OnEnable()
    {
        SetEmission(true);
    }

    void OnDisable()
    {
        SetEmission(false);
    }

    void SetEmission(bool glow)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material m in r.materials)
            {
                if (glow)
                {
                    m.EnableKeyword("_EMISSION");
                }
                else
                {
                    m.DisableKeyword("_EMISSION");
                }
                m.SetColor("_EmissionColor", glow ? emissionColor : Color.black);
            }
        }
    }
}
