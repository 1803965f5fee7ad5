using UnityEngine;

/// <summary>
/// Painting on the garage car: while it has a target, the player's press stamps the first unlocked
/// brush of PaintSettings on the target's CarTuningController as a decal, and again each time the
/// held press moves by spacing pixels.
/// </summary>
public class BrushPaint : MonoBehaviour
{
    public Color color = Color.white;
    public float spacing = 20;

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
        foreach (var category in PaintSettings.Instance.categories)
        {
            for (var i = 0; i < category.brushes.Length; i++)
            {
                if (!category.IsBrushAvailable(i))
                    continue;

                tuning.decals.Add(new CarTuningController.Decal
                {
                    category = category.id,
                    brush = i,
                    position = new Vector2(position.x / Screen.width, position.y / Screen.height),
                    color = color
                });
                lastStamp = position;
                return;
            }
        }
    }
}
