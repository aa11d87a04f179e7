/*
 * Tracks a left-button brush stroke and keeps the cursor circle under the mouse. MouseMove
 * converts each viewer point through TransformMatrixCanvasImage into image coordinates, which the
 * cursor visual maps back through its own image-to-canvas matrix when drawing. MouseUp and lost
 * capture both end the stroke through Reset.
 */
using System.Windows;
using System.Windows.Input;

namespace CalneDor.Controls.Wpf.Tools
{
	public class BrushTool : CursorVisualTool
	{
		private bool _isDrawing;

		public bool IsDrawing
		{
			get
			{
				return _isDrawing;
			}
		}

		public BrushTool()
		{
		}

		public override void MouseDown(ImageViewer imageViewer, Point point, MouseButton button)
		{
			// The base call records the start point, button and scroll offsets before the stroke
			// flag is set.
			base.MouseDown(imageViewer, point, button);

			if (button == MouseButton.Left)
			{
				_isDrawing = true;
			}
		}

		public override void MouseLostCapture(ImageViewer imageViewer)
		{
			Reset(imageViewer);
		}

		public override void MouseMove(ImageViewer imageViewer, Point point)
		{
			// The cast yields null before Initialize, after Finalize, or if
			// CreateDrawingVisualInternal is overridden to return another type; the move is then
			// ignored. The cursor follows the mouse whether or not a stroke is under way.
			var drawingVisual = DrawingVisual as BrushToolCursorDrawingVisual;
			if (drawingVisual == null)
			{
				return;
			}

			drawingVisual.Position = imageViewer.TransformMatrixCanvasImage.Transform(point);
		}

		public override bool MouseUp(ImageViewer imageViewer, Point point)
		{
			return Reset(imageViewer);
		}

		/// <summary>
		/// Returns true only when a stroke was in progress and has now ended, so a second call
		/// returns false.
		/// </summary>
		public override bool Reset(ImageViewer imageViewer)
		{
			if (_isDrawing)
			{
				_isDrawing = false;

				return true;
			}

			return false;
		}

		protected override ToolDrawingVisual CreateDrawingVisualInternal(Size imageSize)
		{
			return new BrushToolCursorDrawingVisual(imageSize);
		}
	}
}
