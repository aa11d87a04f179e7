/*
 * A lens distortion that does nothing: points pass through unchanged, Jacobians are the identity,
 * and it has no parameters. A single shared instance stands for the None type, and Combine and
 * Clone hand back that same object.
 */
namespace CalneDor.Stitching
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Base;
    using Base.Math;
    using Base.Pictures;
    using Core;
    using Core.Jobs;
    using MathNet.Numerics.LinearAlgebra;
    using Checks = Core.Checks;

    public sealed class EmptyLensDistortion : LensDistortion
    {
        /// <summary>
        /// The constructor is private, so every None distortion in the program is this one object.
        /// </summary>
        public static readonly EmptyLensDistortion Instance = new EmptyLensDistortion();

        private EmptyLensDistortion()
        {
        }

        public override LensDistortionType Type
        {
            get { return LensDistortionType.None; }
        }

        public override LensDistortion Combine(IEnumerable<LensDistortion> lensDistortions)
        {
            Checks.CheckNotNull(lensDistortions);
            Checks.CheckTrue(lensDistortions.Any());
            // It can only merge distortions that are all of type None.
            Checks.CheckTrue(lensDistortions.All(a => a.Type == LensDistortionType.None));

            return Instance;
        }

        public override object Clone()
        {
            // There is no state to copy, so sharing the singleton is enough.
            return Instance;
        }

        public override Point DistortPointForward(Point pSource)
        {
            return pSource;
        }

        public override Point DistortPointInverse(Point pSource)
        {
            return pSource;
        }

        public override void GetDerivativesForward(Point pSource, ref Point[] pDerivatives, bool composite)
        {
        }

        public override void GetDerivativesInverse(Point pSource, ref Point[] pDerivatives, bool composite)
        {
        }

        public override Matrix GetJacobianForward(Point pSource)
        {
            return Matrix.Identity;
        }

        public override Matrix GetJacobianInverse(Point pSource)
        {
            return Matrix.Identity;
        }

        public override double GetMaximumRadiusSource()
        {
            // A maximum radius of double.MaxValue means the coordinates are not limited.
            return double.MaxValue;
        }

        public override double GetMaximumRadiusTarget()
        {
            return double.MaxValue;
        }

        public override void GetWeights(ref Vector<double> weights)
        {
        }

        public override int ParameterCount
        {
            get { return 0; }
        }

        public override FloatingInterval GetParameterRange(int indexParameter)
        {
            return FloatingInterval.Zero;
        }

        public override double[] GetParameteters()
        {
            // The empty array lets the base class Clamp and IsValid loop zero times, so IsValid
            // always returns true.
            return new double[0];
        }

        public override void SetParameters(double[] parameters)
        {
        }

        public override void DistortCoords(CoordsPicture pictureCoords, bool forward, bool approximate = true, ProcessingOptions processingOptions = null)
        {
        }

        public override void FromXmlInternal(XElement element)
        {
        }

        public override void ToXmlInternal(XElement element)
        {
        }
    }
}
