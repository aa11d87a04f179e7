/*
 * A tool that owns one ToolDrawingVisual and shows it by adding it to the viewer's
 * DrawingCanvas.VisualCollection. A visibility flag makes Show and Hide idempotent. Finalize,
 * ResetDrawingVisual and SetDrawingVisual hide the visual before replacing or dropping it, because
 * Hide removes whichever visual is current. CreateDrawingVisual builds a subclass's visual sized
 * to the image panel's extent and gives it the viewer's image-to-canvas matrix.
 */
using System.Windows;
using System.Windows.Media;

using CalneDor.Base;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class VisualTool : Tool
	{
		private ToolDrawingVisual _drawingVisual;
		private bool _isDrawingVisualVisible;

		public ToolDrawingVisual DrawingVisual
		{
			get
			{
				return _drawingVisual;
			}
			protected set
			{
				_drawingVisual = value;
			}
		}

		public bool IsDrawingVisualVisible
		{
			get
			{
				return _isDrawingVisualVisible;
			}
		}

		protected VisualTool()
		{
		}

		public override void Finalize(ImageViewer imageViewer)
		{
			// Hiding first keeps the dropped visual from staying on the canvas.
			HideDrawingVisual(imageViewer);
			_drawingVisual = null;
		}

		protected ToolDrawingVisual CreateDrawingVisual(ImageViewer imageViewer)
		{
			ToolDrawingVisual drawingVisual = CreateDrawingVisualInternal(imageViewer.ImagePanel.ExtentSize);
			// Setting the matrix redraws the visual when it differs from the identity default.
			drawingVisual.TransformMatrix = imageViewer.TransformMatrixImageCanvas;
			return drawingVisual;
		}

		protected abstract ToolDrawingVisual CreateDrawingVisualInternal(Size imageSize);

		protected virtual void ResetDrawingVisual(ImageViewer imageViewer)
		{
			HideDrawingVisual(imageViewer);
			DrawingVisual = null;
		}

		protected virtual void SetDrawingVisual(ImageViewer imageViewer, ToolDrawingVisual drawingVisual)
		{
			HideDrawingVisual(imageViewer);
			DrawingVisual = drawingVisual;

			// Show adds the new visual only because Hide has just cleared the visibility flag.
			ShowDrawingVisual(imageViewer);
		}

		protected void ShowDrawingVisual(ImageViewer imageViewer)
		{
			if (_isDrawingVisualVisible)
			{
				return;
			}

			imageViewer.DrawingCanvas.VisualCollection.Add(_drawingVisual);
			_isDrawingVisualVisible = true;
		}

		protected void HideDrawingVisual(ImageViewer imageViewer)
		{
			if (!_isDrawingVisualVisible)
			{
				return;
			}

			imageViewer.DrawingCanvas.VisualCollection.Remove(DrawingVisual);
			_isDrawingVisualVisible = false;
		}
	}
}
