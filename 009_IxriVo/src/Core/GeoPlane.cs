using System.Numerics;

namespace IxriVo.Core;

/// <summary>
/// Piano di taglio dot(Normal, p) + D = 0, dato da una normale (normalizzata qui) e un punto.
/// </summary>
public readonly struct GeoPlane
{
    public Vector3 Normal { get; }
    public Vector3 Point { get; }
    public float D { get; }

    public GeoPlane(Vector3 normal, Vector3 point)
    {
        Normal = Vector3.Normalize(normal);
        Point = point;
        D = -Vector3.Dot(Normal, point);
    }

    public float SignedDistance(Vector3 p) => Vector3.Dot(Normal, p) + D;

    /// <summary>(Normal.X, Normal.Y, Normal.Z, D): the clip-plane form the renderer takes.</summary>
    public Vector4 AsVector4() => new(Normal, D);
}
