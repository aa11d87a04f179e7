using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Core;
using t = CalneDor.Core.Strings;

namespace CalneDor.Stitching {

    /// <summary>
    /// Filters correspondence matches between two images wrapped by a mosaic graph.
    /// </summary>
    public sealed class CorrespondenceFilter {

        /// <summary>
        /// Serves as a static initializer.
        /// </summary>
        static CorrespondenceFilter() {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        private CorrespondenceFilterData data = new CorrespondenceFilterData();
        private readonly double averageError;

        /// <summary>
        /// Gets or sets the filter data used for the <see cref="FilterCorrespondences"/> method.
        /// </summary>
        public CorrespondenceFilterData Data {
            get { return data; }
            set {
                Checks.CheckNotNull(value);
                data = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrespondenceFilter"/> class 
        /// using the specified collection of near neighbors between each source and target feature.
        /// </summary>
        /// <param name="nearNeighborsAll">
        /// The collection of near neighbors between each source and target feature.
        /// </param>
        public CorrespondenceFilter(ICollection<NearNeighbor[]> nearNeighborsAll) {
            // Every entry needs at least two neighbors, because the second-nearest distance is
            // what the average below is built from.
            Checks.CheckCollection(nearNeighborsAll);

            foreach (NearNeighbor[] nearNeighbors in nearNeighborsAll) {
                Checks.CheckTrue(nearNeighbors.Length >= 2);
            }

            // The average of the squared distance to the second-nearest neighbor over all features
            // serves as the denominator of the ratio test. For example, second-neighbor values of
            // 4 and 8 give an average of 6. An empty collection would divide by zero, which
            // depends on CheckCollection rejecting it.
            averageError = nearNeighborsAll.Sum(a => a[1].DistanceSquared) / nearNeighborsAll.Count;
        }

        /// <summary>
        /// Filters the correspondence matches between the source and target features
        /// and returns a dictionary containing a <see cref="NearNeighbor"/> array for each source feature.
        /// </summary>
        /// <param name="nodes">The nodes array.</param>
        /// <param name="sourceFeatures">The source features array.</param>
        /// <param name="correspondenceMatches">The correspondence matches to filter.</param>
        /// <returns>The filtered correspondence matches.</returns>
        public Dictionary<int, NearNeighbor[]> FilterCorrespondences(
            IDictionary<int, MosaicGraphNode> nodes,
            IList<Feature> sourceFeatures,
            Dictionary<int, NearNeighbor[]> correspondenceMatches) {

            Checks.CheckCollection(correspondenceMatches);
            foreach (KeyValuePair<int, NearNeighbor[]> item in correspondenceMatches) {
                int key = item.Key;
                NearNeighbor[] value = item.Value;
                Checks.CheckTrue(key >= 0);
                Checks.CheckNotNull(value);
                Checks.CheckTrue(value.Length >= 2);
            }

            // Ratio test: a match is kept when its nearest squared distance divided by the average
            // error is under RatioThreshold. With an average of 6 and a threshold of 0.5, a
            // nearest squared distance of 2 passes (0.33) and 4 fails (0.67).
            var q = from correspondenceMatch in correspondenceMatches
                    where correspondenceMatch.Value[0].DistanceSquared / averageError < Data.RatioThreshold
                    select correspondenceMatch;

            // The distance test is skipped when DistanceThreshold equals its maximum of 1.0, the
            // default.
            if (Data.UseDistanceThreshold) {
                // Each image's size is its diagonal, and the two diagonals are combined by their
                // geometric mean. For example, 800x600 and 1600x1200 give diagonals of 1000 and
                // 2000, so wConn is about 1414; at a threshold of 0.5, points more than about 707
                // apart are dropped.
                q = from correspondenceMatch in q
                    let sourceFeature = sourceFeatures[correspondenceMatch.Key]
                    let nearNeighbor = correspondenceMatch.Value.First()
                    let targetFeature = nearNeighbor.Feature
                    let sourceNode = nodes[sourceFeature.IndexNode]
                    let targetNode = nodes[targetFeature.IndexNode]
                    let wSource = Math.Sqrt(sourceNode.PictureWidth * sourceNode.PictureWidth + sourceNode.PictureHeight * sourceNode.PictureHeight)
                    let wTarget = Math.Sqrt(targetNode.PictureWidth * targetNode.PictureWidth + targetNode.PictureHeight * targetNode.PictureHeight)
                    let wConn = Math.Sqrt(wSource * wTarget)
                    let startPoint = sourceFeature.Location
                    let endPoint = targetFeature.Location
                    where Point.GetDistance(startPoint, endPoint) <= wConn * Data.DistanceThreshold
                    select correspondenceMatch;
            }

            // The query is deferred, so Data is read here; a new Data assigned between building
            // and enumerating the query would still take effect.
            return q.ToDictionary(a => a.Key, a => a.Value);
        }
    }
}
