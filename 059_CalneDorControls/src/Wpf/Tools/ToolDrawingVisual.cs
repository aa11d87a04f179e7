/*
 * A DrawingVisual whose content is rebuilt from the abstract Draw each time RefreshDrawing runs,
 * with TransformMatrix carrying image coordinates into canvas coordinates. BeginUpdate and
 * EndUpdate nest through a counter: while it is above zero, refreshes are skipped, and the
 * EndUpdate that brings it back to zero draws once. For example, two BeginUpdate calls, three
 * property changes and two EndUpdate calls give a single redraw at the last EndUpdate.
 * DrawingRefreshed fires after every completed redraw.
 */
using System;
using System.Windows;
using System.Windows.Media;

using CalneDor.Base;
using CalneDor.Controls.Wpf;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class ToolDrawingVisual : DrawingVisual
	{
		private Size _imageSize = Size.Empty;
		private Matrix _transformMatrix = Matrix.Identity;
		private int _updatingCount;

		public Size ImageSize
		{
			get
			{
				return _imageSize;
			}
			set
			{
				Checks.CheckSize(value);

				_imageSize = value;
			}
		}

		public bool IsUpdating
		{
			get
			{
				return _updatingCount != 0;
			}
		}

		public Matrix TransformMatrix
		{
			get
			{
				return _transformMatrix;
			}
			set
			{
				if (_transformMatrix.Equals(value))
				{
					return;
				}

				_transformMatrix = value;

				RefreshDrawing();
			}
		}

		/// <summary>
		/// No drawing happens here; the visual stays empty until the first RefreshDrawing, for
		/// instance from a TransformMatrix change.
		/// </summary>
		protected ToolDrawingVisual(Size imageSize)
		{
			Checks.CheckSize(imageSize);

			ImageSize = imageSize;
		}

		public abstract void Draw(DrawingContext dc);

		public event EventHandler DrawingRefreshed;

		public void BeginUpdate()
		{
			_updatingCount += 1;
		}

		public void EndUpdate()
		{
			// An unmatched EndUpdate is ignored, so the counter never goes below zero.
			if (!IsUpdating)
			{
				return;
			}

			if (--_updatingCount == 0)
			{
				RefreshDrawing();
			}
		}

		public void RefreshDrawing()
		{
			if (IsUpdating)
			{
				return;
			}

			// RenderOpen replaces the previous content, which takes effect once the context is
			// closed.
			DrawingContext dc = RenderOpen();
			Draw(dc);
			dc.Close();

			if (DrawingRefreshed != null)
			{
				DrawingRefreshed(this, EventArgs.Empty);
			}
		}
	}
}
