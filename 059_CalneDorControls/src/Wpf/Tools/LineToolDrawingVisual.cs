/*
 * Draws a segment between two image-space endpoints with a handle dot at each end, and each
 * endpoint setter redraws only when its value changes. Draw maps both points through one copy of
 * TransformMatrix. It then paints the background pass (by default black dots of radius 6 and an
 * 8-wide black line) under the foreground pass (white dots of radius 4 and a 4-wide white line),
 * leaving a 2-unit dark border around every shape.
 */
using System.Windows;
using System.Windows.Media;

namespace CalneDor.Controls.Wpf.Tools
{
	public class LineToolDrawingVisual : PointToolDrawingVisual
	{
		#region Fields

		/// <summary>
		/// Both endpoints start at (0,0), so an unset line draws as overlapping dots at the
		/// transformed origin.
		/// </summary>
		private Point _startPoint;
		private Point _endPoint;

		#endregion Fields

		#region Properties

		public Point StartPoint
		{
			get
			{
				return _startPoint;
			}
			set
			{
				if (_startPoint == value)
				{
					return;
				}

				_startPoint = value;

				RefreshDrawing();
			}
		}

		public Point EndPoint
		{
			get
			{
				return _endPoint;
			}
			set
			{
				if (_endPoint == value)
				{
					return;
				}

				_endPoint = value;

				RefreshDrawing();
			}
		}

		#endregion Properties

		#region Public methods

		public LineToolDrawingVisual(Size imageSize)
			: base(imageSize)
		{
		}

		public override void Draw(DrawingContext dc)
		{
			Matrix transformMatrix = TransformMatrix;

			Point startPoint = transformMatrix.Transform(_startPoint);
			Point endPoint = transformMatrix.Transform(_endPoint);

			// Background dots and line go first because later drawing covers earlier drawing.
			dc.DrawEllipse(BrushPointBackground, null, startPoint, PointRadiusBackground, PointRadiusBackground);
			dc.DrawEllipse(BrushPointBackground, null, endPoint, PointRadiusBackground, PointRadiusBackground);
			dc.DrawLine(PenLineBackground, startPoint, endPoint);

			dc.DrawEllipse(BrushPointForeground, null, startPoint, PointRadiusForeground, PointRadiusForeground);
			dc.DrawEllipse(BrushPointForeground, null, endPoint, PointRadiusForeground, PointRadiusForeground);
			dc.DrawLine(PenLineForeground, startPoint, endPoint);
		}

		#endregion Public methods
	}
}
