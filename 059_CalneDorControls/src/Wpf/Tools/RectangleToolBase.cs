/*
 * Shared editing for box-shaped shapes: draw a box by dragging, then resize it by a corner or an
 * edge, or move it by its interior. Corner indices are 0 top-left, 1 top-right, 2 bottom-left and
 * 3 bottom-right; edge indices are 0 top, 1 left, 2 right and 3 bottom, matching what
 * MouseMoveInternal edits. Hit testing maps the visual's image-space corners into viewer
 * coordinates, while edits map the mouse into image space through TransformMatrixCanvasImage. On
 * each release the corners pass through FixPoints and are written back before the state becomes
 * Done. Subclasses only supply the concrete drawing visual.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CalneDor.Core;
using System.Linq;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class RectangleToolBase : PointVisualTool
	{
		/// <summary>
		/// Corner snapshot taken when an edit starts in Done; interior moves offset these copies by
		/// the drag distance since the press.
		/// </summary>
		private Point[] _points;

		/// <summary>
		/// Corners 0 and 3 lie on the main diagonal and get the NW-SE cursor. Top and bottom edges
		/// get vertical resize, and left and right edges get horizontal resize.
		/// </summary>
		protected override Cursor GetCursor(VisualToolHitTest hitTest)
		{
			switch (hitTest.Type)
			{
				case VisualToolHitTestType.Point:
					if (hitTest.Index == 0 || hitTest.Index == 3)
					{
						return Cursors.SizeNWSE;
					}

					return Cursors.SizeNESW;

				case VisualToolHitTestType.Line:
					if (hitTest.Index == 0 || hitTest.Index == 3)
					{
						return Cursors.SizeNS;
					}

					return Cursors.SizeWE;

				case VisualToolHitTestType.Area:
					return Cursors.SizeAll;

				default:
					return null;
			}
		}

		protected override VisualToolHitTest HitTest(ImageViewer imageViewer, Point point)
		{
			RectangleToolDrawingVisualBase dv = DrawingVisual as RectangleToolDrawingVisualBase;

			if (dv == null)
			{
				return VisualToolHitTest.Empty;
			}

			Point[] points = dv.GetPoints().Select(p => dv.TransformMatrix.Transform(p)).ToArray();

			// Corners are tested before edges, and edges before the interior, so a press near a
			// corner grabs the corner rather than one side.
			for (int i = 0; i < 4; i++)
			{
				if (IsNearPoint(points[i], point))
				{
					return new VisualToolHitTest(VisualToolHitTestType.Point, i);
				}
			}

			// The edges are top (corners 0-1), left (0-2), right (1-3) and bottom (2-3).
			if (IsNearLine(points[0], points[1], point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Line, 0);
			}

			if (IsNearLine(points[0], points[2], point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Line, 1);
			}

			if (IsNearLine(points[1], points[3], point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Line, 2);
			}

			if (IsNearLine(points[2], points[3], point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Line, 3);
			}

			// The interior test treats corner 0 as the minimum and corner 3 as the maximum, so it
			// depends on the corners stored at the last release.
			if (IsInsideRectangle(points[0], points[3], point))
			{
				return new VisualToolHitTest(VisualToolHitTestType.Area, 0);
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

							var dv = (RectangleToolDrawingVisualBase)CreateDrawingVisual(imageViewer);

							dv.BeginUpdate();
							dv.PointRadiusBackground = HitTestDistance;
							dv.SetPoints(new[] { pointStart, pointStart, pointStart, pointStart });
							dv.EndUpdate();

							SetDrawingVisual(imageViewer, dv);
							// All four corners start at the click, and the hit test is forced to
							// corner 3, so the creating drag moves the bottom-right corner while
							// the top-left stays put.
							UpdateHitTestCursor(imageViewer, new VisualToolHitTest(VisualToolHitTestType.Point, 3));

							// update

							State = ObjectVisualToolState.Updating;

							return true;
						}

						break;
					}

				case ObjectVisualToolState.Done:
					{
						VisualToolHitTest hitTest = LastHitTest;

						// Any hit part starts an edit. A left press away from the box is not
						// consumed, so the base class pans instead.
						if ((button == MouseButton.Left) && !hitTest.IsEmpty)
						{
							RectangleToolDrawingVisualBase dv = (RectangleToolDrawingVisualBase)DrawingVisual;

							_points = dv.GetPoints();

							State = ObjectVisualToolState.Updating;

							return true;
						}

						break;
					}

				default:
					break;
			}

			return false;
		}

		protected override void MouseMoveInternal(ImageViewer imageViewer, Point point)
		{
			switch (State)
			{
				case ObjectVisualToolState.Updating:
					var d = (RectangleToolDrawingVisualBase)DrawingVisual;
					Point p1 = imageViewer.TransformMatrixCanvasImage.Transform(PointStart);
					Point p2 = imageViewer.TransformMatrixCanvasImage.Transform(point);

					if (LastHitTest.Type == VisualToolHitTestType.Point)
					{
						// Dragging a corner sets that corner to the current image position.
						switch (LastHitTest.Index)
						{
							case 0:
								d.PointTopLeft = p2;
								break;

							case 1:
								d.PointTopRight = p2;
								break;

							case 2:
								d.PointBottomLeft = p2;
								break;

							case 3:
								d.PointBottomRight = p2;
								break;

							default:
								break;
						}

						return;
					}

					if (LastHitTest.Type == VisualToolHitTestType.Line)
					{
						// Dragging an edge changes only its one coordinate: Y for the top and
						// bottom edges, X for the left and right edges.
						switch (LastHitTest.Index)
						{
							case 0:
								d.Top = p2.Y;
								break;

							case 1:
								d.Left = p2.X;
								break;

							case 2:
								d.Right = p2.X;
								break;

							case 3:
								d.Bottom = p2.Y;
								break;

							default:
								break;
						}

						return;
					}

					if (LastHitTest.Type == VisualToolHitTestType.Area)
					{
						// Example: a snapshot corner at (10,10), a press at image (50,50) and a
						// current position of (60,45) give a delta of (10,-5). That corner moves
						// to (20,5), and the other corners move by the same amount.
						double deltaX = p2.X - p1.X;
						double deltaY = p2.Y - p1.Y;

						d.SetPoints(_points.Select(p => new Point(p.X + deltaX, p.Y + deltaY)).ToArray());
					}

					break;
			}
		}

		protected override bool MouseUpInternal(ImageViewer imageViewer, Point point)
		{
			switch (State)
			{
				case ObjectVisualToolState.Updating:
					{
						var d = (RectangleToolDrawingVisualBase)DrawingVisual;
						Point[] points = d.GetPoints();

						// Corners go through FixPoints on every release, so the next hit test and
						// interior test work on the box as FixPoints leaves it.
						RectangleToolDrawingVisualBase.FixPoints(points);
						d.SetPoints(points);

						State = ObjectVisualToolState.Done;

						return true;
					}

				case ObjectVisualToolState.Done:
					// A right-button click in Done is not consumed on press, so its release here
					// removes the box.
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
