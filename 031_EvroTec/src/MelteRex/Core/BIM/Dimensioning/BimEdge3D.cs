namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Spigolo 3D estratto da una entità BIM, proiettato in UCS.
/// </summary>
/// <param name="StartUcs">Punto iniziale del segmento in UCS.</param>
/// <param name="EndUcs">Punto finale del segmento in UCS.</param>
/// <param name="Kind">Classificazione BIM dell'entità sorgente.</param>
/// <param name="SourceId">ObjectId dell'entità sorgente.</param>
internal sealed record BimEdge3D(
    Autodesk.AutoCAD.Geometry.Point3d StartUcs,
    Autodesk.AutoCAD.Geometry.Point3d EndUcs,
    BimEntityKind Kind,
    Autodesk.AutoCAD.DatabaseServices.ObjectId SourceId)
{
    /// <summary>Lunghezza del segmento proiettato nel piano XY dell'UCS.</summary>
    public double ProjectedLength => Math.Sqrt(
        Math.Pow(EndUcs.X - StartUcs.X, 2) + Math.Pow(EndUcs.Y - StartUcs.Y, 2));

    /// <summary>Angolo del segmento nel piano XY dell'UCS (radianti).</summary>
    public double Angle => Math.Atan2(EndUcs.Y - StartUcs.Y, EndUcs.X - StartUcs.X);
}
