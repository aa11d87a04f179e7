/*
 * Base for tools that create and then edit one object on the image, driving a Ready, Updating,
 * Done state cycle and falling back to panning the view. Each public mouse handler first deals
 * with panning and hit testing, then delegates to MouseDownInternal, MouseMoveInternal or
 * MouseUpInternal, which subclasses implement. The last hit test is shared state: subclasses read
 * it to know which part is being dragged, and it picks the cursor through GetCursor. Reset, and
 * losing mouse capture during an edit, return the tool to Ready and remove the drawing visual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class ObjectVisualTool : VisualTool
	{
		#region Private fields

		/// <summary>
		/// True while a press that the subclass did not consume is panning the view; it makes
		/// MouseMove and MouseUp bypass the subclass entirely.
		/// </summary>
		private bool _mouseMoveCaptured;
		private ObjectVisualToolState _state = ObjectVisualToolState.Ready;
		private VisualToolHitTest _lastHitTest = VisualToolHitTest.Empty;

		#endregion

		#region Public proerties

		/// <summary>
		/// Current state of the drawing visual tool. The concrete class defines the meaning of various <see cref="ObjectVisualToolState"/> values.
		/// </summary>
		public ObjectVisualToolState State
		{
			get { return _state; }
			protected set { _state = value; }
		}

		#endregion

		#region Protected properties

		protected VisualToolHitTest LastHitTest
		{
			get { return _lastHitTest; }
			set { _lastHitTest = value; }
		}

		#endregion

		#region Overriden methods

		public override void MouseDown(ImageViewer imageViewer, Point point, MouseButton button)
		{
			base.MouseDown(imageViewer, point, button);

			// Hit testing runs before the subclass sees the press, because MouseDownInternal reads
			// LastHitTest to decide whether the press grabbed a part.
			UpdateHitTest(imageViewer, point);

			if (MouseDownInternal(imageViewer, point, button))
			{
				return;
			}

			// pan the view

			if (State == ObjectVisualToolState.Ready || (State == ObjectVisualToolState.Done && button == MouseButton.Left))
			{
				// Only Ready, or a left press in Done, starts panning. A right press in Done is
				// left for MouseUpInternal, and an unconsumed press during Updating does nothing
				// here.
				_mouseMoveCaptured = true;

				SetCursor(imageViewer, Cursors.SizeAll);
			}
		}

		public override void MouseLostCapture(ImageViewer imageViewer)
		{
			if (_mouseMoveCaptured)
			{
				ResetCursor(imageViewer);

				_mouseMoveCaptured = false;
			}

			// Losing capture mid-edit abandons the object instead of leaving it half-edited.
			if (State == ObjectVisualToolState.Updating)
			{
				Reset(imageViewer);
			}
		}
		
		public override void MouseMove(ImageViewer imageViewer, Point point)
		{
			if (_mouseMoveCaptured)
			{
				// Dragging right by 20 gives deltaX 20 and sets the horizontal offset 20 below its
				// starting value, so the image follows the cursor.
				double deltaX = point.X - PointStart.X;
				double deltaY = point.Y - PointStart.Y;

				imageViewer.SetHorizontalOffset(HorizontalOffsetStart - deltaX);
				imageViewer.SetVerticalOffset(VerticalOffsetStart - deltaY);

				return;
			}

			// During Updating the hit test is not refreshed, so the part grabbed at press time
			// stays the one being edited even after the cursor leaves its hit area.
			if (State != ObjectVisualToolState.Updating)
			{
				UpdateHitTest(imageViewer, point);
			}

			MouseMoveInternal(imageViewer, point);
		}

		public override bool MouseUp(ImageViewer imageViewer, Point point)
		{
			if (_mouseMoveCaptured)
			{
				ResetCursor(imageViewer);

				_mouseMoveCaptured = false;

				return true;
			}

			return MouseUpInternal(imageViewer, point);
		}

		public override bool Reset(ImageViewer imageViewer)
		{
			// In Ready, Reset returns false and touches nothing; otherwise the cursor and the
			// drawing visual are cleared and true is returned.
			switch (State)
			{
				case ObjectVisualToolState.Ready:
					return false;

				default:
					ResetCursor(imageViewer);
					ResetDrawingVisual(imageViewer);
					break;
			}

			State = ObjectVisualToolState.Ready;

			return true;
		}

		public override void Finalize(ImageViewer imageViewer)
		{
			Reset(imageViewer);
		}
		
		#endregion

		#region Protected methods

		protected abstract bool MouseDownInternal(ImageViewer imageViewer, Point point, MouseButton button);
		protected abstract void MouseMoveInternal(ImageViewer imageViewer, Point point);
		protected abstract bool MouseUpInternal(ImageViewer imageViewer, Point point);
		
		protected virtual Cursor GetCursor(VisualToolHitTest hitTest)
		{
			return null;
		}

		protected virtual VisualToolHitTest HitTest(ImageViewer imageViewer, Point point)
		{
			return VisualToolHitTest.Empty;
		}

		/// <summary>
		/// Subclasses also call this directly to impose a hit test, for example when a new object
		/// is created under the cursor.
		/// </summary>
		protected void UpdateHitTestCursor(ImageViewer imageViewer, VisualToolHitTest hitTestCurrent)
		{
			LastHitTest = hitTestCurrent;

			// update cursor

			Cursor cursorCurrent = imageViewer.Cursor;
			Cursor cursorNew = GetCursor(hitTestCurrent);

			// Cursors are compared by reference, so the cursor is set only when it changes; a null
			// cursor from GetCursor restores the default.
			if (!ReferenceEquals(cursorNew, cursorCurrent))
			{
				if (cursorNew == null)
				{
					ResetCursor(imageViewer);
				}
				else
				{
					SetCursor(imageViewer, cursorNew);
				}
			}
		}

		#endregion

		#region Private methods

		private void UpdateHitTest(ImageViewer imageViewer, Point point)
		{
			VisualToolHitTest hitTestCurrent = HitTest(imageViewer, point);

			// do nothing if unchanged

			if (hitTestCurrent == LastHitTest)
			{
				return;
			}

			UpdateHitTestCursor(imageViewer, hitTestCurrent);
		}

		#endregion
	}
}
