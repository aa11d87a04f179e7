/*
 * Holds the identity, planar coordinates and optional elevation shared by point types.
 */
namespace GallaTra.Core.Models;

public abstract class PuntoBase
{
    public required string Id { get; set; }
    public double X { get; set; }
    public double Y { get; set; }
    public double? Z { get; set; }
}
