using Autodesk.AutoCAD.Geometry;

namespace Melbelix.PointCloudAlign;

public sealed record RegistrationResult
{
	public Matrix3d Transform { get; init; } = Matrix3d.Identity;

	public double Rmse { get; init; }

	public double Overlap { get; init; }

	public double WallOverlap { get; init; } = double.NaN;

	public double OverlapInBox { get; init; } = double.NaN;

	public IReadOnlyList<CandidateSummary> Candidates { get; init; }
		= Array.Empty<CandidateSummary>();

	public string? ChosenTag { get; init; }

	public double[]? PreviewFixed { get; init; }

	public double[]? PreviewMoving { get; init; }

	/// <summary>
	/// Length of the transformed X axis, so 1.0 means no scaling; a matrix scaled by 1.02 gives
	/// 1.02. This assumes the scaling is uniform.
	/// </summary>
	public double Scale => Transform.CoordinateSystem3d.Xaxis.Length;

	/// <summary>
	/// The overlap used for the acceptance decision: geometric mean of
	/// wall overlap and in-box overlap, falling back to the wall overlap,
	/// or to the plain overlap when the wall overlap is undefined.
	/// </summary>
	public double EffectiveOverlap
	{
		get
		{
			if (double.IsNaN(WallOverlap) || double.IsNaN(OverlapInBox))
				return double.IsNaN(WallOverlap) ? Overlap : WallOverlap;
			// For example, a wall overlap of 0.81 and an in-box overlap of 0.49 give 0.63, so one
			// weak figure pulls the result down.
			return Math.Sqrt(WallOverlap * OverlapInBox);
		}
	}

	public int Iterations { get; init; }

	public bool Converged { get; init; }

	public int FixedCount { get; init; }

	public int MovingCount { get; init; }

	public double AmbiguityRatio { get; init; }

	public string? Failure { get; init; }

	/// <summary>
	/// Any failure reason, including an empty string, counts as failure.
	/// </summary>
	public bool Success => Failure is null;

	/// <summary>
	/// Scale drift is checked only when scale estimation is on; otherwise Scale is ignored.
	/// </summary>
	public bool IsAcceptable(AlignOptions o) =>
		Success && EffectiveOverlap >= o.MinOverlap
		&& Rmse <= o.FinalMaxDistance
		&& AmbiguityRatio <= o.MaxAmbiguity
		&& (!o.EstimateScale
			|| Math.Abs(Scale - 1.0) <= o.MaxScaleDeviation);
}
