/*
 * Records a measured distance to a boundary point, with an optional azimuth.
 */
namespace GallaTra.Core.Models;

public record MisuraLineare(string IdPuntoConfine, double DistanzaMetri, double? AzimutGradi);
