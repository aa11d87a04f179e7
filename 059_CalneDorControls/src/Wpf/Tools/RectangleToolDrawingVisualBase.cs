/*
 * Keeps four corner points in image coordinates and holds them to an axis-aligned rectangle.
 * Moving one corner also moves the coordinate it shares with its two neighbours, moving an edge
 * moves both corners on it, and the opposite corner does not change. The static helpers do this on
 * any array, so a caller can edit a copy from GetPoints and pass it back to SetPoints. A corner
 * dragged past its opposite leaves the names swapped until FixPoints reorders the array.
 */
using System;
using System.Linq;
using System.Windows;

using CalneDor.Core;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class RectangleToolDrawingVisualBase : PointToolDrawingVisual
	{
		/// <summary>
		/// Fixed order: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right.
		/// </summary>
		private readonly Point[] _points = new Point[4];

		public Point PointTopLeft
		{
			get
			{
				return _points[0];
			}
			set
			{
				if (_points[0] == value)
				{
					return;
				}

				// With corners (0,0), (10,0), (0,10), (10,10), a new top-left (2,3) gives (2,3),
				// (10,3), (2,10) and leaves (10,10) alone.
				SetPointTopLeft(_points, value);

				RefreshDrawing();
			}
		}

		public Point PointTopRight
		{
			get
			{
				return _points[1];
			}
			set
			{
				if (_points[1] == value)
				{
					return;
				}

				SetPointTopRight(_points, value);

				RefreshDrawing();
			}
		}

		public Point PointBottomLeft
		{
			get
			{
				return _points[2];
			}
			set
			{
				if (_points[2] == value)
				{
					return;
				}

				SetPointBottomLeft(_points, value);

				RefreshDrawing();
			}
		}

		public Point PointBottomRight
		{
			get
			{
				return _points[3];
			}
			set
			{
				if (_points[3] == value)
				{
					return;
				}

				SetPointBottomRight(_points, value);

				RefreshDrawing();
			}
		}

		public double Top
		{
			get
			{
				return _points[0].Y;
			}
			set
			{
				// Edge values are validated before the equality check, and each getter reads a
				// corner lying on that edge.
				Checks.CheckDouble(value);

				if (_points[0].Y == value)
				{
					return;
				}

				SetTop(_points, value);

				RefreshDrawing();
			}
		}

		public double Left
		{
			get
			{
				return _points[0].X;
			}
			set
			{
				Checks.CheckDouble(value);

				if (_points[0].X == value)
				{
					return;
				}

				SetLeft(_points, value);

				RefreshDrawing();
			}
		}

		public double Right
		{
			get
			{
				return _points[1].X;
			}
			set
			{
				Checks.CheckDouble(value);

				if (_points[1].X == value)
				{
					return;
				}

				SetRight(_points, value);

				RefreshDrawing();
			}
		}

		public double Bottom
		{
			get
			{
				return _points[2].Y;
			}
			set
			{
				Checks.CheckDouble(value);

				if (_points[2].Y == value)
				{
					return;
				}

				SetBottom(_points, value);

				RefreshDrawing();
			}
		}

		/// <summary>
		/// Returns the live array for subclasses to read in Draw; writing into it bypasses
		/// RefreshDrawing.
		/// </summary>
		protected Point[] Points
		{
			get
			{
				return _points;
			}
		}

		protected RectangleToolDrawingVisualBase(Size imageSize)
			: base(imageSize)
		{
		}

		/// <summary>
		/// Point is a struct, so assigning points[1].Y changes the array element itself.
		/// </summary>
		public static void SetPointTopLeft(Point[] points, Point point)
		{
			points[0] = point;
			points[1].Y = point.Y;
			points[2].X = point.X;
		}

		public static void SetPointTopRight(Point[] points, Point point)
		{
			points[1] = point;
			points[0].Y = point.Y;
			points[3].X = point.X;
		}

		public static void SetPointBottomLeft(Point[] points, Point point)
		{
			points[2] = point;
			points[0].X = point.X;
			points[3].Y = point.Y;
		}

		public static void SetPointBottomRight(Point[] points, Point point)
		{
			points[3] = point;
			points[1].X = point.X;
			points[2].Y = point.Y;
		}

		public static void SetTop(Point[] points, double y)
		{
			points[0].Y = y;
			points[1].Y = y;
		}

		public static void SetLeft(Point[] points, double x)
		{
			points[0].X = x;
			points[2].X = x;
		}

		public static void SetRight(Point[] points, double x)
		{
			points[1].X = x;
			points[3].X = x;
		}

		public static void SetBottom(Point[] points, double y)
		{
			points[2].Y = y;
			points[3].Y = y;
		}

		/// <summary>
		/// Only corners 0 and 3 are read, and corners 1 and 2 are rebuilt from them. A top-left of
		/// (10,10) and a bottom-right of (2,4) become left 2, right 10, top 4 and bottom 10.
		/// </summary>
		public static void FixPoints(Point[] points)
		{
			Point pointFirst = points[0];
			Point pointLast = points[3];
			double pointNewLeft = Math.Min(pointFirst.X, pointLast.X);
			double pointNewRight = Math.Max(pointFirst.X, pointLast.X);
			double pointNewTop = Math.Min(pointFirst.Y, pointLast.Y);
			double pointNewBottom = Math.Max(pointFirst.Y, pointLast.Y);

			points[0] = new Point(pointNewLeft, pointNewTop);
			points[1] = new Point(pointNewRight, pointNewTop);
			points[2] = new Point(pointNewLeft, pointNewBottom);
			points[3] = new Point(pointNewRight, pointNewBottom);
		}

		public Point[] GetPoints()
		{
			// Point is a value type, so the clone shares nothing with the internal array.
			return (Point[])_points.Clone();
		}

		public void SetPoints(Point[] points)
		{
			const int pointCount = 4;
			// The array is checked against a count of four. Its points are copied as given,
			// without realigning or reordering, into the existing array, so Points keeps its
			// reference.
			Checks.CheckArray(points, pointCount);

			points.CopyTo(_points, 0);
			RefreshDrawing();
		}
	}
}
