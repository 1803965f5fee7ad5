using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Holds at most one pending point and emits it as a small square on the mesh rebuild that
/// DrawPoint requests.
/// </summary>
public class MinimapPathGraphic : Graphic
{
    public Color pathColor = Color.red;

    Vector3 pathPoint = Vector3.zero;

    /// <summary>
    /// Corners of the square that stands for the point, around it.
    /// </summary>
    static readonly Vector3[] pointCorners = { new Vector3(-1, -1), new Vector3(-1, 1), new Vector3(1, 1), new Vector3(1, -1) };

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        base.OnPopulateMesh(vh);

        // A zero point means nothing is pending; a player mapped exactly to the origin is
        // therefore never drawn.
        if (!Vector3.zero.Equals(pathPoint))
        {
            var vert = new UIVertex();
            vert.color = pathColor;

            // Two triangles around the point, as a lone vertex shows nothing.
            int first = vh.currentVertCount;
            foreach (Vector3 corner in pointCorners)
            {
                vert.position = pathPoint + corner;
                vh.AddVert(vert);
            }
            vh.AddTriangle(first, first + 1, first + 2);
            vh.AddTriangle(first + 2, first + 3, first);

            // The point is cleared after use so each DrawPoint call is emitted only once.
            pathPoint = Vector3.zero;
        }
    }

    public void DrawPoint(Vector3 point)
    {
        pathPoint = point;
        SetVerticesDirty();
    }
}
