/*
 * Abstract base for lens distortion models: the None, Radial1 and Radial2 types are created
 * through FromType. Subclasses expose a flat parameter vector with a range for each slot, which
 * the shared Clamp and IsValid use without knowing the model. XML storage writes a type attribute,
 * then leaves the model's own fields to FromXmlInternal and ToXmlInternal.
 */
namespace CalneDor.Stitching
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Base;
    using Base.Math;
    using Base.Pictures;
    using Core;
    using Core.Jobs;
    using MathNet.Numerics.LinearAlgebra;
    using Checks = Core.Checks;

    public abstract class LensDistortion : ICloneable
    {
        protected LensDistortion()
        {
        }

        public abstract LensDistortionType Type { get; }

        public abstract LensDistortion Combine(IEnumerable<LensDistortion> lensDistortions);
        public abstract object Clone();

        public abstract Point DistortPointForward(Point pSource);
        public abstract Point DistortPointInverse(Point pSource);

        public abstract void GetDerivativesForward(Point pSource, ref Point[] pDerivatives, bool composite);
        public abstract void GetDerivativesInverse(Point pSource, ref Point[] pDerivatives, bool composite);

        public abstract Matrix GetJacobianForward(Point pSource);
        public abstract Matrix GetJacobianInverse(Point pSource);

        public abstract double GetMaximumRadiusSource();
        public abstract double GetMaximumRadiusTarget();

        public abstract void GetWeights(ref Vector<double> weights);

        public abstract int ParameterCount { get; }

        public abstract FloatingInterval GetParameterRange(int indexParameter);

        public abstract double[] GetParameteters();
        public abstract void SetParameters(double[] parameters);

        /// <summary>
        /// It reads the parameters, pulls each one into its own range, then writes the whole vector
        /// back in one SetParameters call.
        /// </summary>
        public void Clamp()
        {
            var parameters = GetParameteters();
            
            for (int index = 0; index < parameters.Length; index++)
            {
                var range = GetParameterRange(index);

                parameters[index] = MathUtils.Clamp(parameters[index], range.Minimum, range.Maximum);
            }

            SetParameters(parameters);
        }

        /// <summary>
        /// Each range is widened on both sides by tolerance times its width: with [0, 1] and
        /// tolerance 0.1, values in [-0.1, 1.1] pass. A tolerance of 0 tests the exact range.
        /// </summary>
        public bool IsValid(double tolerance = 0)
        {
            Checks.CheckDouble(tolerance);
            Checks.CheckTrue(tolerance >= 0);

            var parameters = GetParameteters();

            for (int index = 0; index < parameters.Length; index++)
            {
                var range = GetParameterRange(index);

                double delta = range.Range * tolerance;

                range = new FloatingInterval(range.Minimum - delta, range.Maximum + delta);

                double parameter = parameters[index];

                if (!range.Contains(parameter))
                    return false;
            }

            return true;
        }

        public abstract void DistortCoords(CoordsPicture pictureCoords, bool forward, bool approximate = true, ProcessingOptions processingOptions = null);

        public const string XmlName = "LensDistortion";

        /// <summary>
        /// The type attribute chooses the concrete class before its fields are read. A None element
        /// maps to the shared instance, whose FromXmlInternal ignores the element.
        /// </summary>
        public static LensDistortion FromXml(XElement element)
        {
            Checks.CheckNotNull(element);

            var distortionType = XmlConversions.ToEnum<LensDistortionType>(element.Attribute("type").Value);

            var lensDistortion = FromType(distortionType);

            lensDistortion.FromXmlInternal(element);

            return lensDistortion;
        }

        public XElement ToXml()
        {
            // ToXml writes the type as the enum name, so FromXml can turn it back into the enum.
            var element = new XElement(XmlName, new XAttribute("type", Type.ToString()));

            ToXmlInternal(element);

            return element;
        }

        public abstract void FromXmlInternal(XElement element);
        public abstract void ToXmlInternal(XElement element);

        /// <summary>
        /// Radial types get a fresh instance each call, but None always returns the shared
        /// singleton. Any other value throws ApplicationException.
        /// </summary>
        public static LensDistortion FromType(LensDistortionType type)
        {
            switch (type)
            {
                case LensDistortionType.None:
                    return EmptyLensDistortion.Instance;

                case LensDistortionType.Radial1:
                    return new Radial1LensDistortion();

                case LensDistortionType.Radial2:
                    return new Radial2LensDistortion();

                default:
                    throw new ApplicationException(String.Format("Lens distortion type \"{0}\" is not supported.", type));
            }
        }
    }
}
