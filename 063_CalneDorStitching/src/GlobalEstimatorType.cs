namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the type of a global estimator.
    /// </summary>
    public enum GlobalEstimatorType
    {
        /// <summary>
        /// Underlying values follow declaration order, so add new estimators at the end.
        /// </summary>
        Sequential,
        Bundle
    }
}
