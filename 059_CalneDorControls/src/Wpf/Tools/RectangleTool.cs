/*
 * Box-shaped tool that plugs a rectangle drawing visual into the shared box editing behaviour.
 */
using System.Windows;
using CalneDor.Core;

namespace CalneDor.Controls.Wpf.Tools
{
	public class RectangleTool : RectangleToolBase
	{
		protected override ToolDrawingVisual CreateDrawingVisualInternal(Size imageSize)
		{
			return new RectangleToolDrawingVisual(imageSize);
		}
	}
}
