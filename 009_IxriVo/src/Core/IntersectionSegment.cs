/*
 * Holds one segment's two 3D endpoints and a 2D pair for each.
 */
using System.Numerics;

namespace IxriVo.Core;

public struct IntersectionSegment
{
    public Vector3 A;
    public Vector3 B;
    public Vector2 UvA;
    public Vector2 UvB;
}
