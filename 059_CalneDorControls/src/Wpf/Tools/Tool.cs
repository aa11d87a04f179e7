/*
 * Base of the viewer's mouse tools: the viewer forwards mouse events and lifecycle calls, and each
 * subclass keeps its own gesture state. MouseDown stores the start point, the button and the
 * viewer's scroll offsets, so overrides that call it first can measure a drag against them. The
 * cursor helpers let a tool swap the viewer's cursor and later put the earlier one back.
 */
using System.Windows;
using System.Windows.Input;

using CalneDor.Base;
using CalneDor.Controls.Wpf;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class Tool
	{
		/// <summary>
		/// _cursorPrevious is only meaningful while _isCursorSet is true.
		/// </summary>
		private bool _isCursorSet;
		private Cursor _cursorPrevious;

		private Point _pointStart;
		private MouseButton _buttonStart;
		private double _horizontalOffsetStart;
		private double _verticalOffsetStart;

		protected Point PointStart
		{
			get
			{
				return _pointStart;
			}
		}

		protected MouseButton ButtonStart
		{
			get
			{
				return _buttonStart;
			}
		}

		protected double HorizontalOffsetStart
		{
			get
			{
				return _horizontalOffsetStart;
			}
		}

		protected double VerticalOffsetStart
		{
			get
			{
				return _verticalOffsetStart;
			}
		}

		public virtual void MouseDown(ImageViewer imageViewer, Point point, MouseButton button)
		{
			_pointStart = point;
			_buttonStart = button;
			_horizontalOffsetStart = imageViewer.HorizontalOffset;
			_verticalOffsetStart = imageViewer.VerticalOffset;
		}

		/// <summary>
		/// MouseUp and Reset return whether a gesture was active and has been ended; PanTool and
		/// BrushTool implement MouseLostCapture through Reset.
		/// </summary>
		public abstract void MouseLostCapture(ImageViewer imageViewer);

		public abstract void MouseMove(ImageViewer imageViewer, Point point);

		public abstract bool MouseUp(ImageViewer imageViewer, Point point);

		public virtual void MouseEnter(ImageViewer imageViewer)
		{
		}

		public virtual void MouseLeave(ImageViewer imageViewer)
		{
		}

		public virtual void Initialize(ImageViewer imageViewer)
		{
		}

		public abstract void Finalize(ImageViewer imageViewer);

		public abstract bool Reset(ImageViewer imageViewer);

		protected bool ResetCursor(ImageViewer imageViewer)
		{
			// Returns false when nothing was set, so calling it twice restores the cursor only
			// once.
			if (_isCursorSet)
			{
				imageViewer.Cursor = _cursorPrevious;
				_isCursorSet = false;
			}
			else
			{
				return false;
			}

			return true;
		}

		protected void SetCursor(ImageViewer imageViewer, Cursor cursor)
		{
			// Only the first SetCursor in a run saves the old cursor, so SetCursor(SizeAll)
			// followed by SetCursor(None) still restores the cursor from before both.
			if (!_isCursorSet)
			{
				_cursorPrevious = imageViewer.Cursor;
			}
			imageViewer.Cursor = cursor;
			_isCursorSet = true;
		}
	}
}
