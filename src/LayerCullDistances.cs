/*
 * On Awake, writes per-layer cull distances to the camera from a list of mask and distance pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LayerCullDistances : MonoBehaviour
{
    private Camera cam;

    public List<LayerDistance> layerDistances = new List<LayerDistance>();


    private void Awake()
    {
        cam = GetComponent<Camera>();
        int count = cam.layerCullDistances.Length;
        float[] distances = cam.layerCullDistances;

        foreach(LayerDistance ld in layerDistances)
        {
            // Later entries overwrite earlier ones for a layer that both match. Layers that no
            // entry matches keep their current distance, where 0 means the far clip plane.
            for(int i = 0; i<count; i++)
            {
                if(Utilities.IsMaskContainsLayer(ld.mask, i)) //вычисляем маску
                {
                    distances[i] = ld.distance;
                }
            }
        }

        cam.layerCullDistances = distances;
    }

    [System.Serializable]
    public class LayerDistance
    {
        [HideInInspector]
        public string name = "name";
        public LayerMask mask = 0;
        public int distance = 500;
    }
}
