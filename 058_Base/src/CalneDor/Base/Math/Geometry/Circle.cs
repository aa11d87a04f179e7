using System;
using System.Linq;
using CalneDor.Base.Math.Solvers;
using CalneDor.Core;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Base.Math.Geometry
{
  /// <summary>
  /// Represents the circle
  /// </summary>
  public struct Circle : IEquatable<Circle>
  {
    #region Constants

    /// <summary>
    /// Gets the zero circle
    /// </summary>
    public static readonly Circle Zero = new Circle(0, 0, 0);

    #endregion Constants

    #region Fields

    private double m_radius;
    private double m_x, m_y;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="x">Circle center X position</param>
    /// <param name="y">Circle center Y position</param>
    /// <param name="radius">Circle radius</param>
    public Circle(double x, double y, double radius)
    {
      Checks.CheckDouble(x);
      Checks.CheckDouble(y);
      Checks.CheckDouble(radius);
      Checks.CheckTrue(radius >= 0);

      m_x = x;
      m_y = y;
      m_radius = radius;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// X and Y coordinates of the circle center
    /// </summary>
    public FloatingPoint Center
    {
      get { return new FloatingPoint(X, Y); }
    }

    /// <summary>
    /// Gets circumference of the circle
    /// </summary>
    public double Circumference
    {
      get { return 2 * System.Math.PI * Radius; }
    }

    /// <summary>
    /// Gets a value indicating if the size of the Circle is zero
    /// </summary>
    public bool IsZero
    {
      // Exact match with Zero, which Estimate also returns on failure. A zero-radius circle away
      // from the origin is not zero.
      get { return Equals(Zero); }
    }

    /// <summary>
    /// Circle radius
    /// </summary>
    public double Radius
    {
      get { return m_radius; }
      set
      {
        Checks.CheckDouble(value);
        Checks.CheckTrue(value >= 0);

        m_radius = value;
      }
    }

    /// <summary>
    /// X coordinate of the circle center
    /// </summary>
    public double X
    {
      get { return m_x; }
      set
      {
        Checks.CheckDouble(value);

        m_x = value;
      }
    }

    /// <summary>
    /// Y coordinate of the circle center
    /// </summary>
    public double Y
    {
      get { return m_y; }
      set
      {
        Checks.CheckDouble(value);

        m_y = value;
      }
    }

    #endregion Properties

    #region Public methods

    /// <summary>
    /// Estimates circle form three points on it
    /// </summary>
    /// <param name="A">Point A</param>
    /// <param name="B">Point B</param>
    /// <param name="C">Point C</param>
    /// <returns>Estimated circle</returns>
    public static Circle Estimate(FloatingPoint A, FloatingPoint B, FloatingPoint C)
    {
      if (Geometry.AreCollinear(A, B, C, 1e-9))
        return Zero;

      var AB = Geometry.Midpoint(A, B);
      var BC = Geometry.Midpoint(B, C);

      // Cross product of B→A and B→C. It is zero for collinear points, which is why the
      // collinearity check must come first.
      double den = (A.X - B.X) * (C.Y - B.Y) - (B.Y - A.Y) * (B.X - C.X);
      double u = ((AB.X - BC.X) * (B.X - C.X) - (AB.Y - BC.Y) * (C.Y - B.Y)) / den;

      // Walks from the midpoint of AB along its perpendicular by u until it meets the bisector of
      // BC. For example, A(1,0), B(0,1), C(-1,0) give den -2, u -0.5, center (0,0) and radius 1.
      FloatingPoint center = new FloatingPoint(AB.X + (B.Y - A.Y) * u, AB.Y + (A.X - B.X) * u);

      // All three points are equidistant from the center, so A alone is enough.
      double radius = Geometry.GetDistance(A, center);

      return new Circle(center.X, center.Y, radius);
    }

    /// <summary>
    /// Estimates circle from array of points
    /// </summary>
    /// <param name="points">Array of points to act upon</param>
    /// <param name="tolerance">Fit tolerance</param>
    /// <returns>Estimated circle</returns>
    public static Circle Estimate(FloatingPoint[] points, double tolerance = 1e-6)
    {
      Checks.CheckNotNull(points);
      Checks.CheckDouble(tolerance);
      Checks.CheckTrue(tolerance >= 0);

      // An empty array, or one with fewer than three points, yields Zero rather than an exception.
      if (points.Length < 3)
        return Zero;

      // Exactly three points use the direct construction, and tolerance is not used.
      if (points.Length == 3)
        return Estimate(points[0], points[1], points[2]);

      // The starting guess is the centroid plus the mean distance to it. The solver refines it.
      FloatingPoint A = new FloatingPoint(points.Average(a => a.X), points.Average(a => a.Y));

      var distance = points.Average(a => Geometry.GetDistance(a, A));

      // Order is x, y, radius. It is read back by index below.
      Vector<double> solution = new DenseVector(new[] { A.X, A.Y, distance });
      NonlinearLeastSquaresSolver<FloatingPoint> solver = new NonlinearLeastSquaresSolver<FloatingPoint>();
      EstimationSettings estimationSettings = new EstimationSettings
      {
        EpsilonValueAbsolute = CurveFitModel.ScaledHalfSquare(tolerance, points.Length),
        Mode = EstimationMode.Jacobian
      };

      var result = solver.Estimate(new CurveFitModel(), points, estimationSettings, ref solution);

      // An iteration-limit result is still accepted, and the last iterate is used.
      if (result != EstimationResult.Success && result != EstimationResult.MaximumIterationsReached)
        return Zero;

      double x = solution[0];
      double y = solution[1];
      // Abs keeps the constructor's radius >= 0 check from failing if the solver ends on a
      // negative radius.
      double radius = System.Math.Abs(solution[2]);

      return new Circle(x, y, radius);
    }

    /// <summary>
    /// Gets circle intersection points
    /// </summary>
    public static bool GetIntersectionPoints(Circle C1, Circle C2, out FloatingPoint P1, out FloatingPoint P2)
    {
      // Zero circles throw here, unlike HasIntersection, which returns false for them.
      Checks.CheckFalse(C1.IsZero);
      Checks.CheckFalse(C2.IsZero);

      // Coincident circles share infinitely many points, so none are returned. Concentric circles
      // with different radii fail HasIntersection, so d is never zero below.
      if (C1.AlmostEqual(C2))
      {
        P1 = P2 = FloatingPoint.Zero;
        return false;
      }

      if (!HasIntersection(C1, C2))
      {
        P1 = FloatingPoint.Zero;
        P2 = FloatingPoint.Zero;
        return false;
      }

      double d = Geometry.GetDistance(C1.Center, C2.Center);
      // l is the distance from C1's center along the center line to the chord midpoint B, and h is
      // half the chord. For example, (0,0) r5 and (8,0) r5 give d 8, l 4, h 3, B (4,0), P1 (4,-3)
      // and P2 (4,3).
      double l = (MathUtils.Sqr(C1.Radius) - MathUtils.Sqr(C2.Radius) + MathUtils.Sqr(d)) / (2 * d);
      // Tangent circles give h = 0, so P1 and P2 coincide.
      double h = System.Math.Sqrt(MathUtils.Sqr(C1.Radius) - MathUtils.Sqr(l));
      FloatingPoint B = new FloatingPoint(C1.X + l * (C2.X - C1.X) / d, C1.Y + l * (C2.Y - C1.Y) / d);

      P1 = new FloatingPoint(B.X + h * (C2.Y - C1.Y) / d, B.Y - h * (C2.X - C1.X) / d);
      P2 = new FloatingPoint(B.X - h * (C2.Y - C1.Y) / d, B.Y + h * (C2.X - C1.X) / d);

      return true;
    }

    /// <summary>
    /// Checks if two circle instances have intersection
    /// </summary>
    public static bool HasIntersection(Circle C1, Circle C2)
    {
      if (C1.IsZero)
        return false;
      if (C2.IsZero)
        return false;

      double d = Geometry.GetDistance(C1.Center, C2.Center);

      // Tangency counts as intersecting at both bounds. A circle lying strictly inside the other
      // returns false.
      if (d >= System.Math.Abs(C1.Radius - C2.Radius))
        return d <= C1.Radius + C2.Radius;

      return false;
    }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to the other instance of Circle. The epsilon
    /// for the comparison is a default epsilon.
    /// </summary>
    /// <param name="other">An instance of Circle to compare with this instance.</param>
    /// <returns>true if other has the same value as this instance; otherwise, false.</returns>
    public bool AlmostEqual(Circle other)
    {
      return Precision.AlmostEqual(m_radius, other.m_radius) &&
             Precision.AlmostEqual(m_x, other.m_x) &&
             Precision.AlmostEqual(m_y, other.m_y);
    }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to the other instance of Circle. The epsilon
    /// for the comparison is an arbitrary epsilon.
    /// </summary>
    /// <param name="other">An instance of Circle to compare with this instance.</param>
    /// <param name="epsilon">An arbitrary precision epsilon</param>
    /// <returns>true if other has the same value as this instance; otherwise, false.</returns>
    public bool AlmostEqual(Circle other, double epsilon)
    {
      Checks.CheckDouble(epsilon);
      Checks.CheckTrue(epsilon >= 0);

      return Precision.AlmostEqual(m_radius, other.m_radius, epsilon) &&
             Precision.AlmostEqual(m_x, other.m_x, epsilon) &&
             Precision.AlmostEqual(m_y, other.m_y, epsilon);
    }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to a specified object.
    /// </summary>
    /// <param name="obj">An System.Object to compare with this instance.</param>
    /// <returns>true if obj has the same value as this instance; otherwise, false.</returns>
    public override bool Equals(object obj)
    {
      if (!(obj is Circle))
        return false;

      return Equals((Circle)obj);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
    public override int GetHashCode()
    {
      return m_radius.GetHashCode() ^ m_x.GetHashCode() ^ m_y.GetHashCode();
    }

    /// <summary>
    /// Returns a string describing this instance.
    /// </summary>
    /// <returns>The type name followed by the center and radius.</returns>
    public override string ToString()
    {
      return string.Format("{0} X: {1} Y: {2} R: {3}", GetType().Name, X, Y, Radius);
    }

    #endregion Public methods

    #region IEquatable<Circle>

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
    public bool Equals(Circle other)
    {
      // Exact comparison. Use AlmostEqual for computed circles. Hash codes use the same three
      // fields.
      return m_radius == other.m_radius && m_x == other.m_x && m_y == other.m_y;
    }

    #endregion
  }
}
