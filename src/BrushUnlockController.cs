/*
 * On each enable, collects every brush that is not yet available, taken only from categories that
 * are themselves not available, picks one at random, moves the holder to a random child of the
 * spawn container and shows that brush's texture. If nothing qualifies, the holder is hidden
 * instead. OnPickedUp unlocks the chosen brush in its own category and hides the holder. It does
 * nothing until some enable has chosen a brush.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class BrushUnlockController : MonoBehaviour
{
    public BrushHolder holder;
    public Transform spawnPointsContainer;

    private Brush brush;

    private class Brush
    {
        public Texture2D texture;
        public PaintSettings.BrushCategory category;
        public int index;
    }

    private void OnEnable()
    {      
        var categories = PaintSettings.Instance.categories;
        List<Brush> possibleBrushes = new List<Brush>();

        foreach (var category in categories)
        {
            if (!category.IsAvailable())
            {
                for (int i = 0; i < category.brushes.Length; i++)
                {
                    if (!category.IsBrushAvailable(i))
                    {
                        Brush b = new Brush();
                        b.texture = category.brushes[i];
                        b.index = i;
                        b.category = category;
                        possibleBrushes.Add(b);
                    }
                }
            } 
        }

        if (possibleBrushes.Count > 0)
        {
            brush = possibleBrushes[Random.Range(0, possibleBrushes.Count)];
            // Integer Random.Range excludes its upper bound, so any child index from 0 to
            // childCount - 1 can be picked.
            holder.transform.position = spawnPointsContainer.GetChild(Random.Range(0, spawnPointsContainer.childCount)).position;
            holder.image.texture = brush.texture;
            holder.gameObject.SetActive(true);
        }
        else
        {
            holder.gameObject.SetActive(false);
        }
    }

    public void OnPickedUp()
    {
        if (brush != null)
        {
            brush.category.UnlockBrush(brush.index);
            holder.gameObject.SetActive(false);
        }
    }
}
