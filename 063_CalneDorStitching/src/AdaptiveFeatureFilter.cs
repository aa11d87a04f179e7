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
            List<Feature> sorted = new List<Feature>(features);
            // The sort is assumed to put the strongest point first. The inner loop's early break
            // and the seeding of the result with sorted[0] depend on this order.
            sorted.Sort();
            List<Feature> kept = new List<Feature>();
            kept.Add(sorted[0]);
            if (this.Data.FeatureCount > 1)
            {
                // The queue holds FeatureCount - 1 entries, and sorted[0] fills the remaining slot.
                PriorityQueue<double, Feature> queue = new PriorityQueue<double, Feature>(this.Data.FeatureCount - 1);
                for (int i = 1; i < sorted.Count; i++)
                {
                    Feature feature = sorted[i];
                    Point location = feature.Location;
                    double strength = feature.Strength;
                    double nearestSquaredDistance = double.MaxValue;
                    for (int j = 0; j < i; j++)
                    {
                        Feature stronger = sorted[j];
                        Point strongerLocation = stronger.Location;
                        // Once a point is at least 90% as strong as sorted[j], the search stops.
                        // Points at or below j in the sort count as no stronger.
                        if (strength >= (stronger.Strength * c_robustness))
                        {
                            break;
                        }
                        double dx = location.X - strongerLocation.X;
                        double dy = location.Y - strongerLocation.Y;
                        nearestSquaredDistance = Math.Min(nearestSquaredDistance, (dx * dx) + (dy * dy));
                    }
                    // A point with no stronger neighbour keeps the value MaxValue, the largest
                    // separation, so it ranks first. The distance is negated before it is
                    // enqueued, so the largest separations win. Which entries the bounded queue
                    // keeps depends on its own ordering.
                    queue.Enqueue(-nearestSquaredDistance, feature);
                }
                kept.AddRange(queue);
            }
            return kept;
        }
    }
}
