/*
 * Models a two-parameter radial lens distortion in which a point's radius r maps to Kappa2·r^5 +
 * Kappa1·r^3 + r inside the unit radius and continues as a line of slope one beyond it. The two
 * pieces meet at r = 1, where the curve reaches 1 + Kappa1 + Kappa2. Point mapping, parameter
 * derivatives, spatial Jacobians and the radius delegates share private static helpers that take
 * the radius and both kappas as plain arguments instead of reading instance state. The inverse
 * radius comes from a fixed number of Newton-style steps on the polynomial. Derivatives of the
 * inverse use implicit differentiation, with the forward slope in the denominator.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Core;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Represent Radial distortion model with 2 parameters - Kappa1, Kappa2.
    /// </summary>
    public sealed class Radial2LensDistortion : RadialLensDistortion
    {
        #region Constants

        /// <summary>
        /// Newton-style steps always run this many times in GetInverseDistortingFactor, with no
        /// convergence test, so accuracy depends on the starting guess.
        /// </summary>
        private const Int32 MaximumIterationCount = 10;
        /// <summary>
        /// Bounds returned by GetParameterRange for parameter index 0, giving the interval [-1/3,
        /// 1/3].
        /// </summary>
        private const Double MaximumKappa2 = 0.3333333333333333;
        private const Double MinimumKappa2 = -0.3333333333333333;
        /// <summary>
        /// Fixed weight that GetWeights writes to slot 0, independent of the current parameters.
        /// </summary>
        private const Double PerformanceWeight = 1.5;

        /// <summary>
        /// The maximum value for the parameter <see cref="Kappa1"/>.
        /// </summary>
        public const Double MaximumKappa = 1.0;

        /// <summary>
        /// The minimum value for the parameter <see cref="Kappa1"/>.
        /// </summary>
        public const Double MinimumKappa = -1.0;

        /// <summary>
        /// The default value for the parameter <see cref="Kappa1"/>.
        /// </summary>
        public const Double DefaultKappa = 0.0;

        /// <summary>
        /// Attribute names shared by FromXmlInternal and ToXmlInternal, so written XML reads back
        /// under the same keys.
        /// </summary>
        private const String Attribute_Kappa1 = "kappa1";
        private const String Attribute_Kappa2 = "kappa2";
        #endregion

        #region Fields and Properties

        /// <summary>
        /// Both coefficients start at zero, which IsIdentityTransform treats as the identity,
        /// because the radius polynomial then reduces to r.
        /// </summary>
        private Double kappa1;
        private Double kappa2;

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public override LensDistortionType Type
        {
            get
            {
                return LensDistortionType.Radial2;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Averages each coefficient across the inputs; for example, Kappa1 values 0.1 and 0.3 give
        /// 0.2. The sequence is enumerated three times (once by Any and once per Average), so it
        /// must yield the same items each time. Any element that is not a Radial2LensDistortion
        /// makes Cast throw InvalidCastException when the averages run.
        /// </summary>
        public override LensDistortion Combine(IEnumerable<LensDistortion> lensDistortions)
        {
            // ReSharper disable PossibleMultipleEnumeration
            Checks.CheckNotNull(lensDistortions);
            // An empty sequence is rejected here, before Average would throw on having no
            // elements.
            Checks.CheckTrue(lensDistortions.Any());

            Radial2LensDistortion combined = (Radial2LensDistortion)LensDistortion.FromType(LensDistortionType.Radial2);
            combined.Kappa1 = lensDistortions.Cast<Radial2LensDistortion>().Average(a => a.Kappa1);
            combined.Kappa2 = lensDistortions.Cast<Radial2LensDistortion>().Average(a => a.Kappa2);
            // ReSharper restore PossibleMultipleEnumeration

            return combined;
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>
        /// The <see cref="Object"/>.
        /// </returns>
        public override Object Clone()
        {
            // Copies both coefficients into a fresh instance; they are doubles, so later changes
            // to either object's kappas do not reach the other.
            Radial2LensDistortion clone = new Radial2LensDistortion();
            clone.Kappa1 = this.Kappa1;
            clone.Kappa2 = this.Kappa2;

            return clone;
        }

        /// <summary>
        /// Moves the point along its ray from the origin so that its radius becomes the distorted
        /// radius, by scaling (x, y) with k/norm. With Kappa1 = 0.1, Kappa2 = 0.05 and radius 0.5,
        /// k = 0.0015625 + 0.0125 + 0.5 = 0.5140625. W passes through unchanged.
        /// </summary>
        public override Point DistortPointForward(Point pSource)
        {
            Double x = pSource.X;
            Double y = pSource.Y;

            Double norm = MathUtils.Norm(x, y);

            // A point at or near the origin has no direction and would divide by zero, and the
            // polynomial maps radius zero to zero anyway, so the point is returned as is.
            if (Precision.AlmostEqual(norm, 0.0))
            {
                return pSource;
            }

            Double k = GetDistortingFactor(norm, Kappa1, Kappa2);

            return new Point(x * k / norm, y * k / norm, pSource.W);
        }

        /// <summary>
        /// Mirrors DistortPointForward, but replaces the radius with the inverse of the distortion
        /// curve, starting the iteration from the current radius.
        /// </summary>
        public override Point DistortPointInverse(Point pSource)
        {
            Double u = pSource.X;
            Double v = pSource.Y;

            Double kappa1 = Kappa1;
            Double kappa2 = Kappa2;
            Double norm = MathUtils.Norm(u, v);

            if (Precision.AlmostEqual(norm, 0.0))
            {
                return pSource;
            }

            Double k = GetInverseDistortingFactor(norm, kappa1, kappa2);

            return new Point(u * k / norm, v * k / norm, pSource.W);
        }

        /// <summary>
        /// Fills pDerivatives[0] and [1] with how the distorted point changes with Kappa1 and
        /// Kappa2; the array must hold at least two entries. Inside the unit radius ∂f/∂Kappa1 =
        /// r^3 and ∂f/∂Kappa2 = r^5. Outside it both equal 1, because the tail f(1) + r − 1
        /// contains 1 + Kappa1 + Kappa2.
        /// </summary>
        public override void GetDerivativesForward(Point pSource, ref Point[] pDerivatives, Boolean composite)
        {
            Double x = pSource.X;
            Double y = pSource.Y;

            Double kappa1 = Kappa1;
            Double kappa2 = Kappa2;

            Double norm = MathUtils.Norm(x, y);

            if (Precision.AlmostEqual(norm, 0.0))
            {
                pDerivatives[0] = Point.Zero;
                pDerivatives[1] = Point.Zero;

                return;
            }

            Double k = GetDistortingFactor(norm, kappa1, kappa2);

            // In composite mode the incoming entries are read as derivatives of the source point
            // for the same parameter. The helpers add f′(r) times the resulting radius change to
            // the direct parameter term. Each entry is overwritten in place and keeps its W.
            if (composite)
            {
                Double uX = pDerivatives[0].X;
                Double uY = pDerivatives[0].Y;
                Double w0 = pDerivatives[0].W;
                Double normD0 = MathUtils.NormD(x, y, uX, uY);
                Double kD0 = GetDistortingFactorDerivative(norm, kappa1, kappa2, normD0);
                pDerivatives[0] = new Point(
                    MathUtils.QuotientD(x * k, norm, MathUtils.ProductD(x, k, uX, kD0), normD0),
                    MathUtils.QuotientD(y * k, norm, MathUtils.ProductD(y, k, uY, kD0), normD0),
                    w0);

                uX = pDerivatives[1].X;
                uY = pDerivatives[1].Y;
                Double w1 = pDerivatives[1].W;
                Double normD1 = MathUtils.NormD(x, y, uX, uY);
                Double kD1 = GetInverseDistortingFactorDerivative(norm, kappa1, kappa2, normD1);
                pDerivatives[1] = new Point(
                    MathUtils.QuotientD(x * k, norm, MathUtils.ProductD(x, k, uX, kD1), normD1),
                    MathUtils.QuotientD(y * k, norm, MathUtils.ProductD(y, k, uY, kD1), normD1),
                    w1);
            }
            else
            {
                // Without chaining the source is taken as fixed, so only the direct parameter term
                // is scaled back onto the ray, and W is set to 0.
                pDerivatives[0] = new Point(x * GetDistortingFactorDerivative(norm) / norm, y * GetDistortingFactorDerivative(norm) / norm, 0.0);
                pDerivatives[1] = new Point(x * GetInverseDistortingFactorDerivative(norm) / norm, y * GetInverseDistortingFactorDerivative(norm) / norm, 0.0);
            }
        }

        /// <summary>
        /// Gives parameter derivatives of the undistorted radius ρ by differentiating f(ρ) = r
        /// implicitly: ∂ρ/∂Kappa1 = −ρ^3/f′(ρ) and ∂ρ/∂Kappa2 = −ρ^5/f′(ρ) below the maximum target
        /// radius. Beyond it ρ = r + 1 − f(1), so both are −1. The inverse radius k is computed
        /// once and passed to every helper as ρ.
        /// </summary>
        public override void GetDerivativesInverse(Point pSource, ref Point[] pDerivatives, Boolean composite)
        {
            Double x = pSource.X;
            Double y = pSource.Y;

            Double kappa1 = Kappa1;
            Double kappa2 = Kappa2;

            Double norm = MathUtils.Norm(x, y);

            if (Precision.AlmostEqual(norm, 0.0))
            {
                pDerivatives[0] = Point.Zero;
                pDerivatives[1] = Point.Zero;

                return;
            }

            Double k = GetInverseDistortingFactor(norm, kappa1, kappa2);

            // With chaining, the incoming radius change e is added before dividing by the slope,
            // giving (e − ρ^3)/f′(ρ) and (e − ρ^5)/f′(ρ), or e − 1 on the linear tail.
            if (composite)
            {
                Double uX = pDerivatives[0].X;
                Double uY = pDerivatives[0].Y;
                Double w0 = pDerivatives[0].W;
                Double normD0 = MathUtils.NormD(x, y, uX, uY);
                Double kD0 = GetInverseDistortingFactorDerivative(norm, kappa1, kappa2, k, normD0);
                pDerivatives[0] = new Point(
                    MathUtils.QuotientD(x * k, norm, MathUtils.ProductD(x, k, uX, kD0), normD0),
                    MathUtils.QuotientD(y * k, norm, MathUtils.ProductD(y, k, uY, kD0), normD0),
                    w0);

                uX = pDerivatives[1].X;
                uY = pDerivatives[1].Y;
                Double w1 = pDerivatives[1].W;
                Double normD1 = MathUtils.NormD(x, y, uX, uY);
                Double kD1 = GetInverseDistortingFactorInverseDerivativeDerivative(norm, kappa1, kappa2, k, normD1);
                pDerivatives[1] = new Point(
                    MathUtils.QuotientD(x * k, norm, MathUtils.ProductD(x, k, uX, kD1), normD1),
                    MathUtils.QuotientD(y * k, norm, MathUtils.ProductD(y, k, uY, kD1), normD1),
                    w1);
            }
            else
            {
                pDerivatives[0] = new Point(x * GetDistortingFactorInverseDerivative(norm, kappa1, kappa2, k) / norm, y * GetDistortingFactorInverseDerivative(norm, kappa1, kappa2, k) / norm, 0.0);
                pDerivatives[1] = new Point(x * GetDistortingFactorInverseDerivativeDerivative(norm, kappa1, kappa2, k) / norm, y * GetDistortingFactorInverseDerivativeDerivative(norm, kappa1, kappa2, k) / norm, 0.0);
            }
        }

        /// <summary>
        /// Builds the 3×3 spatial Jacobian of (x·k/r, y·k/r) from the MathUtils quotient and
        /// product helpers, with dk/dx = f′(r)·∂r/∂x by the chain rule. The third row and column
        /// are the identity, so W is unaffected.
        /// </summary>
        public override Matrix GetJacobianForward(Point pSource)
        {
            Double x = pSource.X;
            Double y = pSource.Y;

            Double kappa1 = Kappa1;
            Double kappa2 = Kappa2;

            Double norm = MathUtils.Norm(x, y);

            // At the origin the quotient terms would divide by zero, so a zero matrix is returned
            // instead.
            if (Precision.AlmostEqual(norm, 0.0))
            {
                return Matrix.Zero;
            }

            Double k = GetDistortingFactor(norm, kappa1, kappa2);
            Double normDx = MathUtils.NormDX(x, y);
            Double normDy = MathUtils.NormDY(x, y);
            Double kDnorm = GetFunctionValueDerivative(norm, kappa1, kappa2);
            Double kDx = kDnorm * normDx;
            Double kDy = kDnorm * normDy;

            return new Matrix(
                MathUtils.QuotientD(k * x, norm, MathUtils.ProductD(k, x, kDx, 1), normDx), MathUtils.QuotientD(k * x, norm, MathUtils.ProductD(k, x, kDy, 0), normDy), 0.0,
                MathUtils.QuotientD(k * y, norm, MathUtils.ProductD(k, y, kDx, 0), normDx), MathUtils.QuotientD(k * y, norm, MathUtils.ProductD(k, y, kDy, 1), normDy), 0.0,
                0.0, 0.0, 1.0);
        }

        /// <summary>
        /// Uses the same construction as GetJacobianForward, but the radius is the inverse k and
        /// its slope comes from GetInverseRadiusDerivative.
        /// </summary>
        public override Matrix GetJacobianInverse(Point pSource)
        {
            Double x = pSource.X;
            Double y = pSource.Y;

            Double kappa1 = Kappa1;
            Double kappa2 = Kappa2;

            Double norm = MathUtils.Norm(x, y);

            if (Precision.AlmostEqual(norm, 0.0))
            {
                return Matrix.Zero;
            }

            Double k = GetInverseDistortingFactor(norm, kappa1, kappa2);
            Double normDx = MathUtils.NormDX(x, y);
            Double normDy = MathUtils.NormDY(x, y);
            Double kDnorm = GetInverseRadiusDerivative(norm, kappa1, kappa2);
            Double kDx = kDnorm * normDx;
            Double kDy = kDnorm * normDy;

            return new Matrix(
                MathUtils.QuotientD(k * x, norm, MathUtils.ProductD(k, x, kDx, 1), normDx), MathUtils.QuotientD(k * x, norm, MathUtils.ProductD(k, x, kDy, 0), normDy), 0.0,
                MathUtils.QuotientD(k * y, norm, MathUtils.ProductD(k, y, kDx, 0), normDx), MathUtils.QuotientD(k * y, norm, MathUtils.ProductD(k, y, kDy, 1), normDy), 0.0,
                0.0, 0.0, 1.0);
        }

        /// <summary>
        /// The polynomial part of the forward curve ends at source radius 1, where
        /// GetDistortingFactor switches to its linear tail.
        /// </summary>
        public override Double GetMaximumRadiusSource()
        {
            return 1.0;
        }

        /// <summary>
        /// Equals f(1) = 1 + Kappa1 + Kappa2, for example 1.15 for Kappa1 = 0.1 and Kappa2 = 0.05;
        /// the inverse helpers use it as their switch point.
        /// </summary>
        public override Double GetMaximumRadiusTarget()
        {
            return GetMaximumRadius(Kappa1, Kappa2);
        }

        /// <summary>
        /// Slot 1 is the reciprocal of the full width of the interval GetParameterRange returns for
        /// index 1. With Kappa1 = 0 the bound is 0.2, the width is 0.4, and the weight is 2.5. As
        /// Kappa1 approaches −1/3 the bound shrinks toward zero and the weight grows very large.
        /// </summary>
        public override void GetWeights(ref Vector<Double> weights)
        {
            Checks.CheckNotNull(weights);
            Checks.CheckEqual(weights.Count, 2);

            weights[0] = PerformanceWeight;
            weights[1] = 1.0 / (2 * Math.Abs(CalculateWeightConstraint(Kappa1)));
        }

        /// <summary>
        /// Here a is the source radius, b is Kappa1 and c is Kappa2. Below 1 the polynomial
        /// applies; from 1 upward the curve continues as f(1) + a − 1. With b = 0.1 and c = 0.05,
        /// radius 2 maps to 1.15 + 1 = 2.15.
        /// </summary>
        private static Double GetDistortingFactor(Double a, Double b, Double c)
        {
            Double result;

            if (a < 1.0)
            {
                result = GetFunctionValue(a, b, c);
            }
            else
            {
                result = GetMaximumRadius(b, c) + a - 1;
            }

            return result;
        }

        private static Double GetFunctionValue(Double a, Double b, Double c)
        {
            return
                c * Math.Pow(a, 5.0) +
                b * Math.Pow(a, 3.0) +
                a;
        }

        /// <summary>
        /// Derivative of the forward radius with respect to Kappa1 at a fixed radius: a^3 inside
        /// the unit radius, and 1 on the tail through its f(1) term.
        /// </summary>
        private static Double GetDistortingFactorDerivative(Double a)
        {
            return a < 1.0 ? Math.Pow(a, 3.0) : 1;
        }

        /// <summary>
        /// Total derivative with respect to Kappa1 when the radius itself changes by d: the direct
        /// a^3 term plus f′(a)·d, or 1 + d on the tail.
        /// </summary>
        private static Double GetDistortingFactorDerivative(Double a, Double b, Double c, Double d)
        {
            return a < 1.0 ? 5 * c * Math.Pow(a, 4.0) * d + Math.Pow(a, 3.0) + 3 * b * a.Sqr() * d + d : 1 + d;
        }

        /// <summary>
        /// Derivative with respect to Kappa2 at a fixed radius: a^5 inside the unit radius, and 1
        /// on the tail.
        /// </summary>
        private static Double GetInverseDistortingFactorDerivative(Double a)
        {
            return a < 1.0 ? Math.Pow(a, 5.0) : 1;
        }

        private static Double GetInverseDistortingFactorDerivative(Double a, Double b, Double c, Double d)
        {
            return a < 1.0 ? Math.Pow(a, 5.0) + 5 * c * Math.Pow(a, 4.0) * d + 3 * b * a.Sqr() * d + d : 1 + d;
        }

        /// <summary>
        /// Slope f′(a) = 5c·a^4 + 3b·a^2 + 1 of the forward curve; on the linear tail the slope is
        /// 1.
        /// </summary>
        private static Double GetFunctionValueDerivative(Double a, Double b, Double c)
        {
            return a < 1.0 ? 5 * c * Math.Pow(a, 4.0) + 3 * b * a.Sqr() + 1 : 1;
        }

        /// <summary>
        /// Starts the inverse iteration from the target radius itself, which is already exact when
        /// both kappas are zero.
        /// </summary>
        private static Double GetInverseDistortingFactor(Double a, Double b, Double c)
        {
            return GetInverseDistortingFactor(a, b, c, a);
        }

        /// <summary>
        /// Solves f(d) = a for the source radius, starting from the guess d. Each step subtracts
        /// fd·f′(d) divided by the value MathUtils.ProductD forms from fd, f′(d), f′(d) and f″(d) =
        /// 20c·d^3 + 6b·d.
        /// </summary>
        private static Double GetInverseDistortingFactor(Double a, Double b, Double c, Double d)
        {
            Double maximumRadius = GetMaximumRadius(b, c);

            if (a < maximumRadius)
            {
                Int32 i = 0;
                while (i < MaximumIterationCount)
                {
                    Double fd = c * Math.Pow(d, 5.0) + b * Math.Pow(d, 3.0) + d - a;
                    Double deltaD = fd * (5 * c * Math.Pow(d, 4.0) + 3 * b * d.Sqr() + 1);
                    Double div = MathUtils.ProductD(fd, 5 * c * Math.Pow(d, 4.0) + 3 * b * d.Sqr() + 1, (5 * c * Math.Pow(d, 4.0) + 3 * b * d.Sqr() + 1), 20 * c * Math.Pow(d, 3.0) + 6 * b * d);
                    d = d - deltaD / div;

                    i++;
                }

                return d;
            }

            // At or above the maximum target radius the linear tail is inverted directly. With b =
            // 0.1 and c = 0.05 the maximum is 1.15, so a = 2.15 gives 2.
            return a + 1 - maximumRadius;
        }

        /// <summary>
        /// Differentiating f(d) = a with a held fixed gives −d^3/f′(d) for Kappa1. On the tail the
        /// result is −1, because d = a + 1 − f(1).
        /// </summary>
        private static Double GetDistortingFactorInverseDerivative(Double a, Double b, Double c, Double d)
        {
            Double maximumRadius = GetMaximumRadius(b, c);

            return a < maximumRadius ? -Math.Pow(d, 3.0) / (5 * c * Math.Pow(d, 4.0) + 3 * b * d.Sqr() + 1) : -1;
        }

        /// <summary>
        /// Same as the previous helper, but with the target radius changing by e: (e − d^3)/f′(d),
        /// or e − 1 on the tail.
        /// </summary>
        private static Double GetInverseDistortingFactorDerivative(Double a, Double b, Double c, Double d, Double e)
        {
            Double maximumRadius = GetMaximumRadius(b, c);

            return a < maximumRadius ? (e - Math.Pow(d, 3.0)) / (5 * c * Math.Pow(d, 4.0) + 3 * b * d.Sqr() + 1) : e - 1;
        }

        /// <summary>
        /// Kappa2 counterpart of GetDistortingFactorInverseDerivative, with d^5 in place of d^3.
        /// </summary>
        private static Double GetDistortingFactorInverseDerivativeDerivative(Double a, Double b, Double c, Double d)
        {
            Double maximumRadius = GetMaximumRadius(b, c);

            return a < maximumRadius ? -Math.Pow(d, 5.0) / (5 * c * Math.Pow(d, 4.0) + 3 * b * d.Sqr() + 1) : -1;
        }

        /// <summary>
        /// Kappa2 counterpart with a chained target change e: (e − d^5)/f′(d), or e − 1 on the
        /// tail.
        /// </summary>
        private static Double GetInverseDistortingFactorInverseDerivativeDerivative(Double a, Double b, Double c, Double d, Double e)
        {
            Double maximumRadius = GetMaximumRadius(b, c);

            return a < maximumRadius ? (e - Math.Pow(d, 5.0)) / (5 * c * Math.Pow(d, 4.0) + 3 * b * d.Sqr() + 1) : e - 1;
        }

        /// <summary>
        /// Below the maximum target radius, the slope of the inverse curve is delegated to
        /// MathUtils.GetDerivativeInverse with the inverse function and the forward slope. On the
        /// tail it is 1, matching the forward slope there.
        /// </summary>
        private static Double GetInverseRadiusDerivative(Double a, Double b, Double c)
        {
            if (a < GetMaximumRadius(b, c))
            {
                return MathUtils.GetDerivativeInverse(r => GetInverseDistortingFactor(r, b, c), r => GetFunctionValueDerivative(r, b, c), a);
            }

            return 1.0;
        }

        /// <summary>
        /// Returns f(1) = 1 + a + b, the target radius reached at source radius 1, where the curve
        /// switches to its tail.
        /// </summary>
        private static Double GetMaximumRadius(Double a, Double b)
        {
            return GetFunctionValue(1.0, a, b);
        }

        /// <summary>
        /// This is a combination function for values of weight function.
        /// </summary>
        /// <param name="a">
        /// Kappa1 value.
        /// </param>
        /// <returns>
        /// The <see cref="Double"/>.
        /// </returns>
        private static Double CalculateWeightConstraint(Double a)
        {
            // For example, a = 0.1 gives −(0.3 + 1)/5 = −0.26; callers take the absolute value.
            return -((3.0 * a) + 1.0) / 5.0;
        }
        #endregion

        #region Public Properties

        public Double Kappa1
        {
            get
            {
                return kappa1;
            }

            set
            {
                kappa1 = value;
            }
        }

        public Double Kappa2
        {
            get
            {
                return kappa2;
            }

            set
            {
                kappa2 = value;
            }
        }

        public override Int32 ParameterCount
        {
            get
            {
                return 2;
            }
        }
        #endregion

        #region Implemented Interfaces

        #region ILensDistortion

        /// <summary>
        /// Index 0 gets the fixed ±1/3 interval. Index 1 gets a symmetric interval whose half-width
        /// follows the current Kappa1, so it changes whenever Kappa1 does. Any other index yields
        /// FloatingInterval.Zero.
        /// </summary>
        public override FloatingInterval GetParameterRange(Int32 indexParameter)
        {
            switch (indexParameter)
            {
                case 0:
                    return new FloatingInterval(MinimumKappa2, MaximumKappa2);
                case 1:
                    Double boundKappa = Math.Abs(CalculateWeightConstraint(Kappa1));

                    return new FloatingInterval(-boundKappa, boundKappa);
                default:
                    return FloatingInterval.Zero;
            }
        }

        public override Double[] GetParameteters()
        {
            return new Double[] { Kappa1, Kappa2 };
        }

        /// <summary>
        /// Uses the same order as GetParameteters, with index 0 as Kappa1 and index 1 as Kappa2;
        /// the array must be non-null and hold exactly two entries.
        /// </summary>
        public override void SetParameters(Double[] parameters)
        {
            Checks.CheckNotNull(parameters);
            Checks.CheckEqual(parameters.Length, 2);

            Kappa1 = parameters[0];
            Kappa2 = parameters[1];
        }
        #endregion
        #endregion

        #region Protected Methods

        /// <summary>
        /// With both kappas near zero, the polynomial and the tail both reduce to r, so every point
        /// maps to itself.
        /// </summary>
        protected override Boolean IsIdentityTransform
        {
            get
            {
                return Precision.AlmostEqual(Kappa1, 0.0) && Precision.AlmostEqual(Kappa2, 0.0);
            }
        }

        /// <summary>
        /// The kappas are copied into locals first, so the returned delegate keeps the current
        /// values even if the properties change later.
        /// </summary>
        protected override Func<Double, Double> GetDistortRadiusForward()
        {
            Double kappa1 = Kappa1;
            Double kappa2 = Kappa2;

            return (a) => GetDistortingFactor(a, kappa1, kappa2);
        }

        /// <summary>
        /// The delegate's second argument is passed to the inverse iteration as its starting guess,
        /// instead of the target radius.
        /// </summary>
        protected override Func<Double, Double, Double> GetDistortRadiusInverse()
        {
            Double kappa1 = Kappa1;
            Double kappa2 = Kappa2;

            return (a, b) => GetInverseDistortingFactor(a, kappa1, kappa2, b);
        }

        /// <summary>
        /// Reads both coefficients from the attributes that ToXmlInternal writes.
        /// XElement.Attribute returns null for a missing name, so an element lacking either
        /// attribute throws NullReferenceException.
        /// </summary>
        public override void FromXmlInternal(XElement element)
        {
            Kappa1 = element.Attribute(Attribute_Kappa1).Value.ToDouble();
            Kappa2 = element.Attribute(Attribute_Kappa2).Value.ToDouble();
        }

        /// <summary>
        /// Writes both coefficients as attributes on the given element under the same names that
        /// FromXmlInternal reads.
        /// </summary>
        public override void ToXmlInternal(XElement element)
        {
            element.Add(new XAttribute(Attribute_Kappa1, Kappa1.ToXmlString()));
            element.Add(new XAttribute(Attribute_Kappa2, Kappa2.ToXmlString()));
        }
        #endregion
    }
}
