using Autodesk.AutoCAD.DatabaseServices;

namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>Punto di proiezione con metadati per la quotatura.</summary>
internal sealed record BimProjectionPoint(
    double        Coordinate,
    BimEntityKind Kind,
    ObjectId      SourceId,
    string        Label,
    double        Perpendicular);
