/*
 * Draws an ellipse inscribed in the box spanned by the four corner points, together with a faint
 * bounding rectangle and corner handles. Everything is drawn twice, background pens and brushes
 * first and foreground ones over them, so each stroke keeps a dark rim.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace CalneDor.Controls.Wpf.Tools
{
	public class EllipseToolDrawingVisual : RectangleToolDrawingVisualBase
	{
		public EllipseToolDrawingVisual(Size imageSize)
			: base(imageSize)
		{
		}

		public override void Draw(DrawingContext dc)
		{
			Point[] points = Points.Select(a => TransformMatrix.Transform(a)).ToArray();

			// Index 0 is top-left and index 3 is bottom-right. The Rect constructor takes the
			// smaller and larger coordinates, so the box stays correct even when the corners have
			// been swapped.
			Point pointFirst = points[0];
			Point pointLast = points[3];
			Rect rectangle = new Rect(pointFirst, pointLast);

			// Corners at (10,20) and (50,40) give radii 20 and 10 and a centre at (30,30).
			double pointRadiusX = rectangle.Width * 0.5;
			double pointRadiusY = rectangle.Height * 0.5;
			Point pointCenter = new Point(rectangle.Left + pointRadiusX, rectangle.Top + pointRadiusY);

			dc.DrawRectangle(Brushes.Transparent, PenLineBackgroundSoft, rectangle);
			dc.DrawEllipse(Brushes.Transparent, PenLineBackground, pointCenter, pointRadiusX, pointRadiusY);
			foreach (Point point in points)
			{
				dc.DrawEllipse(BrushPointBackground, null, point, PointRadiusBackground, PointRadiusBackground);
			}

			dc.DrawRectangle(Brushes.Transparent, PenLineForegroundSoft, rectangle);
			dc.DrawEllipse(Brushes.Transparent, PenLineForeground, pointCenter, pointRadiusX, pointRadiusY);
			foreach (Point point in points)
			{
				dc.DrawEllipse(BrushPointForeground, null, point, PointRadiusForeground, PointRadiusForeground);
			}
		}
	}
}
