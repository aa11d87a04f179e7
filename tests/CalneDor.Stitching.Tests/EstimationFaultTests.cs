using System;
using Xunit;

namespace CalneDor.Stitching.Tests
{
    /// <summary>
    /// The correspondences the recognizers build between the features of two pictures, as
    /// callers compare them (their feature indexes need no licence).
    /// </summary>
    public class EstimationFaultTests
    {
        [Fact]
        public void CorrespondenceComparedWithNull()
        {
            var correspondence = new Correspondence(1, 2);
            Correspondence none = null;

            Assert.False(correspondence == null);
            Assert.True(correspondence != null);
            Assert.True(none == null);
            Assert.False(((IEquatable<Correspondence>)correspondence).Equals(null));
        }
    }
}
