/*
 * Caps a node's feature list at the count in the filter data. It sorts a copy by the feature
 * type's own ordering and keeps that many from the front. The input list is never modified.
 */
using System;
using System.Collections.Generic;

using CalneDor.Base;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Rejects features, leaving only a certain number of features with the greatest distance value.
    /// </summary>
    public sealed class MaximumFeatureFilter : FeatureFilter
    {
        public MaximumFeatureFilter(PictureProvider pictureProvider)
            : base(pictureProvider)
        {

        }

        #region FeatureFilter Overrides

        protected override List<Feature> FilterFeaturesInternal(MosaicGraphNode node, List<Feature> features, double preScalingFactor, int imageWidth, int imageHeight)
        {
            ushort requiredCount = Data.FeatureCount;

            int count = features.Count;

            // When enough features are already present, a copy of all of them is returned; for
            // example, a required count of 500 with 300 features returns all 300.
            if (requiredCount >= count)
            {
                return new List<Feature>(features);
            }

            List<Feature> localFeatures = new List<Feature>(features);

            localFeatures.Sort();

            // For example, 1000 features with a count of 500 return the first 500 after sorting.
            return localFeatures.GetRange(0, Data.FeatureCount);
        }

        #endregion
    }
}
