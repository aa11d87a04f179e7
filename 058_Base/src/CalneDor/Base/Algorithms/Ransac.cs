using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Core;

namespace CalneDor.Base.Algorithms
{
    /// <summary>
    /// Implements RANSAC estimator.
    /// </summary>
    /// <typeparam name="TPoint">Type of point samples.</typeparam>
    /// <typeparam name="TParameters">Type of model parameters.</typeparam>
    public sealed class Ransac<TPoint, TParameters>
    {
        /// <summary>
        /// Seed.
        /// </summary>
        private const int Seed = 10;

        /// <summary>
        /// Gets the number of trials to satisfy the specified task assumptions and constains.
        /// </summary>
        /// <param name="p">Probability.</param>
        /// <param name="w">Probability.</param>
        /// <param name="n">Minimum data points needed to estimate the model.</param>
        /// <returns>The number of trials.</returns>
        public static int GetTrialCount(double p, double w, int n)
        {
            // p is the wanted chance that at least one trial draws only inliers, w the inlier
            // share; both must lie in 0..1, and n is the sample size per trial.
            Core.Checks.CheckDouble(p, 0, 1, false);
            Core.Checks.CheckDouble(w, 0, 1, false);
            Core.Checks.CheckTrue(n > 0);

            // k = log(1 - p) / log(1 - w^n)
            return System.Math.Max((int)System.Math.Ceiling(System.Math.Log(1 - p) / System.Math.Log(1 - System.Math.Pow(w, n))), 1);
        }

        /// <summary>
        /// Estimates the best-fit using the specified model and threshold.
        /// </summary>
        /// <param name="model">Model.</param>
        /// <param name="data">Data.</param>
        /// <param name="n">The number of attempts to repeat.</param>
        /// <param name="threshold">The threshold which defines value as inlier.</param>
        /// <param name="bestFitInliers">Calculated best-fit inlier points.</param>
        /// <returns><see langword="true"/> if best-fit is found; otherwise, <see langword="false"/>.</returns>
        public bool Estimate(IRansacModel<TPoint, TParameters> model, IList<TPoint> data, int n, double threshold, out List<TPoint> bestFitInliers)
        {
            Core.Checks.CheckNotNull(model);
            Core.Checks.CheckEnumerable(data, false);
            Core.Checks.CheckTrue(n > 0);
            Core.Checks.CheckDouble(threshold);
            Core.Checks.CheckTrue(threshold >= 0);

            bestFitInliers = new List<TPoint>();

            // Too few points to draw one distinct sample; returning here also keeps the sampling
            // loop below from spinning forever.
            if (data.Count < model.MinimumSupport)
            {
                return false;
            }

            // A fixed seed makes every run over the same data draw the same samples, so results
            // are repeatable.
            var rand = new Random(Seed);

            var points = new List<TPoint>();
            var sampledIndexes = new HashSet<int>();

            var bestFitParameters = default(TParameters);

            // Each trial draws MinimumSupport distinct indexes, fits the model to them, then
            // counts the remaining points within threshold as inliers.
            for (var counter = 0; counter < n; counter++)
            {
                points.Clear();
                sampledIndexes.Clear();

                // Sampling repeats on duplicate indexes; this ends because the earlier check keeps
                // data.Count at or above MinimumSupport.
                while (points.Count < model.MinimumSupport)
                {
                    var randomIndex = rand.Next(data.Count);

                    if (!sampledIndexes.Contains(randomIndex))
                    {
                        points.Add(data[randomIndex]);
                        sampledIndexes.Add(randomIndex);
                    }
                }

                // A sample the model cannot fit is skipped without counting as a best fit.
                if (!model.Estimate(points))
                {
                    continue;
                }

                for (var index = 0; index < data.Count; index++)
                {
                    // Sampled points are already in the list, so skipping them avoids adding them
                    // twice.
                    if (sampledIndexes.Contains(index))
                    {
                        continue;
                    }

                    var test = data[index];

                    if (model.GetDistance(test) < threshold)
                    {
                        points.Add(test);
                    }
                }

                // Only a strictly larger inlier set replaces the best; on a tie the earlier trial
                // wins.
                if (points.Count <= bestFitInliers.Count)
                {
                    continue;
                }

                bestFitInliers.Clear();
                bestFitInliers.AddRange(points);

                // Parameters are saved now because later trials re-estimate and overwrite the
                // model's state.
                bestFitParameters = model.GetParameters();

                // Every point is an inlier, so no later trial can do better.
                if (points.Count == data.Count)
                {
                    break;
                }
            }

            if (!bestFitInliers.Any())
            {
                return false;
            }

            // The model ends up holding the best trial's parameters, not those of the last trial
            // run.
            model.SetParameters(bestFitParameters);

            return true;
        }
    }
}
