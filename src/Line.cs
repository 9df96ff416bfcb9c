/*
 * Copies the LineRenderer's vertices into the EdgeCollider2D so its collision edge follows the
 * drawn line, dropping the z coordinate.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public EdgeCollider2D edgeCol;

    public void SetPoint()
    {
        Vector2[] points = new Vector2[lineRenderer.positionCount];
        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            points[i] = lineRenderer.GetPosition(i);
        }
        edgeCol.points = points;
    }
}
