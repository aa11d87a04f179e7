using System.Numerics;

namespace IxriVo.Core;

/// <summary>
/// Box allineata agli assi. <see cref="Empty"/> ha Min = +∞ e Max = -∞, così il primo Expand
/// la porta esattamente sul punto aggiunto.
/// </summary>
public struct AABB
{
    public Vector3 Min;
    public Vector3 Max;

    public AABB(Vector3 min, Vector3 max)
    {
        Min = min;
        Max = max;
    }

    public static AABB Empty => new(new Vector3(float.MaxValue), new Vector3(float.MinValue));

    public bool IsEmpty => Min.X > Max.X || Min.Y > Max.Y || Min.Z > Max.Z;

    public Vector3 Size => Max - Min;

    public Vector3 Center => (Min + Max) * 0.5f;

    public void Expand(Vector3 p)
    {
        Min = Vector3.Min(Min, p);
        Max = Vector3.Max(Max, p);
    }

    public void Expand(AABB other)
    {
        if (other.IsEmpty) return;
        Min = Vector3.Min(Min, other.Min);
        Max = Vector3.Max(Max, other.Max);
    }

    /// <summary>
    /// True when the plane dot(n, p) + d = 0 passes through the box (touching counts): the
    /// distance of the centre is compared with the box's half extent projected on n.
    /// </summary>
    public bool IntersectsPlane(Vector3 n, float d)
    {
        if (IsEmpty) return false;
        var c = Center;
        var e = Max - c;
        float r = e.X * System.Math.Abs(n.X) + e.Y * System.Math.Abs(n.Y) + e.Z * System.Math.Abs(n.Z);
        float s = Vector3.Dot(n, c) + d;
        return System.Math.Abs(s) <= r;
    }

    /// <summary>
    /// Culling test against inward-facing planes (n.X, n.Y, n.Z, d): false only when the whole box
    /// lies outside one of them, so boxes straddling a face are kept.
    /// </summary>
    public bool InsideAllPlanes(System.ReadOnlySpan<Vector4> planes)
    {
        if (IsEmpty) return false;
        for (int i = 0; i < planes.Length; i++)
        {
            var n = new Vector3(planes[i].X, planes[i].Y, planes[i].Z);
            // The corner farthest along n: if even that one is outside, the whole box is.
            var p = new Vector3(n.X >= 0 ? Max.X : Min.X, n.Y >= 0 ? Max.Y : Min.Y, n.Z >= 0 ? Max.Z : Min.Z);
            if (Vector3.Dot(n, p) + planes[i].W < -1e-5f) return false;
        }
        return true;
    }
}
