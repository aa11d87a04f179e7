using System;
using CalneDor.Core;

namespace CalneDor.Base.Math.Geometry
{
  /// <summary>
  /// Represents arc (part of the circle)
  /// </summary>
  public struct Arc : IEquatable<Arc>
  {
    #region Constants

    /// <summary>
    /// Gets the zero arc
    /// </summary>
    public static readonly Arc Zero = new Arc(0, 0, 0, 0, 0);

    private const double ZeroAngle = 0;
    private const double FullAngle = 2 * System.Math.PI;

    #endregion

    #region Fields

    private double m_angleEnd;
    private double m_angleStart;
    private double m_radius;
    private double m_x;
    private double m_y;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="x">Arc center x position</param>
    /// <param name="y">Arc center y position</param>
    /// <param name="radius">Arc radius</param>
    /// <param name="angleStart">Arc start angle</param>
    /// <param name="angleEnd">Arc end angle</param>
    public Arc(double x, double y, double radius, double angleStart, double angleEnd)
    {
      Checks.CheckDouble(x);
      Checks.CheckDouble(y);
      Checks.CheckDouble(radius);
      Checks.CheckTrue(radius >= 0);
      // Angles are limited to 0..2π and end may not be less than start, so an arc never crosses
      // angle zero.
      Checks.CheckDouble(angleStart, ZeroAngle, FullAngle, false);
      Checks.CheckDouble(angleEnd, ZeroAngle, FullAngle, false);
      Checks.CheckTrue(angleEnd >= angleStart);

      m_x = x;
      m_y = y;
      m_radius = radius;
      m_angleStart = angleStart;
      m_angleEnd = angleEnd;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Angle at the end of the arc in radians
    /// </summary>
    public double AngleEnd
    {
      get { return m_angleEnd; }
      set
      {
        Checks.CheckDouble(value, ZeroAngle, FullAngle, false);

        m_angleEnd = value;
      }
    }

    /// <summary>
    /// Angle at the start of the arc in radians
    /// </summary>
    public double AngleStart
    {
      get { return m_angleStart; }
      set
      {
        Checks.CheckDouble(value, ZeroAngle, FullAngle, false);

        m_angleStart = value;
      }
    }

    /// <summary>
    /// Gets the center of the arc
    /// </summary>
    public FloatingPoint Center
    {
      get { return new FloatingPoint(X, Y); }
    }

    /// <summary>
    /// Converts arc to circle
    /// </summary>
    public Circle Circle
    {
      get { return new Circle(X, Y, Radius); }
    }

    /// <summary>
    /// Gets the point on the arc having AngleEnd polar angle
    /// </summary>
    public FloatingPoint EndpointEnd
    {
      get
      {
        double x, y;
        MathUtils.FromPolarCoordinates(Radius, AngleEnd, out x, out y);

        return new FloatingPoint(X + x, Y + y);
      }
    }

    /// <summary>
    /// Gets the point on the arc having AngleStart polar angle
    /// </summary>
    public FloatingPoint EndpointStart
    {
      get
      {
        double x, y;
        MathUtils.FromPolarCoordinates(Radius, AngleStart, out x, out y);

        return new FloatingPoint(X + x, Y + y);
      }
    }

    /// <summary>
    /// Gets a value indicating if the size of the Arc is zero
    /// </summary>
    public bool IsZero
    {
      // Exact match with Zero: center at the origin, radius 0 and both angles 0. A zero-radius arc
      // anywhere else is not zero.
      get { return Equals(Zero); }
    }

    /// <summary>
    /// Length of the arc
    /// </summary>
    public double Length
    {
      // Angle span times radius. For example, a span of π/2 with radius 4 gives 2π, about 6.28.
      get { return (AngleEnd - AngleStart) * Radius; }
    }

    /// <summary>
    /// Arc radius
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
    /// Arc angle span
    /// </summary>
    public double Span
    {
      get { return AngleEnd - AngleStart; }
    }

    /// <summary>
    /// X coordinate of the arc center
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
    /// Y coordinate of the arc center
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
    /// Estimates arc form three points lying on it
    /// </summary>
    /// <param name="A">Point A</param>
    /// <param name="B">Point B</param>
    /// <param name="C">Point C</param>
    /// <returns>Estimated arc</returns>
    public static Arc Estimate(FloatingPoint A, FloatingPoint B, FloatingPoint C)
    {
      return Estimate(new[] { A, B, C });
    }

    /// <summary>
    /// Estimates arc from array of points lying on it
    /// </summary>
    /// <param name="points">Points to estimate arc with</param>
    /// <returns>Estimated arc</returns>
    public static Arc Estimate(FloatingPoint[] points)
    {
      // Returns Zero when Circle.Estimate does: fewer than three points, three collinear points,
      // or a failed fit. A null array is rejected by Circle.Estimate.
      Circle circle = Circle.Estimate(points, 1.0e-6);

      if (circle.IsZero)
        return Zero;

      // Min starts at the full angle and max at zero, so the first point sets both. The arc always
      // runs from the smallest to the largest point angle, whatever order the points come in.
      double minAngle = FullAngle, maxAngle = ZeroAngle;
      foreach (var p in points)
      {
        var a = GetAngle(circle.X, circle.Y, p.X, p.Y);

        if (a < minAngle)
          minAngle = a;

        if (a > maxAngle)
          maxAngle = a;
      }

      // The constructor requires start <= end, which the min/max scan guarantees. An arc can never
      // be stored as wrapping across angle zero.
      return new Arc(circle.X, circle.Y, circle.Radius, minAngle, maxAngle);
    }

    /// <summary>
    /// Checks if the given angle is contained in arc
    /// </summary>
    /// <param name="angle">Angle to check</param>
    /// <returns>True if the provided angle belongs to the arc, otherwise false</returns>
    public bool ContainsAngle(double angle)
    {
      // Both ends are inclusive, so an angle equal to AngleStart or AngleEnd counts as contained.
      Checks.CheckDouble(angle, ZeroAngle, FullAngle, false);

      if (angle >= AngleStart)
      {
        if (angle <= AngleEnd)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to a specified object.
    /// </summary>
    /// <param name="obj">An System.Object to compare with this instance.</param>
    /// <returns>true if obj has the same value as this instance; otherwise, false.</returns>
    public override bool Equals(object obj)
    {
      if (!(obj is Arc))
        return false;

      return Equals((Arc)obj);
    }

    /// <summary>
    /// Gets the angle from center to the specified point
    /// </summary>
    /// <param name="point">Point</param>
    /// <returns>Angle from the arc center to the specified point in radians</returns>
    public double GetAngle(FloatingPoint point)
    {
      return GetAngle(point.X, point.Y);
    }

    /// <summary>
    /// Gets the angle from center to the specified point
    /// </summary>
    /// <param name="x">Point X position</param>
    /// <param name="y">Point Y position</param>
    /// <returns>Angle from the arc center to the specified point</returns>
    public double GetAngle(double x, double y)
    {
      Checks.CheckDouble(x);
      Checks.CheckDouble(y);

      double r, angle;
      // Measured from the arc center, not from the origin.
      MathUtils.ToPolarCoordinates(x - X, y - Y, out r, out angle);

      return angle;
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
    public override int GetHashCode()
    {
      // Uses the same five fields as Equals, so equal arcs hash equally.
      return m_angleStart.GetHashCode() ^
             m_angleEnd.GetHashCode() ^
             m_radius.GetHashCode() ^
             m_x.GetHashCode() ^
             m_y.GetHashCode();
    }

    /// <summary>
    /// Gets the point on the arc having the specified angle
    /// </summary>
    /// <param name="angle">Angle to find point for</param>
    /// <returns>Point on the arc having the specified angle</returns>
    public FloatingPoint GetPoint(double angle)
    {
      double x, y;
      MathUtils.FromPolarCoordinates(m_radius, angle, out x, out y);

      // The polar offset is relative to the center, so the center is added back.
      return new FloatingPoint(X + x, Y + y);
    }

    /// <summary>
    /// Checks if two instances of Arc intersects
    /// </summary>
    public bool IntersectsWith(Arc other)
    {
      // Zero arcs are rejected first. GetIntersectionPoints throws on a zero circle, while here
      // they just report no intersection.
      if (this.IsZero)
        return false;
      bool otherZero = other.IsZero;
      if (otherZero)
        return false;

      var thisCircle = this.Circle;
      var otherCircle = other.Circle;

      FloatingPoint inter1, inter2;
      // Almost-equal circles also return false here, so two arcs on the same circle are never
      // reported as intersecting.
      if (!Circle.GetIntersectionPoints(thisCircle, otherCircle, out inter1, out inter2))
        return false;

      // A crossing point counts only if it lies within the angle range of both arcs. Tangent
      // circles give inter1 equal to inter2.
      if (this.ContainsAngle(this.GetAngle(inter1)) && other.ContainsAngle(other.GetAngle(inter1)))
        return true;

      if (this.ContainsAngle(this.GetAngle(inter2)) && other.ContainsAngle(other.GetAngle(inter2)))
        return true;

      return false;
    }

    /// <summary>
    /// Returns a string describing this instance.
    /// </summary>
    /// <returns>The type name followed by the center, radius and angles.</returns>
    public override string ToString()
    {
      return string.Format("{0} X: {1} Y: {2} R: {3} StA: {4} EA: {5}", GetType().Name, X, Y, Radius,
                           AngleStart, AngleEnd);
    }

    #endregion Public methods

    #region Private methods

    private static double GetAngle(double x0, double y0, double x1, double y1)
    {
      double angle = System.Math.Atan2(y1 - y0, x1 - x0);

      angle = MathUtils.ClampAngle(angle);

      return angle;
    }

    #endregion Private methods

    #region IEquatable<Arc> Members

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
    public bool Equals(Arc other)
    {
      // Exact double comparison. Two arcs computed by different routes rarely compare equal.
      return m_angleStart == other.m_angleStart &&
             m_angleEnd == other.m_angleEnd &&
             m_radius == other.m_radius &&
             m_x == other.m_x &&
             m_y == other.m_y;
    }

    #endregion
  }
}
