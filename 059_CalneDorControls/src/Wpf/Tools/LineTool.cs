/*
 * Lets the user draw a straight line on the image, then edit it by dragging either endpoint or
 * moving the whole segment. Hit testing works in viewer coordinates: the stored image-space
 * endpoints are mapped through the visual's TransformMatrix. Mouse positions go the other way,
 * through TransformMatrixCanvasImage, before they are stored. A left press in Ready creates the
 * visual and enters Updating, and a left press on a hit part in Done snapshots the endpoints and
 * enters Updating. Mouse moves then edit according to LastHitTest, and the release returns the
 * tool to Done.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CalneDor.Core;

namespace CalneDor.Controls.Wpf.Tools
{
	public class LineTool : PointVisualTool
	{
		/// <summary>
		/// Endpoint snapshot taken on the press that starts a whole-line move. Moves add the drag
		/// offset to these copies rather than to the live points, so the offset never accumulates.
		/// </summary>
		private Point _pointStart;
		private Point _pointEnd;

		protected override ToolDrawingVisual CreateDrawingVisualInternal(Size imageSize)
		{
			return new LineToolDrawingVisual(imageSize);
		}

		/// <summary>
		/// Endpoints show a hand cursor and the segment a move cursor. Returning null makes the
		/// base class restore the default cursor.
		/// </summary>
		protected override Cursor GetCursor(VisualToolHitTest hitTest)
		{
			switch (hitTest.Type)
			{
				case VisualToolHitTestType.Point:
					return Cursors.Hand;

				case VisualToolHitTestType.Line:
					return Cursors.SizeAll;

				default:
					return null;
			}
		}

		protected override VisualToolHitTest HitTest(ImageViewer imageViewer, Point point)
		{
			LineToolDrawingVisual dv = DrawingVisual as LineToolDrawingVisual;

			if (dv == null)
			{
				return VisualToolHitTest.Empty;
			}

			Matrix transformMatrix = dv.TransformMatrix;
			Point startPoint = transformMatrix.Transform(dv.StartPoint);
			Point endPoint = dv.TransformMatrix.Transform(dv.EndPoint);

			// Endpoints are tested before the segment, and the start before the end, so when the
			// ends coincide a hit near them reports index 0.
			if (IsNearPoint(startPoint, point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Point, 0);
			}

			if (IsNearPoint(endPoint, point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Point, 1);
			}

			if (IsNearLine(startPoint, endPoint, point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Line, 0);
			}

			return VisualToolHitTest.Empty;
		}

		protected override bool MouseDownInternal(ImageViewer imageViewer, Point point, MouseButton button)
		{
			switch (State)
			{
				case ObjectVisualToolState.Ready:
					{
						if (button == MouseButton.Left)
						{
							// point

							Point pointStart = imageViewer.TransformMatrixCanvasImage.Transform(point);

							var dv = (LineToolDrawingVisual)CreateDrawingVisual(imageViewer);

							dv.BeginUpdate();
							dv.PointRadiusBackground = HitTestDistance;
							dv.StartPoint = pointStart;
							dv.EndPoint = pointStart;
							dv.EndUpdate();

							SetDrawingVisual(imageViewer, dv);
							// The hit test is forced to endpoint 1, so the drag that follows the
							// creating click stretches the end point while the start stays at the
							// click.
							UpdateHitTestCursor(imageViewer, new VisualToolHitTest(VisualToolHitTestType.Point, 1));

							// update

							State = ObjectVisualToolState.Updating;

							return true;
						}

						break;
					}

				case ObjectVisualToolState.Done:
					{
						VisualToolHitTest hitTest = LastHitTest;

						// Any hit part, either endpoint or the segment, starts an edit. A left
						// press on empty space is not consumed, so the base class pans the view
						// instead.
						if ((button == MouseButton.Left) && !hitTest.IsEmpty)
						{
							var lineToolDrawingVisual = (LineToolDrawingVisual)DrawingVisual;

							_pointStart = lineToolDrawingVisual.StartPoint;
							_pointEnd = lineToolDrawingVisual.EndPoint;

							State = ObjectVisualToolState.Updating;

							return true;
						}

						break;
					}
			}

			return false;
		}

		protected override void MouseMoveInternal(ImageViewer imageViewer, Point point)
		{
			switch (State)
			{
				case ObjectVisualToolState.Updating:
					var d = (LineToolDrawingVisual)DrawingVisual;
					// p1 is the press position and p2 the current position, both in image space;
					// their difference is the displacement since the press.
					Point p1 = imageViewer.TransformMatrixCanvasImage.Transform(PointStart);
					Point p2 = imageViewer.TransformMatrixCanvasImage.Transform(point);

					if (LastHitTest.Type == VisualToolHitTestType.Point)
					{
						if (LastHitTest.Index == 0)
						{
							d.StartPoint = p2;

							return;
						}

						d.EndPoint = p2;

						return;
					}

					if (LastHitTest.Type == VisualToolHitTestType.Line)
					{
						double deltaX = p2.X - p1.X;
						double deltaY = p2.Y - p1.Y;

						d.BeginUpdate();
						// Example: a snapshot start of (10,10), a press at image (50,50) and a
						// current position of (60,45) give a delta of (10,-5) and a new start of
						// (20,5).
						d.StartPoint = new Point(_pointStart.X + deltaX, _pointStart.Y + deltaY);
						d.EndPoint = new Point(_pointEnd.X + deltaX, _pointEnd.Y + deltaY);
						d.EndUpdate();
					}

					break;
			}
		}

		protected override bool MouseUpInternal(ImageViewer imageViewer, Point point)
		{
			switch (State)
			{
				case ObjectVisualToolState.Updating:
					State = ObjectVisualToolState.Done;

					return true;

				case ObjectVisualToolState.Done:
					// A right-button click while Done is not consumed on press, so its release
					// arrives here and removes the line.
					if (ButtonStart == MouseButton.Right)
					{
						Reset(imageViewer);

						return true;
					}

					break;
			}

			return false;
		}
	}
}
