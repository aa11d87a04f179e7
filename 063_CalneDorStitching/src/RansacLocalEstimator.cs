/*
 * Estimates the transform and lens model that map source features onto target features using
 * RANSAC. Each trial draws a random minimal sample of correspondences, fits a model to it and
 * scores every other correspondence against a squared distance threshold. The best set wins by
 * inlier count, then by lower total error. When Guided is set, the best set is refitted repeatedly
 * and grows with correspondences on unused features until a round adds none. The inputs are cloned
 * first, so the caller's transform and lens model are not changed, and every failure returns null
 * models with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalneDor.Base.Math;

using CalneDor.Core;

namespace CalneDor.Stitching
{
	public sealed class RansacLocalEstimator : LocalEstimator
	{
		private const int Seed = 10;

		/// <summary>
		/// Trials needed so that, with the given probability, at least one sample is all inliers:
		/// log(1-p)/log(1-w^s), rounded up and at least 1. For p=0.995, w=0.5, s=4:
		/// ln(0.005)/ln(0.9375) ≈ 82.09, which gives 83.
		/// </summary>
		public static int GetTrialCount(double probability, double inlierPercentage, int sampleSize)
		{
			CalneDor.Core.Checks.CheckDouble(probability, 0.0, 1.0, false);
			CalneDor.Core.Checks.CheckDouble(inlierPercentage, 0.0, 1.0, false);
			CalneDor.Core.Checks.CheckTrue(sampleSize > 0);

			return Math.Max((int) Math.Ceiling(Math.Log(1.0 - probability) / Math.Log(1.0 - Math.Pow(inlierPercentage, sampleSize))), 1);
		}

		public override bool EstimateTransform(Transform transform, LensModel lensModel, MosaicGraphNode nodeSource, List<Feature> featuresSource, List<Feature> featuresTarget, List<Correspondence> correspondences, out Transform transformEstimated, out LensModel lensModelEstimated, out List<Correspondence> correspondencesFiltered)
		{
			CalneDor.Core.Checks.CheckNotNull(transform);
			CalneDor.Core.Checks.CheckNotNull(nodeSource);
			CalneDor.Core.Checks.CheckCollection(featuresSource);
			CalneDor.Core.Checks.CheckCollection(featuresTarget);
			CalneDor.Core.Checks.CheckCollection(correspondences);

			// Assign as a variable to avoid too many indirections later.
			var data = (RansacLocalEstimatorData) Data;

			transform = (Transform) transform.Clone();
			lensModel = (LensModel) lensModel.Clone();

			// The minimum support of the transform plus the lens model, raised to CustomSampleSize
			// when that is larger. A custom size of 0 leaves the minimum in place.
			var sampleSize = Math.Max(transform.MinimumSupport + lensModel.GetMinimumSupport(data.LensModelEstimation), data.CustomSampleSize);

			// This is the point where the number of needed correspondences is too high in relation to
			// the amout that are available.
			// Stop here and fail.
			if (correspondences.Count <= sampleSize)
			{
				transformEstimated = null;
				lensModelEstimated = null;
				correspondencesFiltered = new List<Correspondence>(0);

				return false;
			}

			// The fixed seed makes the sequence of samples, and so the result, repeat for
			// identical input.
			var randomGenerator = new Random(Seed);

			// Squared because every distance function below reports squared distances.
			var threshold = data.Threshold.Sqr();

			// A custom trial count of 0 means the count is derived from probability, inlier
			// percentage and sample size.
			var trials = data.CustomTrialCount != 0 ? data.CustomTrialCount : GetTrialCount(data.Probability, data.InlierPercentage, sampleSize);

			var correspondencesT = new List<Correspondence>(correspondences.Count);
			var indicesUsed = new HashSet<Int32>();
			var indicesUsedTarget = new HashSet<Int32>();
			var correspondencesMaximum = new List<Correspondence>(correspondences.Count);

			// Holds the total error of the best set so far. It starts at the largest value so the
			// first qualifying set is accepted.
			double errorMaximum = Double.MaxValue;

			// Scratch models reused by every trial. Transform.Estimate overwrites them by ref, and
			// only a winning trial copies them into transform and lensModel.
			var transformT = (Transform) transform.Clone();
			var lensModelT = (LensModel) lensModel.Clone();

			var pointsSource = new List<Point>(correspondences.Count);
			var pointsTarget = new List<Point>(correspondences.Count);

			for (; trials > 0; trials--)
			{
				Func<Point, Point, bool> getDistanceSquared = null;

				double distanceSquared;

				correspondencesT.Clear();
				indicesUsed.Clear();

				// Draws distinct correspondence indices. This always finishes because the check
				// above ensures there are more correspondences than the sample needs.
				while (correspondencesT.Count < sampleSize)
				{
					var index = randomGenerator.Next(correspondences.Count);

					if (indicesUsed.Contains(index))
					{
						continue;
					}

					correspondencesT.Add(correspondences[index]);
					indicesUsed.Add(index);
				}

				// A sample in which two correspondences share a target feature is discarded, and
				// that still uses up one trial.
				indicesUsedTarget.Clear();

				var sharesTarget = false;

				foreach (var correspondence in correspondencesT)
				{
					var indexFeatureTarget = correspondence.IndexFeatureTarget;

					if (indicesUsedTarget.Contains(indexFeatureTarget))
					{
						sharesTarget = true;

						break;
					}

					indicesUsedTarget.Add(indexFeatureTarget);
				}

				if (sharesTarget)
				{
					continue;
				}

				pointsSource.Clear();
				pointsTarget.Clear();

				foreach (var correspondence in correspondencesT)
				{
					pointsSource.Add(featuresSource[correspondence.IndexFeatureSource].Location);
					pointsTarget.Add(featuresTarget[correspondence.IndexFeatureTarget].Location);
				}

				if (Transform.Estimate(ref transformT, ref lensModelT, pointsSource, pointsTarget, data.ErrorMetric, data.LensModelEstimation, nodeSource.PictureWidth, nodeSource.PictureHeight))
				{
					distanceSquared = 0.0;

					// The delegate writes distanceSquared through the captured variable. For this
					// reason the && below must call getDistanceSquared before it reads
					// distanceSquared.
					switch (data.ErrorMetric)
					{
						case ErrorMetric.SymmetricTransfer:
						{
							{
								var transformTInv = transformT.GetInverse();

								getDistanceSquared = (a, b) => GetDistanceSquaredSymmetricTransfer(a, b, transformT, transformTInv, lensModelT, out distanceSquared);

								break;
							}
						}

						case ErrorMetric.Transfer:
						{
							getDistanceSquared = delegate (Point a, Point b)
							{
								return GetDistanceSquaredTransfer(a, b, transformT, lensModelT, out distanceSquared);
							};

							break;
						}

						default:
						{
							throw new ApplicationException(string.Format(CalneDor.Strings.Strings.Mosaic_UnknownErrorMetric, data.ErrorMetric));
						}
					}

					var errorT = 0.0;

					// Sample members are skipped. Each other correspondence adds its squared
					// distance when it is an inlier, and adds the full squared threshold when it
					// is not. With the default threshold of 16, each outlier costs 256.
					for (var index = 0; index < correspondences.Count; index++)
					{
						if (indicesUsed.Contains(index))
						{
							continue;
						}

						var correspondenceT = correspondences[index];

						var pointSource = featuresSource[correspondenceT.IndexFeatureSource].Location;
						var pointTarget = featuresTarget[correspondenceT.IndexFeatureTarget].Location;

						if (getDistanceSquared(pointSource, pointTarget) && (distanceSquared < threshold))
						{
							correspondencesT.Add(correspondenceT);
							errorT += distanceSquared;
						}
						else
						{
							errorT += threshold;
						}
					}

					// correspondencesT starts with the sample, so a count equal to sampleSize
					// means no extra inliers were found, and that trial is never kept.
					if ((correspondencesT.Count != sampleSize) && ((correspondencesT.Count > correspondencesMaximum.Count) || ((correspondencesT.Count == correspondencesMaximum.Count) && (errorT < errorMaximum))))
					{
						correspondencesMaximum.Clear();
						correspondencesMaximum.AddRange(correspondencesT);

						errorMaximum = errorT;

						transformT.Parameters.CopyTo(transform.Parameters, 0);
						// Only the lens parameters selected by LensModelEstimation are copied; the
						// rest of the cloned lens model keeps its input values.
						lensModel.SetParameters(data.LensModelEstimation, lensModelT.GetParameters(data.LensModelEstimation));

						// Stop if all correspondences are used (very unlikely) to save time.
						if (correspondencesT.Count == correspondences.Count)
						{
							break;
						}
					}
				}
			}

			// No subsets of correspondences could establish a mapping.
			if (correspondencesMaximum.Any() == false)
			{
				transformEstimated = null;
				lensModelEstimated = null;
				correspondencesFiltered = new List<Correspondence>(0);

				return false;
			}

			// Setup variables for the guided ransac.
			if (data.Guided)
			{
				indicesUsed.Clear();
				indicesUsedTarget.Clear();

				foreach (var correspondenceT in correspondencesMaximum)
				{
					indicesUsed.Add(correspondenceT.IndexFeatureSource);
					indicesUsedTarget.Add(correspondenceT.IndexFeatureTarget);
				}

				// Each round refits on the current best set with ErrorMetricGuided and adds unused
				// correspondences that fall within the threshold. The loop stops when a round adds
				// none, so it is bounded by the number of correspondences.
				for (;;)
				{
					Func<Point, Point, bool> getDistanceSquared = null;

					double distanceSquared;

					correspondencesT.Clear();
					correspondencesT.AddRange(correspondencesMaximum);

					pointsSource.Clear();
					pointsTarget.Clear();

					foreach (var correspondenceT in correspondencesT)
					{
						pointsSource.Add(featuresSource[correspondenceT.IndexFeatureSource].Location);
						pointsTarget.Add(featuresTarget[correspondenceT.IndexFeatureTarget].Location);
					}

					if (Transform.Estimate(ref transformT, ref lensModelT, pointsSource, pointsTarget, data.ErrorMetricGuided, data.LensModelEstimation, nodeSource.PictureWidth, nodeSource.PictureHeight))
					{
						distanceSquared = 0.0;

						switch (data.ErrorMetricGuided)
						{
							case ErrorMetric.SymmetricTransfer:
							{
								{
									var transformTInv = transformT.GetInverse();

									getDistanceSquared = (a, b) => GetDistanceSquaredSymmetricTransfer(a, b, transformT, transformTInv, lensModelT, out distanceSquared);

									break;
								}
							}

							case ErrorMetric.Transfer:
							{
								getDistanceSquared = delegate (Point a, Point b)
								{
									return GetDistanceSquaredTransfer(a, b, transformT, lensModelT, out distanceSquared);
								};

								break;
							}

							default:
							{
								throw new ApplicationException(string.Format(CalneDor.Strings.Strings.Mosaic_UnknownErrorMetric, data.ErrorMetric));
							}
						}

						var correspondenceCount = correspondencesT.Count;

						foreach (var correspondence in correspondences)
						{
							var indexFeatureSource = correspondence.IndexFeatureSource;

							var indexFeatureTarget = correspondence.IndexFeatureTarget;

							if (indicesUsed.Contains(indexFeatureSource) || indicesUsedTarget.Contains(indexFeatureTarget))
							{
								continue;
							}

							var pointSource = featuresSource[indexFeatureSource].Location;
							var pointTarget = featuresTarget[indexFeatureTarget].Location;

							if (getDistanceSquared(pointSource, pointTarget) && (distanceSquared < threshold))
							{
								correspondencesT.Add(correspondence);
								indicesUsed.Add(indexFeatureSource);
								indicesUsedTarget.Add(indexFeatureTarget);
							}
						}

						var correspondenceCountFinal = correspondencesT.Count;

						// When nothing is added, the models copied at the end of the previous
						// round, or by the RANSAC stage, are kept.
						if (correspondenceCountFinal <= correspondenceCount)
						{
							break;
						}

						correspondencesMaximum.Clear();
						correspondencesMaximum.AddRange(correspondencesT);

						transformT.Parameters.CopyTo(transform.Parameters, 0);
						lensModel.SetParameters(data.LensModelEstimation, lensModelT.GetParameters(data.LensModelEstimation));
					}
					else
					{
						transformEstimated = null;
						lensModelEstimated = null;
						correspondencesFiltered = new List<Correspondence>(0);

						return false;
					}
				}
			}

			// These are the clones made at entry, updated in place by each accepted result.
			transformEstimated = transform;
			lensModelEstimated = lensModel;
			correspondencesFiltered = correspondencesMaximum;

			return true;
		}
	}
}
