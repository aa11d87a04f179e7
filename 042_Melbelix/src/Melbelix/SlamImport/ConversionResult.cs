/*
 * Immutable positional record that bundles the counts, bounds, optional timings and diagnostics of
 * one conversion.
 */
using System.Collections.Generic;

namespace Melbelix.SlamImport;

/// <summary>
/// The trailing parameters default to zero or null, so callers that don't track them can leave them
/// out.
/// </summary>
public sealed record ConversionResult(
    string Topic, int Frames, long PointsRead, long PointsWritten,
    (double, double, double, double, double, double) Bounds, int TrackingFailures,
    double PathLengthM, double GravityTiltDeg = 0, double ColoredFraction = 0,
    int ImagesUsed = 0, IReadOnlyDictionary<string, double>? Timings = null,
    IReadOnlyList<FrameDiag>? Diagnostics = null, int MapRestarts = 0);
