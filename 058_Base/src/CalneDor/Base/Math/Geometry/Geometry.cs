/*
 * Computes plane geometry: collinearity, distances between points, lines, circles and arcs, and
 * midpoints. The arc-to-arc distance optionally trims both arcs, returns zero when they intersect,
 * and otherwise samples the shorter arc and keeps the smallest point-to-arc distance. Point-to-arc
 * falls back to point-to-circle or point-to-endpoint distances, which end in the point-to-point
 * norm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Core;
using MathNet.Numerics;

namespace CalneDor.Base.Math.Geometry
{
  /// <threadsafety static="true" instance="true" />
  public static class Geometry
  {
    #region Fields

    /// <summary>
    /// Fixed margin for the coincidence checks and for how close to its midpoint an arc may be
    /// trimmed.
    /// </summary>
    internal const double Tolerance = 1e-9;

    #endregion

    #region Methods

    public static Boolean AreCollinear(FloatingPoint pointA, FloatingPoint pointB, FloatingPoint pointC, Double epsilon = 1e-9)
    {
      // Consecutive coincident points are rejected, since they would make the cross product zero
      // for any third point.
      Checks.CheckFalse(pointA.AlmostEqual(pointB, Geometry.Tolerance));
      Checks.CheckFalse(pointB.AlmostEqual(pointC, Geometry.Tolerance));

      // Cross product of AB and BC, which is twice the triangle's signed area; for (0,0), (1,1),
      // (2,2) it is 1·1 − 1·1 = 0.
      return System.Math.Abs((pointB.X - pointA.X) * (pointC.Y - pointB.Y) - (pointC.X - pointB.X) * (pointB.Y - pointA.Y)) < epsilon;
    }

    public static Double GetDistance(Arc arcA, Arc arcB, Double toleranceLength = 0)
    {
      Double lengthA = arcA.Length;
      Double lengthB = arcB.Length;

      Checks.CheckFalse(arcA.IsZero);
      Checks.CheckFalse(arcB.IsZero);

      Checks.CheckDouble(toleranceLength);
      Checks.CheckTrue(toleranceLength >= 0);

      Checks.CheckFalse(Precision.AlmostEqual(lengthA, 0));
      Checks.CheckFalse(Precision.AlmostEqual(lengthB, 0));

      // consider the toleranceLength
      if (!Precision.AlmostEqual(toleranceLength, 0))
      {
        // The trim is capped just below half the arc's length, so trimming both ends keeps a
        // positive span; for length 4 and tolerance 3 it becomes 2 − 1e-9.
        Double toleranceLengthA = System.Math.Min(toleranceLength, lengthA / 2 - Tolerance);
        Double toleranceLengthB = System.Math.Min(toleranceLength, lengthB / 2 - Tolerance);
        // Turns trimmed arc length into an angle through angle = length / radius.
        Double toleranceAngleA = toleranceLengthA / arcA.Radius;
        Double toleranceAngleB = toleranceLengthB / arcB.Radius;

        arcA = new Arc(arcA.X, arcA.Y, arcA.Radius, arcA.AngleStart + toleranceAngleA, arcA.AngleEnd - toleranceAngleA);
        arcB = new Arc(arcB.X, arcB.Y, arcB.Radius, arcB.AngleStart + toleranceAngleB, arcB.AngleEnd - toleranceAngleB);
      }

      // arcs intersect
      if (arcA.IntersectsWith(arcB))
        return 0;

      Arc longArc;
      Arc shortArc;
      if (arcA.Length < arcB.Length)
      {
        shortArc = arcA;
        longArc = arcB;
      }
      else
      {
        shortArc = arcB;
        longArc = arcA;
      }

      // use a linear subdivision of the short arc
      Double shortLength = shortArc.Length;
      // Angle per unit of arc length, so the loop samples about once per length unit; radius 2
      // over 1.5 rad gives length 3, stride 0.5 and samples at i = 0 to 3.
      Double pointStride = (shortArc.AngleEnd - shortArc.AngleStart) / shortLength;  // [rad]
      // The first sample always replaces this start value.
      Double distance = Double.MaxValue;
      for (Int32 i = 0; i <= shortLength; i++)
      {
        FloatingPoint point = shortArc.GetPoint(shortArc.AngleStart + pointStride * i);
        Double curDistance = GetDistance(point, longArc);
        if (curDistance < distance)
          distance = curDistance;
      }

      return distance;
    }

    /// <remarks>
    /// http://softsurfer.com/Archive/algorithm_0102/algorithm_0102.htm#Distance%20to%20Circular%20Arc
    /// </remarks>
    public static Double GetDistance(FloatingPoint point, Arc arc)
    {
      Checks.CheckFalse(arc.IsZero);

      Double angle = arc.GetAngle(point);

      // If the point's angle lies within the arc's span, the nearest arc point is on the circle;
      // otherwise it is one of the endpoints.
      return arc.ContainsAngle(angle) ? GetDistance(point, arc.Circle) : System.Math.Min(GetDistance(point, arc.EndpointStart), GetDistance(point, arc.EndpointEnd));
    }

    public static Double GetDistance(FloatingPoint point, Circle circle)
    {
      Checks.CheckFalse(circle.IsZero);

      // For center (0,0) and radius 2, point (5,0) gives |5 − 2| = 3 and point (0.5,0) gives 1.5.
      return System.Math.Abs(GetDistance(point, circle.Center) - circle.Radius);
    }

    /// <remarks>
    /// http://mathworld.wolfram.com/Point-LineDistance2-Dimensional.html
    /// </remarks>
    public static Double GetDistance(FloatingPoint point, Line line)
    {
      Checks.CheckFalse(line.IsZero);

      // Absolute offset of the point from the line given as Nx·x + Ny·y = Distance.
      return System.Math.Abs(line.Nx * point.X + line.Ny * point.Y - line.Distance);
    }

    public static Double GetDistance(FloatingPoint pointA, FloatingPoint pointB)
    {
      return MathUtils.Norm(pointA.X - pointB.X, pointA.Y - pointB.Y);
    }

    public static FloatingPoint Midpoint(FloatingPoint pointA, FloatingPoint pointB)
    {
      return new FloatingPoint((pointA.X + pointB.X) / 2.0, (pointA.Y + pointB.Y) / 2.0);
    }

    public static FloatingPoint Midpoint(IEnumerable<FloatingPoint> points)
    {
      Checks.CheckCollection(points);

      // The sequence is enumerated twice, once to count and once to sum.
      int count = points.Count();

      Double x = 0;
      Double y = 0;
      foreach (FloatingPoint point in points)
      {
        x += point.X;
        y += point.Y;
      }

      // Arithmetic mean (centroid) of the points.
      return new FloatingPoint(x / count, y / count);
    }

    #endregion
  }
}
