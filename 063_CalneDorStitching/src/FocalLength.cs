/*
 * Stores a camera focal length as an immutable value with a unit, and estimates one from a set of
 * homographies. Estimate normalizes each 3×3 homography to unit determinant, turns its entries
 * into six linear equations in the squared focal length, and solves all of them together by least
 * squares. Combine reduces several estimates that share a unit to their median. Empty (1.0 in
 * pixels) is the value that failed estimates return. Equality is exact, and AlmostEqual uses a
 * tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base.Math;
using CalneDor.Core;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Xml.Linq;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Represents the distance between the light of the camera and the film.
    /// </summary>
    public struct FocalLength : IEquatable<FocalLength>
    {
        #region Constants

        private const double DefaultValue = 1.0;
        public const string XmlName = "FocalLength";
        private const string XmlUnit = "unit";
        private const string XmlValue = "value";

        #endregion

        #region Fields

        /// <summary>
        /// Represents "no focal length"; the value 1.0 is also the lowest value that IsValidValue
        /// accepts.
        /// </summary>
        public static readonly FocalLength Empty = new FocalLength(DefaultValue, SizeUnit.Pixel);

        private readonly SizeUnit _sizeUnit;
        private readonly double _value;

        #endregion

        #region Properties

        public bool IsEmpty
        {
            // Exact comparison, so a focal length of 1.0 in pixels is empty while 1.0 in any other
            // unit is not.
            get { return Equals(Empty); }
        }

        public bool IsValid
        {
            get { return IsValidValue(Value); }
        }

        public SizeUnit SizeUnit
        {
            get { return _sizeUnit; }
        }

        public double Value
        {
            get { return _value; }
        }

        #endregion

        static FocalLength()
        {
            // Runs the licence check once, when the runtime initializes this type.
            Licensing.Checks.CheckLicense(Licensing.LicenseId.Productive);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FocalLength(double value, SizeUnit sizeUnit)
        {
            Checks.CheckDouble(value);

            _sizeUnit = sizeUnit;
            _value = value;
        }

        #region Static features

        public static FocalLength Combine(IEnumerable<FocalLength> focalLengths)
        {
            // Preconditions
            Checks.CheckNotNull(focalLengths);
            // Rejects an empty sequence and mixed units; all values must share the unit of the
            // first element.
            Checks.CheckTrue(focalLengths.Any());

            int n = focalLengths.Count();

            FocalLength first = focalLengths.First();
            Checks.CheckTrue(focalLengths.Skip(1).All(focal => focal.SizeUnit == first.SizeUnit));

            // Assemble result
            if (n == 1)
            {
                return first;
            }

            // Median of the values, e.g. 2, 5 and 3 give 3; a single value is returned unchanged
            // by the branch above.
            var result = new FocalLength(focalLengths.Select(focal => focal.Value).Median(), first.SizeUnit);

            return result;
        }

        public static bool Estimate(IList<Matrix> homographies, SizeUnit sizeUnit, out FocalLength focalLength)
        {
            int n = homographies.Count;

            var x = new DenseVector(n*6);
            var y = new DenseVector(n*6);

            for (int i = 0, j = 0; i < n; i++, j += 6)
            {
                Matrix homography = homographies[i];
                double determinant = homography.GetDeterminant();

                // A near-singular homography cannot be normalized, so the whole estimate fails.
                if (Math.Abs(determinant) < Precision.DoublePrecision)
                {
                    focalLength = Empty;

                    return false;
                }

                // Scaling a 3×3 matrix by s multiplies its determinant by s³, so dividing by the
                // cube root of the determinant leaves a determinant of 1.
                homography = homography.Multiply(1.0/MathUtils.CubeRoot(determinant));

                double m11 = homography.M11, m12 = homography.M12, m13 = homography.M13;
                double m21 = homography.M21, m22 = homography.M22, m23 = homography.M23;
                double m31 = homography.M31, m32 = homography.M32, m33 = homography.M33;

                // Each homography adds six rows of the form x·f² ≈ y: x holds the coefficients of
                // f² and y the constant terms, both built from the normalized entries.
                x[j + 0] = 1 - m11*m11 - m12*m12;
                x[j + 1] = 1 - m21*m21 - m22*m22;
                x[j + 2] = -m31*m31 - m32*m32;
                x[j + 3] = m11*m21 + m12*m22;
                x[j + 4] = m11*m31 + m12*m32;
                x[j + 5] = m21*m31 + m22*m32;

                y[j + 0] = m13*m13;
                y[j + 1] = m23*m23;
                y[j + 2] = m33*m33 - 1;
                y[j + 3] = -m13*m23;
                y[j + 4] = -m13*m33;
                y[j + 5] = -m23*m33;
            }

            // The least-squares solution of x·t ≈ y is t = (x·y)/(x·x), and t is the squared focal
            // length.
            double numerator = x.DotProduct(y);
            double denominator = x.DotProduct(x);

            // Fails when either dot product is near zero or the signs differ, because t would be
            // negative or ill-defined and has no real square root.
            if (Math.Sqrt(Math.Abs(numerator)) < Precision.DoublePrecision || Math.Sqrt(Math.Abs(denominator)) < Precision.DoublePrecision || Math.Sign(numerator) != Math.Sign(denominator))
            {
                focalLength = Empty;

                return false;
            }

            double value = Math.Sqrt(numerator/denominator);

            // Results below 1.0 are rejected, matching the lower bound of IsValidValue.
            if (value < 1.0)
            {
                focalLength = Empty;

                return false;
            }

            focalLength = new FocalLength(value, sizeUnit);

            return true;
        }

        public static bool IsValidValue(double value, bool allowEmpty = true)
        {
            // Accepts finite values of at least 1.0. With allowEmpty, the value 1.0 is accepted by
            // the early branch; 0.5 fails either way.
            if (double.IsInfinity(value))
                return false;

            if (double.IsNaN(value))
                return false;

            if (allowEmpty && value.Equals(DefaultValue))
                return true;

            return value >= DefaultValue;
        }

        #endregion

        public bool AlmostEqual(FocalLength other)
        {
            return this._sizeUnit == other._sizeUnit &&
                   Precision.AlmostEqual(_value, other._value);
        }

        #region IEquatable<FocalLength> Members

        public override bool Equals(object obj)
        {
            if (obj is FocalLength)
            {
                return Equals((FocalLength) obj);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals(FocalLength) compares.
            return _sizeUnit.GetHashCode() ^ _value.GetHashCode();
        }

        #endregion

        /// <summary>
        /// <see cref="Object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            string result = string.Format("{0} {{ {1}; {2} }}",
                                          GetType().FullName,
                                          Value,
                                          SizeUnit);

            return result;
        }

        #region IEquatable<FocalLength> Members

        public bool Equals(FocalLength other)
        {
            if (_sizeUnit != other._sizeUnit)
                return false;

            return _value.Equals(other._value);
        }

        #endregion

        #region IXml<FocalLength> Members

        public static FocalLength FromXml(XElement element)
        {
            // Assemble
            double value = Core.XmlConversions.ToDouble(element.Attribute(XmlValue).Value);
            // The unit is parsed from the enum name that ToXml writes with SizeUnit.ToString().
            SizeUnit unit = Core.XmlConversions.ToEnum<SizeUnit>(element.Attribute(XmlUnit).Value);

            // Return 
            var result = new FocalLength(value, unit);

            return result;
        }

        public XElement ToXml()
        {
            var result = new XElement(XmlName,
                                      new XAttribute(XmlValue, Core.XmlConversions.ToXmlString(Value)),
                                      new XAttribute(XmlUnit, SizeUnit.ToString()));

            return result;
        }

        #endregion
    }
}
