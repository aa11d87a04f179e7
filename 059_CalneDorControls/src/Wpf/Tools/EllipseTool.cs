/*
 * Box-shaped tool whose creation hook supplies an ellipse drawing visual sized to the image.
 */
using System.Windows;
using CalneDor.Core;

namespace CalneDor.Controls.Wpf.Tools
{
	public class EllipseTool : RectangleToolBase
	{
		protected override ToolDrawingVisual CreateDrawingVisualInternal(Size imageSize)
		{
			return new EllipseToolDrawingVisual(imageSize);
		}
	}
}
