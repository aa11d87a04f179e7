/*
 * Replaces the mouse pointer with the tool's drawing visual. Initialize creates the visual and
 * hides the system cursor, entering and leaving the viewer adds and removes the visual, and
 * Finalize undoes both.
 */
using System.Windows;
using System.Windows.Input;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class CursorVisualTool : VisualTool
	{
		protected CursorVisualTool()
		{
		}

		public override void Initialize(ImageViewer imageViewer)
		{
			DrawingVisual = CreateDrawingVisual(imageViewer);
			SetCursor(imageViewer, Cursors.None);
		}

		public override void MouseEnter(ImageViewer imageViewer)
		{
			ShowDrawingVisual(imageViewer);
		}

		public override void MouseLeave(ImageViewer imageViewer)
		{
			HideDrawingVisual(imageViewer);
		}

		public override void Finalize(ImageViewer imageViewer)
		{
			// Reset runs first so any gesture ends while the visual still exists; ResetCursor then
			// restores the pointer saved when Cursors.None was set.
			Reset(imageViewer);

			HideDrawingVisual(imageViewer);
			DrawingVisual = null;

			ResetCursor(imageViewer);
		}
	}
}
