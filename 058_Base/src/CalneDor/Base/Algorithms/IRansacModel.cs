using System.Collections.Generic;

namespace CalneDor.Base.Algorithms
{
    /// <summary>
    /// A model that <see cref="Ransac{TPoint, TParameters}"/> fits to data points.
    /// </summary>
    /// <typeparam name="TPoint">The type of a data point.</typeparam>
    /// <typeparam name="TParameters">The type of the model's parameters.</typeparam>
    public interface IRansacModel<TPoint, TParameters>
    {
        /// <summary>
        /// Gets the number of points needed to estimate the model.
        /// </summary>
        int MinimumSupport { get; }

        /// <summary>
        /// Estimates the model's parameters from the given points; returns false if they do not
        /// determine a model.
        /// </summary>
        bool Estimate(IList<TPoint> points);

        /// <summary>
        /// Gets the distance of a point from the current model.
        /// </summary>
        double GetDistance(TPoint point);

        TParameters GetParameters();

        void SetParameters(TParameters parameters);
    }
}
