/*
 * Holds one peak as an immutable value made of an angle index, a distance index and a magnitude,
 * all checked as non-negative when built. Equality and hashing use all three fields. Ordering uses
 * magnitude alone, highest first, so sorting a list of peaks puts the strongest at the front.
 */
using System;
using CalneDor.Core;

namespace CalneDor.Base.Imaging.Transforms
{
    public struct HoughPeak : IComparable<HoughPeak>, IComparable, IEquatable<HoughPeak>
    {
        private readonly int indexAngle;
        private readonly int indexDistance;
        private readonly float magnitude;

        /// <summary>
        /// Built with the same checks as any peak, so a real peak at angle 0 and distance 0 with
        /// zero magnitude equals Empty.
        /// </summary>
        public static readonly HoughPeak Empty = new HoughPeak(0, 0, 0f);

        public bool IsEmpty
        {
            get
            {
                // Compares all three fields against Empty. A peak at (0, 0) with any positive
                // magnitude is therefore not empty.
                return Equals(Empty);
            }
        }

        public int IndexAngle
        {
            get
            {
                return this.indexAngle;
            }
        }

        public int IndexDistance
        {
            get
            {
                return this.indexDistance;
            }
        }

        public float Magnitude
        {
            get
            {
                return this.magnitude;
            }
        }

        public HoughPeak(int indexAngle, int indexDistance, float magnitude)
        {
            // All four checks run before any field is assigned.
            Checks.CheckTrue(indexAngle >= 0);
            Checks.CheckTrue(indexDistance >= 0);
            Checks.CheckSingle(magnitude);
            Checks.CheckTrue(magnitude >= 0);

            this.indexAngle = indexAngle;
            this.indexDistance = indexDistance;
            this.magnitude = magnitude;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is HoughPeak))
            {
                return false;
            }
            return Equals((HoughPeak)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same three fields as Equals, so peaks that are equal get equal hashes.
            return this.indexAngle.GetHashCode() ^ this.indexDistance.GetHashCode()
                ^ this.magnitude.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}, IndexAngle: {1}, IndexDistance: {2}"
                + ", Magnitude: {3}", GetType().Name, IndexAngle, IndexDistance,
                Magnitude);
        }

        public int CompareTo(HoughPeak other)
        {
            // The comparison is negated to give descending order. For magnitudes 5 and 2,
            // 5.CompareTo(2) is 1, which becomes -1, so 5 sorts before 2.
            return ((-1) * Magnitude.CompareTo(other.Magnitude));
        }

        public int CompareTo(object other)
        {
            // Any object that is not a peak compares as equal instead of throwing.
            if (!(other is HoughPeak))
            {
                return 0;
            }
            return CompareTo((HoughPeak)other);
        }

        public bool Equals(HoughPeak other)
        {
            return this.indexAngle.Equals(other.indexAngle) && this.indexDistance.Equals(other.indexDistance)
                && (this.magnitude == other.magnitude);
        }
    }
}
