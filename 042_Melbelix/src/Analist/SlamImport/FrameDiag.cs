namespace Analist.SlamImport;

/// <summary>One row of the per-frame diagnostics feed.</summary>
public sealed record FrameDiag(int Index, double TimeS, int RawPoints, int ValidPoints, int SourcePoints,
    double Voxel, int Iterations, int Inliers, double InlierRatio, double RmseM, bool Ok, string Fail,
    string Strategy, double StepM, double StepDeg, double PriorDeg, double PriorErrDeg,
    int MapPoints, int MapCells, double Ms);
