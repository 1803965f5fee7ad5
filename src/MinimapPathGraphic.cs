using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Holds at most one pending point and emits it as a single vertex on the next mesh rebuild.
/// </summary>
public class MinimapPathGraphic : Graphic
{
    public Color pathColor = Color.red;

    Vector3 pathPoint = Vector3.zero;

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        base.OnPopulateMesh(vh);

        // A zero point means nothing is pending; a player mapped exactly to the origin is
        // therefore never drawn.
        if (!Vector3.zero.Equals(pathPoint))
        {
            var vert = new UIVertex();
            vert.color = pathColor;
            vert.position = pathPoint;

            vh.AddVert(vert);

            // The point is cleared after use so each DrawPoint call is emitted only once.
            pathPoint = Vector3.zero;
        }
    }

    public void DrawPoint(Vector3 point)
    {
        pathPoint = point;
    }
}
