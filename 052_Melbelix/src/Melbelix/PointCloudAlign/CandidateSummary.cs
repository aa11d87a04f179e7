namespace Melbelix.PointCloudAlign;

/// <summary>Flat per-attempt summary of an alignment candidate.</summary>
public sealed record CandidateSummary(
    string Tag, double YawDeg, double SeedScale, double Scale,
    double Overlap, double WallOverlap, double OverlapInBox,
    double Rmse, int Iterations, bool Converged, double Score, string Failure);
