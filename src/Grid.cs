/*
 * Snaps a point to a grid of xSize by ySize cells anchored at this object's position.
 */
using System;
using UnityEngine;

public class Grid : MonoBehaviour {
    [SerializeField]
    [Range(0.5f, 5f)]
    float xSize = 1f;
    [Range(0.5f, 5f)]
    [SerializeField]
    float ySize = 1f;

    public Vector3 GetNearestPointOnGrid(Vector2 position)
    {
        // Example: origin (1,0), xSize 2, input (4.2,0.4) gives local (3.2,0.4), counts (2,0) and
        // result (5,0).
        position -= new Vector2(transform.position.x, transform.position.y);

        int xCount = Mathf.RoundToInt(position.x / xSize);
        int yCount = Mathf.RoundToInt(position.y / ySize);

        Vector2 result = new Vector2(xCount * xSize, yCount * ySize);
        result += new Vector2(transform.position.x, transform.position.y);

        return result;
    }
}
