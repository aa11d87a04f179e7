/*
 * Pairs a pixel position (XPixel, YPixel) with its Est and Nord coordinates.
 */
namespace GallaTra.Core.Transform;

public readonly record struct CrocicchioParametrico(
    double XPixel,
    double YPixel,
    double Est,
    double Nord);
