namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies how individual elements of a coefficient matrix are computed from two feature descriptors.
    /// </summary>
    public enum DistanceMetric
    {
        /// <summary>
        /// Underlying values follow declaration order, so add new metrics at the end.
        /// </summary>
        SumSquaredDifferences,
        CrossCorrelation
    }
}
