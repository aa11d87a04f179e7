using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Modules.Compute;

/// <summary>BI-199 — Segmento 2D di facciata fisica di un muro (asse se fallback).</summary>
public readonly struct WallFaceSegment
{
    /// <summary>Handle del Wall sorgente (per join Vano→Muro e debug).</summary>
    public string WallHandle { get; }

    /// <summary>True se il segmento è l'asse centrale (fallback WallStyle mancante).</summary>
    public bool IsFallbackAxis { get; }

    /// <summary>Punto iniziale in XY (WCS, muro extruded lungo Z sull'asse XY).</summary>
    public Point2d Start { get; }
    /// <summary>Punto finale in XY.</summary>
    public Point2d End { get; }

    /// <summary>ctor.</summary>
    public WallFaceSegment(string wallHandle, bool isFallbackAxis, Point2d start, Point2d end)
    {
        // Only the XY plane is kept; the wall is assumed extruded along Z, so a segment holds no
        // height and WallHeight travels in the report instead.
        WallHandle = wallHandle;
        IsFallbackAxis = isFallbackAxis;
        Start = start;
        End = end;
    }
}
