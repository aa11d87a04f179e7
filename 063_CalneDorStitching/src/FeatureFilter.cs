/*
 * Base for the feature thinning filters. FromType builds one of four filters from an enum value.
 * FilterFeatures splits the input by Level, hands each group to the subclass's
 * FilterFeaturesInternal and joins the results, so the FeatureCount limit in Data applies to each
 * level separately: three levels at 500 can return up to 1500 points. Data is a shared settings
 * object whose type has to suit the filter, and FeatureFilterData.FromType produces the matching
 * one.
 */
namespace CalneDor.Stitching
{
    using CalneDor.Base;
    using CalneDor.Core;
    using CalneDor.Licensing;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class FeatureFilter
    {
        private readonly PictureProvider m_pictureProvider;

        /// <summary>
        /// Runs the licence check once, before the first instance is built or any static member
        /// such as FromType is used.
        /// </summary>
        static FeatureFilter()
        {
            CalneDor.Licensing.Checks.CheckLicense(LicensedComponent.BufferedStitcher);
        }

        protected FeatureFilter(PictureProvider pictureProvider)
        {
            CalneDor.Core.Checks.CheckNotNull(pictureProvider);
            this.m_pictureProvider = pictureProvider;
        }

        public static FeatureFilter FromType(FeatureFilterType type, PictureProvider pictureProvider)
        {
            CalneDor.Core.Checks.CheckNotNull(pictureProvider);
            switch (type)
            {
                case FeatureFilterType.Adaptive:
                    return new AdaptiveFeatureFilter(pictureProvider);

                case FeatureFilterType.Area:
                    return new AreaFeatureFilter(pictureProvider);

                case FeatureFilterType.Mask:
                    return new MaskFeatureFilter(pictureProvider);

                case FeatureFilterType.Maximum:
                    return new MaximumFeatureFilter(pictureProvider);
            }
            // Enum values outside the four cases end here.
            throw new ApplicationException(string.Format("Cannot create feature filter '{0}'.", type));
        }

        public List<Feature> FilterFeatures(MosaicGraphNode node, IEnumerable<Feature> features, double preScalingFactor, int imageWidth, int imageHeight)
        {
            CalneDor.Core.Checks.CheckNotNull(node);
            // features is enumerated by the grouping and again by Count(), so a lazily produced
            // sequence runs more than once.
            CalneDor.Core.Checks.CheckCollection(features);
            CalneDor.Core.Checks.CheckTrue(imageWidth > 0);
            CalneDor.Core.Checks.CheckTrue(imageHeight > 0);
            List<Feature> list = new List<Feature>();
            // GroupBy keeps the order in which each Level first appears, so the output follows
            // that order of levels.
            using (IEnumerator<IGrouping<int, Feature>> enumerator = (from f in features group f by f.Level).GetEnumerator())
            {
                IGrouping<int, Feature> current;
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    list.AddRange(this.FilterFeaturesInternal(node, current.ToList<Feature>(), preScalingFactor, imageWidth, imageHeight));
                }
            }
            // Renumbering happens only when the total count changed. It writes into the same
            // Feature objects the caller passed in, giving each its position in the returned list.
            if (list.Count != features.Count())
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].IndexFeature = i;
                }
            }
            return list;
        }

        protected abstract List<Feature> FilterFeaturesInternal(MosaicGraphNode node, List<Feature> features, double preScalingFactor, int imageWidth, int imageHeight);

        public FeatureFilterData Data { get; set; } = new FeatureFilterData();

        protected PictureProvider PictureProvider
        {
            get
            {
                return this.m_pictureProvider;
            }
        }
    }
}
