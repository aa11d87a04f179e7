namespace EvroTec.Core.BIM.Geometry;

/// <summary>
/// Strutture PURE geometriche 2D senza dipendenze AutoCAD.
/// Testabile standalone in progetti console/xUnit senza AcDbMgd.dll.
/// </summary>
public readonly struct Vec2
{
    public readonly double X;
    public readonly double Y;
    public Vec2(double x, double y) { X = x; Y = y; }
}
