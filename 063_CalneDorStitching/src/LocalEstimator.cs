namespace CalneDor.Stitching
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using CalneDor.Core;

    #endregion

    /// <summary>
    /// Base class for all local estimation algorithms.
    /// </summary>
    public abstract class LocalEstimator
    {
        static LocalEstimator()
        {
            Licensing.Checks.CheckLicense(Licensing.LicenseModuleTypes.Stitching);
        }

        /// <summary>
        /// Creates a local estimator based on an estimation method.
        /// </summary>
        /// <param name="type">The estimation method.</param>
        /// <returns>A local estimator.</returns>
        public static LocalEstimator FromType(LocalEstimatorType type)
        {
            LocalEstimator localEstimator;

            switch (type)
            {
                case LocalEstimatorType.Simple:
                    localEstimator = new SimpleLocalEstimator();
                    break;
                case LocalEstimatorType.Ransac:
                    localEstimator = new RansacLocalEstimator();
                    break;
                default:
                    throw new ApplicationException(String.Format(
                        @"Unkown local estimator type '{0}'.", type));
            }

            // set appropriate data
            localEstimator.m_data = LocalEstimatorData.FromType(type);

            return localEstimator;
        }

        /// <summary>
        /// Calculates the transfer error from a source point to a target point.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="lensModel">The lens model.</param>
        /// <param name="pSource">The source point.</param>
        /// <param name="pTarget">The target point.</param>
        /// <param name="distance">The resulting distance.</param>
        /// <returns>True if the distance could be calculated, false otherwise.</returns>
        protected static bool GetDistanceSquaredTransfer(
            Point pSource, Point pTarget, Transform transform, LensModel lensModel,
            out double distance)
        {
            Point pTransformed;

            // A point that cannot be projected gives false and a distance of 0, which must not be
            // read as a perfect match.
            if (!GetPointTransform(pSource, transform, lensModel, out pTransformed))
            {
                distance = 0.0;
                return false;
            }

            distance = Point.GetDistanceSquared(pTransformed, pTarget);

            return true;
        }

        /// <summary>
        /// Calculates the symmetric transfer error from a source point to a target point.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="transformInverse">The inverse transform.</param>
        /// <param name="lensModel">The lens model.</param>
        /// <param name="pSource">The source point.</param>
        /// <param name="pTarget">The target point.</param>
        /// <param name="distance">The resulting distance.</param>
        /// <returns>True if the distance could be calculated, false otherwise.</returns>
        protected static bool GetDistanceSquaredSymmetricTransfer(
            Point pSource, Point pTarget, Transform transform, Transform transformInverse,
            LensModel lensModel, out double distance)
        {
            Point pTransformedSource;

            if (!GetPointTransform(pSource, transform, lensModel, out pTransformedSource))
            {
                distance = 0.0;
                return false;
            }

            Point pTransformedTarget;

            if (!GetPointTransform(pTarget, transformInverse, lensModel, out pTransformedTarget))
            {
                distance = 0.0;
                return false;
            }

            // The mean of forward and backward squared errors; errors of 4 and 2 give 3.
            distance = (Point.GetDistanceSquared(pTransformedSource, pTarget) +
                Point.GetDistanceSquared(pTransformedTarget, pSource)) / 2.0;

            return true;
        }

        /// <summary>
        /// Transforms a point according to the provided parameters.
        /// </summary>
        /// <param name="p">The point to transform.</param>
        /// <param name="transform">The transform.</param>
        /// <param name="lensModel">The lens model.</param>
        /// <param name="pTransformed">The transformed point.</param>
        /// <returns>True if the transformation was successful, false otherwise.</returns>
        private static bool GetPointTransform(
            Point p, Transform transform, LensModel lensModel, out Point pTransformed)
        {
            // apply the lens model's inverse transformation first
            var pProjected = lensModel.TransformPointInverse(p);
            pTransformed = pProjected;

            // Any undefined step stops the chain and reports failure.
            if (pProjected.IsUndefined)
            {
                return false;
            }

            // transform the given feature with the previously estimated transform  
            var pTransformedIntermediate = transform.TransformPoint(pProjected);

            if (pTransformedIntermediate.IsUndefined)
            {
                return false;
            }

            // apply the lens model's forward transformation afterwards
            pTransformedIntermediate = lensModel.TransformPointForward(pTransformedIntermediate);

            if (pTransformedIntermediate.IsUndefined)
            {
                return false;
            }

            pTransformed = pTransformedIntermediate;

            return true;
        }

        private LocalEstimatorData m_data;

        public LocalEstimatorData Data
        {
            get { return m_data; }
            set
            {
                // Null data is rejected; the estimator always needs data.
                Checks.CheckNotNull(value);

                m_data = value;
            }
        }

        /// <summary>
        /// Estimates the transform for the given correspondence set.
        /// </summary>
        /// <param name="transform">The initial transform.</param>
        /// <param name="lensModel">The lens model.</param>
        /// <param name="nodeSource">The source node.</param>
        /// <param name="featuresSource">The source features.</param>
        /// <param name="featuresTarget">The target features.</param>
        /// <param name="correspondences">The input correspondence set.</param>
        /// <param name="transformEstimated">The estimated transform.</param>
        /// <param name="lensModelEstimated">The estimated lens model, if different from the 
        /// initial one.</param>
        /// <param name="correspondencesFiltered">The filtered correspondence set.</param>
        /// <returns>True if the estimation succeeded, false otherwise.</returns>
        public abstract bool EstimateTransform(
            Transform transform, LensModel lensModel,
            MosaicGraphNode nodeSource, List<Feature> featuresSource,
            List<Feature> featuresTarget, List<Correspondence> correspondences,
            out Transform transformEstimated, out LensModel lensModelEstimated,
            out List<Correspondence> correspondencesFiltered);
    }
}
