using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Even-odd ray test: each edge crossing a ray cast toward negative x flips the result. An
    /// empty list throws on polygon[polygonLength - 1].
    /// </summary>
    public static bool IsPointInPolygon(Vector2 point, List<Vector2> polygon)
    {
        int polygonLength = polygon.Count,
                i = 0;
        bool inside = false;
        // x, y for tested point.
        float pointX = point.x, pointY = point.y;
        // start / end point for the current polygon segment.
        float startX, startY, endX, endY;
        Vector2 endPoint = polygon[polygonLength - 1];
        endX = endPoint.x;
        endY = endPoint.y;
        while (i < polygonLength)
        {
            startX = endX; startY = endY;
            Vector2 endPt = polygon[i++];
            endX = endPt.x; endY = endPt.y;
            // Horizontal edges fail the first test, so the division by (startY - endY) only runs
            // when it is nonzero.
            inside ^= (endY > pointY ^ startY > pointY) /* ? pointY inside [startY;endY] segment ? */ 
                      && /* if so, test if it is under the segment */ 
                      ((pointX - endX) < (pointY - endY) * (startX - endX) / (startY - endY));
        }
        return inside;
    }

    public static bool IsWithinRange(float value, float min, float max)
    {
        // Both bounds are inclusive. For example, (5, 5, 10) returns true.
        if(value >= min && value <= max)
        {
            return true;
        }

        return false;
    }
}
