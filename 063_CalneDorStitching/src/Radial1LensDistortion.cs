/*
 * Models a one-parameter radial lens distortion. A normalized radius r below 1 maps to κr³ + r,
 * and larger radii continue along a line of slope 1 from the value at r = 1. Point distortion,
 * κ-derivatives and Jacobians all take the norm of (x, y), pass it through the forward radius or
 * its iterative inverse, and rescale x and y by the ratio of new radius to old, leaving W as is.
 * The single parameter κ is held in one field that the XML, parameter-array, cloning and combining
 * members read and write.
 */
using System;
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
  public sealed class Radial1LensDistortion : RadialLensDistortion
  {
    public const double DefaultKappa = 0;
    public const double MaximumKappa = 1;
    public const double MinimumKappa = -1;

    private const int DerivativeIterationCount = 10;
    private const double DNominator = 1.0 / 3;
    private const double DKappaMaximum = -1.0 / 3;
    private const double W = 1.5;
    private const string NameKappa = "kappa";

    private double _kappa;

    public override LensDistortionType Type =>
      LensDistortionType.Radial1;

    public override LensDistortion Combine
    (
      IEnumerable<LensDistortion> lensDistortions
    )
    {

      CalneDor.Core.Checks.CheckNotNull(lensDistortions);
      // Enumerable.Average throws on an empty sequence; this check requires at least one input.
      CalneDor.Core.Checks.CheckTrue(lensDistortions.Any());

      var lensDistortion =
        (Radial1LensDistortion)
        FromType(LensDistortionType.Radial1);

      // The Cast throws InvalidCastException if any input is another kind of distortion; the fresh
      // instance gets the arithmetic mean of the κ values, e.g. 0.1 and 0.3 give 0.2.
      lensDistortion.Kappa =
        lensDistortions
        .Cast<Radial1LensDistortion>()
        .Average(i => i.Kappa);

      return lensDistortion;

    }

    public override object Clone()
    {
      // Copies only κ into the new instance.
      var lensDistortion = new Radial1LensDistortion();
      lensDistortion.Kappa = Kappa;
      return lensDistortion;
    }

    public override Point DistortPointForward
    (
      Point pSource
    )
    {

      double x = pSource.X;
      double y = pSource.Y;
      double kappa = Kappa;

      double n = MathUtils.Norm(x, y);

      // Points at or almost at the centre are returned unchanged, which also keeps the later
      // division by n away from zero.
      if (Precision.AlmostEqual(n, 0))
        return pSource;

      double t = GetDistortRadiusForwardRadial1(n, kappa);

      // With κ = 0.2 the point (0.3, 0.4) has n = 0.5 and t = 0.2·0.125 + 0.5 = 0.525, so it moves
      // to (0.315, 0.42).
      return new Point
      (
        (x * t) / n,
        (y * t) / n,
        pSource.W
      );
    }

    public override Point DistortPointInverse
    (
      Point pSource
    )
    {

      double x = pSource.X;
      double y = pSource.Y;
      double kappa = Kappa;

      double n = MathUtils.Norm(x, y);

      if (Precision.AlmostEqual(n, 0))
        return pSource;

      // t is the radius whose forward image is n, found iteratively starting from n itself; with κ
      // = 0.2, a point at radius 0.525 is pulled back to about radius 0.5.
      double t = GetDistortRadiusInverseRadial1
      (
        n,
        kappa
      );

      return new Point
      (
        (x * t) / n,
        (y * t) / n,
        pSource.W
      );
    }

    /// <summary>
    /// Writes into pDerivatives[0] the derivative of the distorted point with respect to κ. When
    /// composite is set, pDerivatives[0] must already hold the derivative of the source point, and
    /// the result is the total derivative by the chain rule.
    /// </summary>
    public override void GetDerivativesForward
    (
      Point pSource,
      ref Point[] pDerivatives,
      bool composite
    )
    {

      double x = pSource.X;
      double y = pSource.Y;
      double k = Kappa;

      double n = MathUtils.Norm(x, y);

      // At the centre the derivative is reported as zero in both modes.
      if (Precision.AlmostEqual(n, 0))
      {
        pDerivatives[0] = Point.Zero;
        return;
      }

      double d = GetDistortRadiusForwardRadial1
      (
        n,
        k
      );

      if (composite)
      {

        double rx = pDerivatives[0].X;
        double ry = pDerivatives[0].Y;
        double rw = pDerivatives[0].W;

        // dn is the rate of change of the radius along the incoming derivative; dd then adds the κ
        // term (r³, or 1 beyond r = 1) to the radius slope times dn.
        double dn = MathUtils.NormD(x, y, rx, ry);

        double dd = GetDistortRadiusForwardDerivativeRadial1
        (
          n,
          k,
          dn
        );

        // Each coordinate x·d/n is differentiated as the quotient of the product x·d by n; the
        // incoming W derivative passes through unchanged.
        pDerivatives[0] =
          new Point
          (
            MathUtils.QuotientD
            (
              x * d,
              n,
              MathUtils.ProductD(x, d, rx, dd),
              dn
            ),
            MathUtils.QuotientD
            (
              y * d,
              n,
              MathUtils.ProductD(y, d, ry, dd),
              dn
            ),
            rw
          );
      }
      else
      {
        // Only the partial derivative with respect to κ is needed here: r³ inside the unit radius
        // and 1 outside, where the radius is κ + r.
        double r = GetDistortRadiusForwardDerivativeRadial1
        (
          n
        );

        // Because t/n scales (x, y), the κ-derivative is (x, y)·∂t/∂κ/n, and W does not depend on
        // κ. For example, (0.3, 0.4) with n = 0.5 gives (0.075, 0.1, 0).
        pDerivatives[0] = new Point
        (
          x * r / n,
          y * r / n,
          0
        );
      }
    }

    /// <summary>
    /// Follows the same scheme as GetDerivativesForward, but d is the inverse radius and its
    /// κ-derivative comes from differentiating κd³ + d = n implicitly.
    /// </summary>
    public override void GetDerivativesInverse
    (
      Point pSource,
      ref Point[] pDerivatives,
      bool composite
    )
    {

      double x = pSource.X;
      double y = pSource.Y;
      double k = Kappa;

      double n = MathUtils.Norm(x, y);

      if (Precision.AlmostEqual(n, 0))
      {
        pDerivatives[0] = Point.Zero;
        return;
      }

      double d = GetDistortRadiusInverseRadial1
      (
        n,
        k
      );

      if (composite)
      {

        double rx = pDerivatives[0].X;
        double ry = pDerivatives[0].Y;
        double rw = pDerivatives[0].W;

        double dn = MathUtils.NormD(x, y, rx, ry);

        // Total derivative of the inverse radius: (dn − d³)/(3κd² + 1) in the cubic range, and dn
        // − 1 on the linear part, where d = n − κ.
        var di = GetDistortRadiusInverseDerivativeRadial1
        (
          n,
          k,
          d,
          dn
        );

        pDerivatives[0] =
          new Point
          (
            MathUtils.QuotientD
            (
              x * d,
              n,
              MathUtils.ProductD(x, d, rx, di),
              dn
            ),
            MathUtils.QuotientD
            (
              y * d,
              n,
              MathUtils.ProductD(y, d, ry, di),
              dn
            ),
            rw
          );
      }
      else
      {
        // With no incoming derivative this reduces to −d³/(3κd² + 1), or −1 on the linear part.
        var dd = GetDistortRadiusInverseDerivativeRadial1
        (
          n,
          k,
          d
        );

        pDerivatives[0] = new Point
        (
          x * dd / n,
          y * dd / n,
          0
        );
      }
    }

    /// <summary>
    /// Gives the partials of x·d/n with respect to x and then y, then the same for y·d/n, each
    /// followed by 0. A final 0, 0, 1 passes W through, and the centre yields Matrix.Zero.
    /// </summary>
    public override Matrix GetJacobianForward
    (
      Point pSource
    )
    {

      double x = pSource.X;
      double y = pSource.Y;
      double k = Kappa;

      double n = MathUtils.Norm(x, y);

      if (Precision.AlmostEqual(n, 0))
        return Matrix.Zero;

      double d = GetDistortRadiusForwardRadial1(n, k);

      double nx = MathUtils.NormDX(x, y);
      double ny = MathUtils.NormDY(x, y);

      // Chain rule for the distorted radius: its slope in r (3κn² + 1, or 1 for n ≥ 1) times the
      // partials of n.
      double dx =
        GetDistortRadiusForwardDerivativeRadial1Sub0(n, k) * nx;

      double dy =
        GetDistortRadiusForwardDerivativeRadial1Sub0(n, k) * ny;

      // The trailing 1 or 0 in each ProductD is the partial of the scaled coordinate itself with
      // respect to x or y.
      return new Matrix
      (
        MathUtils.QuotientD
        (
          (d * x),
          n,
          MathUtils.ProductD(d, x, dx, 1),
          nx
        ),
        MathUtils.QuotientD
        (
          (d * x),
          n,
          MathUtils.ProductD(d, x, dy, 0),
          ny
        ),
        0,

        MathUtils.QuotientD
        (
          (d * y),
          n,
          MathUtils.ProductD(d, y, dx, 0),
          nx
        ),
        MathUtils.QuotientD
        (
          (d * y),
          n,
          MathUtils.ProductD(d, y, dy, 1),
          ny
        ),
        0,

        0,
        0,
        1
      );
    }

    public override Matrix GetJacobianInverse
    (
      Point pSource
    )
    {

      double x = pSource.X;
      double y = pSource.Y;
      double k = Kappa;

      double n = MathUtils.Norm(x, y);

      if (Precision.AlmostEqual(n, 0))
        return Matrix.Zero;

      double d = GetDistortRadiusInverseRadial1(n, k);

      double nx = MathUtils.NormDX(x, y);
      double ny = MathUtils.NormDY(x, y);

      // Slope of the inverse radius, 1 on the linear part, multiplied by the partials of n.
      double dx =
        GetDistortRadiusInverseDerivativeRadial1Sub1(n, k) * nx;

      double dy =
        GetDistortRadiusInverseDerivativeRadial1Sub1(n, k) * ny;

      return new Matrix
      (

        MathUtils.QuotientD
        (
          (d * x),
          n,
          MathUtils.ProductD(d, x, dx, 1),
          nx
        ),

        MathUtils.QuotientD
        (
          (d * x),
          n,
          MathUtils.ProductD(d, x, dy, 0),
          ny
        ),

        0,

        MathUtils.QuotientD
        (
          (d * y),
          n,
          MathUtils.ProductD(d, y, dx, 0),
          nx
        ),

        MathUtils.QuotientD
        (
          (d * y),
          n,
          MathUtils.ProductD(d, y, dy, 1),
          ny
        ),

        0,

        0,
        0,
        1

      );

    }

    public override double GetMaximumRadiusSource()
    {
      return MaximumRadiusSource;
    }

    public override double GetMaximumRadiusTarget()
    {
      // Image of the unit radius, 1 + κ; κ = 0.2 gives 1.2.
      return GetMaximumRadiusTargetRadial1(Kappa);
    }

    public override void GetWeights
    (
      ref Vector<double> weights
    )
    {

      CalneDor.Core.Checks.CheckNotNull(weights);
      // Requires a one-element vector and fills it with the constant weight 1.5 for κ.
      CalneDor.Core.Checks.CheckEqual(weights.Count, 1);

      weights[0] = W;
    }

    private static double GetDistortRadiusForwardRadial1
    (
      double r,
      double kappa
    )
    {

      // Cubic below r = 1, then a line of slope 1 through (1, 1 + κ), so the curve is continuous
      // there; κ = 0.2 and r = 2 give 1.2 + 1 = 2.2.
      return
        r >= 1 ?
        GetMaximumRadiusTargetRadial1(kappa) + r - 1 :
        GetDistortRadiusForwardRadial1Sub0
        (
          r,
          kappa
        );

    }

    private static double GetDistortRadiusForwardRadial1Sub0
    (
      double r,
      double kappa
    )
    {

      return kappa * Math.Pow(r, 3) + r;

    }

    /// <summary>
    /// Partial derivative of the forward radius with respect to κ.
    /// </summary>
    private static double GetDistortRadiusForwardDerivativeRadial1
    (
      double r
    )
    {

      return r >= 1 ?
        1 :
        Math.Pow(r, 3);
    }

    /// <summary>
    /// Total derivative with respect to κ when r itself changes by d: ∂f/∂κ plus the r-slope 3κr² +
    /// 1 times d. On the linear part both slopes are 1.
    /// </summary>
    private static double GetDistortRadiusForwardDerivativeRadial1
    (
      double r,
      double kappa,
      double d
    )
    {

      return r >= 1 ?
        1 + d :
        Math.Pow(r, 3) + 3 * kappa * MathUtils.Sqr(r) * d + d;
    }

    /// <summary>
    /// Slope of the forward radius in r: 3κr² + 1 inside the unit radius, 1 outside.
    /// </summary>
    private static double GetDistortRadiusForwardDerivativeRadial1Sub0
    (
      double r,
      double kappa
    )
    {

      return r >= 1 ?
        1 :
        3 * kappa * MathUtils.Sqr(r) + 1;
    }

    private static double GetDistortRadiusInverseRadial1
    (
      double r,
      double kappa
    )
    {

      return
        GetDistortRadiusInverseRadial1
        (
          r,
          kappa,
          r
        );

    }

    /// <summary>
    /// Solves κx³ + x = r for x, starting at x0, when r lies below 1 + κ, the image of the unit
    /// radius; otherwise it inverts the linear part directly.
    /// </summary>
    private static double GetDistortRadiusInverseRadial1
    (
      double r,
      double kappa,
      double x0
    )
    {

      if (r < GetDistortRadiusForwardRadial1Sub0(1, kappa))
      {

        double x = x0;

        // Runs exactly DerivativeIterationCount steps with no convergence test, so accuracy rests
        // on the starting value.
        for
        (
          int iteration = 0;
          iteration < DerivativeIterationCount;
          iteration++
        )
        {

          double f =
            kappa * Math.Pow(x, 3) + x - r;

          double fPrime = 3 * kappa * MathUtils.Sqr(x) + 1;

          // A Newton-type step on f·f′: ProductD combines f, f′ with their derivatives f′ and f″ =
          // 6κx.
          x = x - (f * fPrime) /
            MathUtils.ProductD(f, fPrime, fPrime, 6 * kappa * x);

        }

        return x;

      }
      else
        return
          1 + r - GetDistortRadiusForwardRadial1Sub0(1, kappa);

    }

    /// <summary>
    /// ∂/∂κ of the inverse radius d with r held fixed, from differentiating κd³ + d = r: d³ + (3κd²
    /// + 1)·∂d/∂κ = 0.
    /// </summary>
    private static double GetDistortRadiusInverseDerivativeRadial1
    (
      double r,
      double kappa,
      double d
    )
    {

      return
        r >= GetDistortRadiusForwardRadial1Sub0(1, kappa) ?
        -1 :
        -Math.Pow(d, 3) /
        (3 * kappa * MathUtils.Sqr(d) + 1);
    }

    private static double GetDistortRadiusInverseDerivativeRadial1
    (
      double r,
      double kappa,
      double d,
      double dd
    )
    {

      return
        r >= GetDistortRadiusForwardRadial1Sub0(1, kappa) ?
        dd - 1 :
        (dd - Math.Pow(d, 3)) /
        (3 * kappa * MathUtils.Sqr(d) + 1);
    }

    /// <summary>
    /// Slope of the inverse radius in r: 1 on the linear part, and otherwise the value from
    /// MathUtils.GetDerivativeInverse given the inverse and the forward slope.
    /// </summary>
    private static double GetDistortRadiusInverseDerivativeRadial1Sub1
    (
      double r,
      double kappa
    )
    {

      Func<double, double> rInverse = (a) =>
        GetDistortRadiusInverseRadial1(a, kappa);

      Func<double, double> rForwardDerivative = (a) =>
        GetDistortRadiusForwardDerivativeRadial1Sub0
        (
          a,
          kappa
        );

      return r >= GetDistortRadiusForwardRadial1Sub0(1, kappa) ?

        1 :

        MathUtils.GetDerivativeInverse
        (
          rInverse,
          rForwardDerivative,
          r
        );
    }

    private static double GetMaximumRadiusTargetRadial1
    (
      double kappa
    )
    {
      return GetDistortRadiusForwardRadial1Sub0(1, kappa);
    }

    public double Kappa
    {
      get { return _kappa; }
      set { _kappa = value; }
    }

    public override int ParameterCount =>
      1;

    public override FloatingInterval GetParameterRange
    (
      int indexParameter
    )
    {
      switch (indexParameter)
      {
        case 0:
          // κ is limited to [−1/3, 1/3]. Within it, 3κr² + 1 stays at least 0 for r in [0, 1], so
          // the cubic never decreases on the unit radius. Any other index gets
          // FloatingInterval.Zero.
          return new FloatingInterval
          (
            DKappaMaximum,
            -DKappaMaximum
          );
      }

      return FloatingInterval.Zero;
    }

    public override double[] GetParameteters()
    {
      return
        new[]
        {
          Kappa
        };
    }

    public override void SetParameters
    (
      double[] parameters
    )
    {

      CalneDor.Core.Checks.CheckNotNull(parameters);
      // Expects exactly one value, κ.
      CalneDor.Core.Checks.CheckEqual(parameters.Length, 1);

      Kappa =
        parameters[0];

    }

    protected override bool IsIdentityTransform
    {
      get
      {
        // With κ near 0 the forward radius is r on [0, 1], and the base class's DistortCoords
        // returns without touching the data.
        return
          Precision.AlmostEqual(Kappa, 0);
      }
    }

    protected override Func<double, double> GetDistortRadiusForward()
    {
      // Reading Kappa into a local makes the delegate keep this value even if Kappa changes later;
      // GetDistortRadiusInverse does the same.
      double kappa = Kappa;

      return
        (r) =>
          GetDistortRadiusForwardRadial1
          (
            r,
            kappa
          );
    }

    protected override Func<double, double, double> GetDistortRadiusInverse()
    {
      double kappa = Kappa;

      // The second argument is the starting value for the iterative inverse.
      return
        (x, x0) =>
          GetDistortRadiusInverseRadial1
          (
            x,
            kappa,
            x0
          );

    }

    public override void FromXmlInternal
    (
      XElement element
    )
    {

      // XElement.Attribute returns null when the attribute is missing, so .Value then throws
      // NullReferenceException.
      Kappa =
        XmlConversions.ToDouble
        (
          element.Attribute(NameKappa).Value
        );
    }

    public override void ToXmlInternal
    (
      XElement element
    )
    {

      // Writes κ under the same attribute name that FromXmlInternal reads.
      element.Add
      (
        new XAttribute
        (
          NameKappa,
          XmlConversions.ToXmlString(Kappa)
        )
      );
    }

  }
}
