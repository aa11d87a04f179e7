/*
 * Immutable axis-aligned box given by minimum and maximum coordinates on each axis.
 */
namespace Melbelix.SlamImport.EvroTec;

public sealed record Bounds3D(double MinX, double MinY, double MinZ, double MaxX, double MaxY, double MaxZ);
