namespace CalneDor.Stitching
{
    using CalneDor.Base;
    using Checks = CalneDor.Core.Checks;
    using CalneDor.Core;
    using CalneDor.Core.Collections;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Keeps the points that are strongest and spread furthest apart. Each point is scored by its
    /// squared distance to the nearest point that is clearly stronger.
    /// </summary>
    public sealed class AdaptiveFeatureFilter : FeatureFilter
    {
        /// <summary>
        /// A neighbour counts as stronger only if this point's strength is below 90% of the
        /// neighbour's.
        /// </summary>
        private const double c_robustness = 0.9;

        public AdaptiveFeatureFilter(PictureProvider pictureProvider) : base(pictureProvider)
        {
        }

        protected override List<Feature> FilterFeaturesInternal(MosaicGraphNode node, List<Feature> features, double preScalingFactor, int imageWidth, int imageHeight)
        {
            Checks.CheckCollection(features);
            Checks.CheckTrue(imageWidth > 0);
            Checks.CheckTrue(imageHeight > 0);
            // When the level has no more points than the limit, a copy is returned unfiltered.
            if (this.Data.FeatureCount >= features.Count)
            {
                return new List<Feature>(features);
            }
            List<Feature> list = new List<Feature>(features);
            // The sort is assumed to put the strongest point first. The inner loop's early break
            // and the seeding of the result with list[0] depend on this order.
            list.Sort();
            List<Feature> list2 = new List<Feature>();
            list2.Add(list[0]);
            if (this.Data.FeatureCount > 1)
            {
                // The queue holds FeatureCount - 1 entries, and list[0] fills the remaining slot.
                PriorityQueue<double, Feature> queue = new PriorityQueue<double, Feature>(this.Data.FeatureCount - 1);
                for (int i = 1; i < list.Count; i++)
                {
                    Feature feature = list[i];
                    Point location = feature.Location;
                    double strength = feature.Strength;
                    double num4 = double.MaxValue;
                    for (int j = 0; j < i; j++)
                    {
                        Feature feature2 = list[j];
                        Point point2 = feature2.Location;
                        // Once a point is at least 90% as strong as list[j], the search stops.
                        // Points at or below j in the sort count as no stronger.
                        if (strength >= (feature2.Strength * 0.9))
                        {
                            break;
                        }
                        double num5 = location.X - point2.X;
                        double num6 = location.Y - point2.Y;
                        num4 = Math.Min(num4, (num5 * num5) + (num6 * num6));
                    }
                    // A point with no stronger neighbour keeps the value MaxValue and is never
                    // enqueued, so it can be dropped.
                    if (num4 < double.MaxValue)
                    {
                        // The distance is negated before it is enqueued, so the largest
                        // separations win. Which entries the bounded queue keeps depends on its
                        // own ordering.
                        queue.Enqueue(-num4, feature);
                    }
                }
                list2.AddRange(queue);
            }
            return list2;
        }
    }
}
