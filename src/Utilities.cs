/*
 * Tests whether the mask's bit for the given layer is set.
 */
using UnityEngine;

public static class Utilities
{
    public static bool IsMaskContainsLayer(LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }
}
