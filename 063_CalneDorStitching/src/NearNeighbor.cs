namespace CalneDor.Stitching
{
    #region Using Directives

    using System;
    using CalneDor.Core;
    using MathNet.Numerics;

    #endregion

    /// <summary>
    /// Represents a found near neighbor. Each near neighbor object stores
    /// a feature which is a near neighbor to the query feature at a given
    /// distance away from it.
    /// </summary>
    public struct NearNeighbor : IEquatable<NearNeighbor>, IComparable<NearNeighbor>, IComparable
    {
        /// <summary>
        /// License check runs before the first NearNeighbor is made.
        /// </summary>
        static NearNeighbor()
        {
            Licensing.Checks.CheckLicense(Licensing.LicenseModuleTypes.Stitching);
        }

        private readonly double m_distanceSquared;
        private readonly Feature m_feature;

        /// <summary>
        /// Gets the distance of this near neighbor to the query.
        /// </summary>
        public double Distance
        {
            // The square root is taken on each access; compare DistanceSquared in hot loops.
            get { return Math.Sqrt(m_distanceSquared); }
        }

        /// <summary>
        /// Gets the squared distance of this near neighbor to the query.
        /// </summary>
        public double DistanceSquared
        {
            get { return m_distanceSquared; }
        }

        /// <summary>
        /// Gets the contained feature.
        /// </summary>
        public Feature Feature
        {
            get { return m_feature; }
        }

        /// <summary>
        /// Initializes a near neighbor.
        /// </summary>
        /// <param name="distanceSquared">The squared distance to store.</param>
        /// <param name="feature">The feature to store.</param>
        public NearNeighbor(double distanceSquared, Feature feature)
        {
            // Distances must be finite and non-negative, and a neighbor always holds a feature.
            Checks.CheckDouble(distanceSquared);
            Checks.CheckTrue(distanceSquared >= 0.0);
            Checks.CheckNotNull(feature);

            m_distanceSquared = distanceSquared;
            m_feature = feature;
        }

        public static bool operator ==(NearNeighbor nearNeighborA, NearNeighbor nearNeighborB)
        {
            return ((IEquatable<NearNeighbor>)nearNeighborA).Equals(nearNeighborB);
        }

        public static bool operator !=(NearNeighbor nearNeighborA, NearNeighbor nearNeighborB)
        {
            return !((IEquatable<NearNeighbor>)nearNeighborA).Equals(nearNeighborB);
        }
        
        public override bool Equals(object obj)
        {
            if (!(obj is NearNeighbor))
            {
                return false;
            }

            return ((IEquatable<NearNeighbor>)this).Equals((NearNeighbor)obj);
        }

        public override int GetHashCode()
        {
            // The hash uses the exact distance, while equality allows a tolerance, so equal values
            // can hash apart.
            return m_distanceSquared.GetHashCode() ^ m_feature.GetHashCode();
        }

        public int CompareTo(NearNeighbor other)
        {
            // Ordering uses only the distance, so different features at equal distance compare as
            // 0.
            return m_distanceSquared.CompareTo(other.m_distanceSquared);
        }

        public int CompareTo(object obj)
        {
            if (!(obj is NearNeighbor))
            {
                // Non-NearNeighbor objects compare as equal rather than throwing.
                return 0;
            }

            return CompareTo((NearNeighbor)obj);
        }

        bool IEquatable<NearNeighbor>.Equals(NearNeighbor other)
        {
            // Distances are compared with floating point tolerance, features by their own Equals.
            return Precision.AlmostEqual(m_distanceSquared, other.m_distanceSquared) &&
                m_feature.Equals(other.m_feature);
        }
    }
}
