namespace Melbelix.SlamImport;

/// <summary>
/// Settings for the point-to-plane ICP lidar odometry.
/// </summary>
public sealed class LidarOdometryOptions {
    // ---- estimator / subset ----------------------------------------------------------------
    public bool ConstantVelocityPrediction { get; set; }
    /// <summary>
    /// The source scan is thinned to this voxel and then capped at MaxSourcePoints.
    /// </summary>
    public double SourceVoxel { get; set; } = 0.15;      // m
    public int MaxSourcePoints { get; set; } = 4000;
    public double MapVoxel { get; set; } = 0.1;          // m, map-side reduction
    public double MaxCorrespondenceDist { get; set; } = 0.5;   // m, search radius
    /// <summary>
    /// The index cell equals MaxCorrespondenceDist, so a neighbour search only needs to look at
    /// adjacent cells.
    /// </summary>
    public double MapCell { get; set; } = 0.5;           // m, voxel index cell
    public int MaxIterations { get; set; } = 30;
    public int InitialSearchIterations { get; set; } = 3;
    /// <summary>
    /// Iterations between searches reuse the previous correspondences. InitialSearchIterations sets
    /// how many iterations search every time before this period applies.
    /// </summary>
    public int SearchPeriod { get; set; } = 4;          // nearest neighbour every Nth correspondence iteration
    public double ConvergenceThreshold { get; set; } = 5e-5;
    public double MaxMapRadius { get; set; } = 60;       // m, radius from trajectory
    /// <summary>
    /// This is equal to MaxAcceptRmse divided by 2.
    /// </summary>
    public double PlaneFitTolerance { get; set; } = 5e-2;      // point-to-plane residual cut for inlier, metres
    public int MinInliers { get; set; } = 50;

    // ---- re-initialisation -----------------------------------------------------------------
    public int ResetAfterLostFrames { get; set; } = 25;

    // ---- degeneracy detection --------------------------------------------------------------
    //
    // The gate is tiered: a tripped check only scales how hard the new fit is trusted, and only outright
    // failure is rejected.
    public double MinInlierRatio { get; set; } = 0.05;
    /// <summary>
    /// Any RMSE above 10 cm is treated as an outright failure.
    /// </summary>
    public double MaxAcceptRmse { get; set; } = 0.100;
    /// <summary>
    /// These form a tier: below MinInlierRatio the frame is rejected, and between that and
    /// GoodInlierRatio it is only trusted less.
    /// </summary>
    public double GoodInlierRatio { get; set; } = 0.25;
    /// <summary>Wider correspondence search used only for frames rejected on first pass (recovery).</summary>
    public double RecoveryCorrespondenceDist { get; set; } = 1.5;
    /// <summary>How far from identity the dead-reckoning prior may claim the device rotated, before a weak frame is rejected as diverged.</summary>
    public double LargeRotationPriorDeg { get; set; } = 3.0;
    // ---- misc --------------------------------------------------------------------------------
    public bool Parallel { get; set; } = true;
}
