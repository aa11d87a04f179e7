/*
 * Draws an axis-aligned rectangle outline through the four corners with a handle dot on each
 * corner, background pass first and foreground pass over it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace CalneDor.Controls.Wpf.Tools
{
	public class RectangleToolDrawingVisual : RectangleToolDrawingVisualBase
	{
		public RectangleToolDrawingVisual(Size imageSize)
			: base(imageSize)
		{
		}

		public override void Draw(DrawingContext dc)
		{
			Point[] points = Points.Select(a => TransformMatrix.Transform(a)).ToArray();

			Point pointFirst = points[0];
			Point pointLast = points[3];
			// The box comes from corners 0 and 3, normalised by the Rect constructor, while the
			// dots are placed on all four stored points as they are.
			Rect rectangle = new Rect(pointFirst, pointLast);

			dc.DrawRectangle(Brushes.Transparent, PenLineBackground, rectangle);
			foreach (Point point in points)
			{
				dc.DrawEllipse(BrushPointBackground, null, point, PointRadiusBackground, PointRadiusBackground);
			}

			dc.DrawRectangle(Brushes.Transparent, PenLineForeground, rectangle);
			foreach (Point point in points)
			{
				dc.DrawEllipse(BrushPointForeground, null, point, PointRadiusForeground, PointRadiusForeground);
			}
		}
	}
}
