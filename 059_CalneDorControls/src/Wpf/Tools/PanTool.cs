/*
 * Scrolls the viewer by dragging with the left button. MouseDown records the start point and the
 * viewer's scroll offsets in the base class. Each MouseMove then sets the offsets to those start
 * values minus the total pointer movement, rather than adding up per-move steps.
 */
using System.Windows;
using System.Windows.Input;

namespace CalneDor.Controls.Wpf.Tools
{
	public class PanTool : Tool
	{
		private bool _isPanning;

		public override void MouseDown(ImageViewer imageViewer, Point point, MouseButton button)
		{
			base.MouseDown(imageViewer, point, button);

			if (button == MouseButton.Left)
			{
				_isPanning = true;

				SetCursor(imageViewer, Cursors.SizeAll);
			}
		}

		public override void MouseLostCapture(ImageViewer imageViewer)
		{
			Reset(imageViewer);
		}

		public override void MouseMove(ImageViewer imageViewer, Point point)
		{
			if (!_isPanning)
			{
				return;
			}

			// Starting at (100,100) with horizontal offset 50, a pointer at (130,100) gives deltaX
			// 30 and a new horizontal offset of 20.
			double deltaX = point.X - PointStart.X;
			double deltaY = point.Y - PointStart.Y;

			imageViewer.SetHorizontalOffset(HorizontalOffsetStart - deltaX);
			imageViewer.SetVerticalOffset(VerticalOffsetStart - deltaY);
		}

		public override bool MouseUp(ImageViewer imageViewer, Point point)
		{
			return Reset(imageViewer);
		}

		/// <summary>
		/// Restores the cursor saved at mouse down and returns true only if a pan was active.
		/// </summary>
		public override bool Reset(ImageViewer imageViewer)
		{
			if (_isPanning)
			{
				ResetCursor(imageViewer);

				_isPanning = false;

				return true;
			}

			return false;
		}

		public override void Finalize(ImageViewer imageViewer)
		{
			Reset(imageViewer);
		}
	}
}
