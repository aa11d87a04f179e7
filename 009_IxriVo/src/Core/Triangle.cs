/*
 * Holds three integer vertex fields and a normal vector for a triangle.
 */
using System.Numerics;

namespace IxriVo.Core;

public struct Triangle
{
    public int V0;
    public int V1;
    public int V2;
    public Vector3 Normal;
}
