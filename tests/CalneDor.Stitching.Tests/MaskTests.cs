using System;
using Xunit;

namespace CalneDor.Stitching.Tests
{
    /// <summary>
    /// The distance maps that the distance mask maker blends by, on plain arrays.
    /// </summary>
    public class MaskTests
    {
        [Fact]
        public void DistanceTransformIsEuclidean()
        {
            var seeds = new bool[5, 7];
            seeds[2, 3] = true;

            var distances = DistanceTransform.Compute(seeds);

            Assert.Equal(0, distances[2, 3]);
            Assert.Equal(1, distances[2, 4], 5);
            Assert.Equal(Math.Sqrt(13), distances[0, 0], 5);
            Assert.Equal(Math.Sqrt(13), distances[4, 6], 5);
        }

        [Fact]
        public void DistanceTransformTakesTheNearestSeed()
        {
            var seeds = new bool[1, 10];
            seeds[0, 0] = true;
            seeds[0, 9] = true;

            var distances = DistanceTransform.Compute(seeds);

            Assert.Equal(new float[] { 0, 1, 2, 3, 4, 4, 3, 2, 1, 0 }, new[] {
                distances[0, 0], distances[0, 1], distances[0, 2], distances[0, 3], distances[0, 4],
                distances[0, 5], distances[0, 6], distances[0, 7], distances[0, 8], distances[0, 9] });
        }
    }
}
