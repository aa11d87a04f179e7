/*
 * Fits the transform and lens model to every correspondence in a single call, with no outlier
 * rejection, and on success returns the input correspondence list as the filtered result. Like the
 * RANSAC estimator, it clones the incoming models first and fails with null models and an empty
 * list.
 */
using System;
using System.Collections.Generic;

using CalneDor.Core;

namespace CalneDor.Stitching
{
	public sealed class SimpleLocalEstimator : LocalEstimator
	{
		public override bool EstimateTransform(Transform transform, LensModel lensModel, MosaicGraphNode nodeSource, List<Feature> featuresSource, List<Feature> featuresTarget, List<Correspondence> correspondences, out Transform transformEstimated, out LensModel lensModelEstimated, out List<Correspondence> correspondencesFiltered)
		{
			CalneDor.Core.Checks.CheckNotNull(transform);
			CalneDor.Core.Checks.CheckNotNull(nodeSource);
			CalneDor.Core.Checks.CheckCollection(featuresSource);
			CalneDor.Core.Checks.CheckCollection(featuresTarget);
			CalneDor.Core.Checks.CheckCollection(correspondences);

			transform = (Transform) transform.Clone();
			lensModel = (LensModel) lensModel.Clone();

			// No custom override here: the sample size is always the minimum support of the
			// transform plus the lens model.
			var sampleSize = transform.MinimumSupport + lensModel.GetMinimumSupport(Data.LensModelEstimation);

			// This is the point where the number of needed correspondences is too high in relation to
			// the amout that are available.
			// Stop here and fail.
			if (correspondences.Count < sampleSize)
			{
				transformEstimated = null;
				lensModelEstimated = null;
				correspondencesFiltered = new List<Correspondence>(0);

				return false;
			}

			var pointsSource = new List<Point>(correspondences.Count);
			var pointsTarget = new List<Point>(correspondences.Count);

			foreach (var correspondence in correspondences)
			{
				pointsSource.Add(featuresSource[correspondence.IndexFeatureSource].Location);
				pointsTarget.Add(featuresTarget[correspondence.IndexFeatureTarget].Location);
			}

			// Estimate replaces the clones by ref, so the caller's models stay unchanged whether
			// it succeeds or fails.
			if (Transform.Estimate(ref transform, ref lensModel, pointsSource, pointsTarget, Data.ErrorMetric, Data.LensModelEstimation, nodeSource.PictureWidth, nodeSource.PictureHeight))
			{
				transformEstimated = transform;
				lensModelEstimated = lensModel;
				// The same list instance the caller passed in is returned, not a copy.
				correspondencesFiltered = correspondences;

				return true;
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
}
