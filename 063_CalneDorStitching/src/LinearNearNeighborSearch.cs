/*
 * Answers neighbour queries by brute force. Every feature stored under the query's class is
 * measured against the query descriptor with the metric from LinearNearNeighborSearchData, and
 * each result is wrapped in a NearNeighbor and queued. The queue, sized by neighborCount, produces
 * the returned array. NearNeighbor compares by squared distance, so that is the key any ordering
 * in the queue follows.
 */
namespace CalneDor.Stitching
{
    #region Using Directives

    using System;
    using CalneDor.Core;
    using CalneDor.Core.Collections;

    #endregion

    /// <summary>
    /// For each query feature this near neighbor search finds its requested k nearest
    /// features by linearly searching all features (slow but exact).
    /// </summary>
    public sealed class LinearNearNeighborSearch : NearNeighborSearch
    {
        public LinearNearNeighborSearch(NearNeighborSearchData data) : base(data)
        {
        }

        public override NearNeighbor[] Search(
            Feature queryFeature, int queryClass, int neighborCount)
        {
            Checks.CheckNotNull(queryFeature);

            var queryDescriptor = queryFeature.Descriptor;
            Checks.CheckNotNull(queryDescriptor);

            Checks.CheckTrue(neighborCount > 0);

            var pq = new PriorityQueue<NearNeighbor>(neighborCount);

            // The cast throws InvalidCastException if this search was built with another kind of
            // search data, since NearNeighborSearch.FromType passes the data through unchecked.
            var metric = ((LinearNearNeighborSearchData)Data).Metric;

            switch (metric)
            {
                case DistanceMetric.SumSquaredDifferences:
                    {
                        // Indexing Features throws for a class that has no entry; the public
                        // two-argument Search checks for that first and returns an empty array. An
                        // empty list leaves the queue empty.
                        foreach (var comparedFeature in Features[queryClass])
                        {
                            double distanceSquared =
                                DistanceMeasurement.GetDistanceSsd(
                                    queryDescriptor, comparedFeature.Descriptor);
                            pq.Enqueue(new NearNeighbor(distanceSquared, comparedFeature));
                        }
                    }
                    break;
                case DistanceMetric.CrossCorrelation:
                    {
                        foreach (var comparedFeature in Features[queryClass])
                        {
                            // Squaring also keeps the stored value non-negative, as the
                            // NearNeighbor constructor requires, and Distance later returns the
                            // magnitude: a result of -0.5 is stored as 0.25 and reported as 0.5.
                            double distance = DistanceMeasurement.GetDistanceCc(
                                    queryDescriptor, comparedFeature.Descriptor);
                            // NearNeighbor takes a squared distance, so the cross correlation
                            // distance is squared before it goes in.
                            pq.Enqueue(new NearNeighbor(distance * distance, comparedFeature));
                        }
                    }
                    break;
                default:
                    // Reached only for metric values other than the two handled above.
                    throw new ApplicationException(String.Format(
                        @"Unknown distance metric '{0}'.", metric));
            }

            return pq.ToArray();
        }
    }
}
