/*
 * Draws the brush cursor as a circle outline. A centre and radius kept in image coordinates are
 * mapped through the inherited TransformMatrix and stroked twice: the wide background pen first,
 * then the narrower foreground pen over it. Setting Position or Radius to a different value
 * redraws at once through RefreshDrawing.
 */
using System.Windows;
using System.Windows.Media;

using CalneDor.Core;
using CalneDor.Controls.Wpf.Tools;

namespace CalneDor.Controls.Wpf
{
	public class BrushToolCursorDrawingVisual : PointToolDrawingVisual
	{
		private Point _position = new Point(0, 0);
		/// <summary>
		/// Radius is in image units, so the default 16 becomes 32 canvas units at a zoom of 2.
		/// </summary>
		private double _radius = 16;

		public Point Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position == value)
				{
					return;
				}

				_position = value;

				RefreshDrawing();
			}
		}

		public double Radius
		{
			get
			{
				return _radius;
			}
			set
			{
				if (_radius == value)
				{
					return;
				}

				// Equal values return before validation; a new radius must pass CheckDouble and be
				// strictly positive.
				Checks.CheckDouble(value);
				Checks.CheckTrue(value > 0);

				_radius = value;

				RefreshDrawing();
			}
		}

		public BrushToolCursorDrawingVisual(Size imageSize)
			: base(imageSize)
		{
		}

		public override void Draw(DrawingContext dc)
		{
			Matrix transformMatrix = TransformMatrix;

			Point point = transformMatrix.Transform(_position);

			// Only the diagonal scale terms size the ellipse, so M11 = 2 and M22 = 2 with radius
			// 16 give radii of 32. Any rotation or skew in the matrix moves the centre but does
			// not reshape the ellipse.
			double radiusHorizontal = transformMatrix.M11 * _radius;
			double radiusVertical = transformMatrix.M22 * _radius;

			dc.DrawEllipse(Brushes.Transparent, PenLineBackground, point, radiusHorizontal, radiusVertical);
			dc.DrawEllipse(Brushes.Transparent, PenLineForeground, point, radiusHorizontal, radiusVertical);
		}
	}
}
