/*
 * Defines a rectangular play area from this object's position and mapSize and outlines it with a
 * LineRenderer one unit outside the edges. It also offers static helpers to clamp positions and
 * pick random points.
 */
using UnityEngine;

public class MapSetting : MonoBehaviour
{
    public Vector2 mapSize;

    /// <summary>
    /// Static, so the helpers give map bounds only after this Awake has run, and they reflect the
    /// latest instance.
    /// </summary>
    private static Vector3 bottomLeft;
    private LineRenderer lineRenderer;
    
    public void Awake()
    {
        bottomLeft = transform.position - new Vector3(mapSize.x / 2, mapSize.y / 2);
        DrawBorder();
    }

    private void DrawBorder()
    {
        lineRenderer = GetComponent<LineRenderer>();

        Vector3[] vertices = new Vector3[4];

        vertices[0] = bottomLeft - new Vector3(1, 1);
        vertices[1] = vertices[0] + new Vector3(0, mapSize.y + 2);
        vertices[2] = vertices[1] + new Vector3(mapSize.x + 2, 0);
        vertices[3] = vertices[0] + new Vector3(mapSize.x + 2, 0);

        lineRenderer.positionCount = 4;
        lineRenderer.SetPositions(vertices);
    }

    public static Vector2 ClampPosition(Vector2 position)
    {
        // The upper bound mirrors bottomLeft, so the range runs from bottomLeft to −bottomLeft. A
        // 40×20 map at the origin allows x from −20 to 20 and y from −10 to 10.
        position.x = Mathf.Clamp(position.x, bottomLeft.x, -bottomLeft.x);
        position.y = Mathf.Clamp(position.y, bottomLeft.y, -bottomLeft.y);
        return position;
    }

    public static Vector2 GetRandomPosition()
    {
        return new Vector2(Random.Range(bottomLeft.x, -bottomLeft.x), Random.Range(bottomLeft.y, -bottomLeft.y));
    }

    public static Vector2 GetRandomPosition(Vector2 position, float maxRadius)
    {
        // Picks within a square of side 2·maxRadius around position; points past the map edge are
        // clamped onto it.
        return ClampPosition(new Vector2(Random.Range(position.x - maxRadius, position.x + maxRadius),
                                         Random.Range(position.y - maxRadius, position.y + maxRadius)));
    }
}
