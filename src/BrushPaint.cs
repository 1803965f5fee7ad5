using UnityEngine;

/// <summary>
/// Painting on the garage car: while it has a target, the player's press stamps the chosen brush
/// of PaintSettings (until one is chosen, the first unlocked one) on the target's
/// CarTuningController as a decal, and again each time the held press moves by spacing pixels.
/// </summary>
public class BrushPaint : MonoBehaviour
{
    public float spacing = 20;

    /// <summary>
    /// The chosen brush, set while playing: its category and its index there.
    /// </summary>
    [System.NonSerialized] public PaintSettings.BrushCategory category;
    [System.NonSerialized] public int brush;

    private GameObject target;
    private CarTuningController tuning;
    private bool wasPressed;
    private Vector2 lastStamp;

    public GameObject Target
    {
        get { return target; }
        set
        {
            target = value;
            tuning = value ? value.GetComponent<CarTuningController>() : null;
        }
    }

    void Update()
    {
        var pressed = Input.touchCount > 0 || Input.GetMouseButton(0);
        var position = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;

        if (tuning && pressed && (!wasPressed || Vector2.Distance(position, lastStamp) >= spacing))
            Stamp(position);

        wasPressed = pressed;
    }

    private void Stamp(Vector2 position)
    {
        foreach (var c in PaintSettings.Instance.categories)
            for (var i = 0; i < c.brushes.Length && category == null; i++)
                if (c.IsBrushAvailable(i))
                {
                    category = c;
                    brush = i;
                }

        if (category == null)
            return;

        tuning.decals.Add(new CarTuningController.Decal
        {
            category = category.id,
            brush = brush,
            position = new Vector2(position.x / Screen.width, position.y / Screen.height)
        });
        lastStamp = position;
    }
}
