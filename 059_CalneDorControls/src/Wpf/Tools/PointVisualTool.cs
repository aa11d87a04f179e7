/*
 * Geometry helpers for tools whose objects are grabbed by points and edges. Every test is measured
 * against one tolerance, HitTestDistance, in whatever coordinates the caller passes; the tools
 * here pass viewer coordinates.
 */
using System;
using System.Windows;
using CalneDor.Core;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class PointVisualTool : ObjectVisualTool
	{
		#region Internal fields

		/// <summary>
		/// Default tolerance, also used as the initial HitTestDistance.
		/// </summary>
		internal const double PointRadius = 6.0;

		#endregion

		#region Private fields

		private double _hitTestDistance = PointRadius;

		#endregion

		#region Public properties

		public double HitTestDistance
		{
			get { return _hitTestDistance; }
			set
			{
				// New values go through the Checks helpers and must be greater than zero.
				Checks.CheckDouble(value);
				Checks.CheckTrue(value > 0);

				_hitTestDistance = value;
			}
		}

		#endregion

		#region Protected methods
		
		protected bool IsNearPoint(Point pointA, Point pointB)
		{
			return Distance(pointA, pointB) <= HitTestDistance;
		}

		protected bool IsNearLine(Point pointStart, Point pointEnd, Point point)
		{
			double deltaX = pointEnd.X - pointStart.X;
			double deltaY = pointEnd.Y - pointStart.Y;
			double squareLength = deltaX * deltaX + deltaY * deltaY;
			// u is where the point projects along the segment, 0 at the start and 1 at the end.
			// Example: start (0,0), end (10,0) and point (5,3) give u 0.5, projection (5,0) and
			// distance 3, which is near under the default 6.
			double u = ((point.X - pointStart.X) * deltaX + (point.Y - pointStart.Y) * deltaY) / squareLength;

			// Points that project beyond either end are never near the segment. For a zero-length
			// segment u is NaN or infinite, and the method returns false.
			if (u < 0 || u > 1)
			{
				return false;
			}

			var pointProjection = new Point(pointStart.X + deltaX * u, pointStart.Y + deltaY * u);
			double distancePointLine = Distance(pointProjection, point);

			return distancePointLine <= HitTestDistance;
		}

		protected bool IsInsideRectangle(Point pointTopLeft, Point pointBottomRight, Point point)
		{
			// Bounds are inclusive, and the test assumes the first corner is the minimum in both
			// axes.
			return (point.X >= pointTopLeft.X) && (point.Y >= pointTopLeft.Y) && (point.X <= pointBottomRight.X) && (point.Y <= pointBottomRight.Y);
		}
		
		#endregion

		#region Private methods

		private double Distance(Point a, Point b)
		{
			double deltaX = a.X - b.X;
			double deltaY = a.Y - b.Y;

			return Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
		}

		#endregion
	}
}
