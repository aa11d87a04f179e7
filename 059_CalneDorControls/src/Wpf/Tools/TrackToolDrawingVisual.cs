/*
 * Drawing visual for a straight track across the full image, either horizontal at a given Y or
 * vertical at a given X. Its end points are computed in image space and mapped through
 * TransformMatrix, and each effective property change redraws it.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using CalneDor.Core;

namespace CalneDor.Controls.Wpf.Tools
{
	public class TrackToolDrawingVisual : PointToolDrawingVisual
	{
		#region Fields

		private bool _isHorizontal = false;
		private double _position = 0.0;

		#endregion

		#region Public members

		/// <summary>
		/// Determines whether the track is drawn horizontally.
		/// </summary>
		public bool IsHorizontal
		{
			get { return _isHorizontal; }
			set
			{
				// An equal value returns early, so an assignment that changes nothing does not
				// redraw; Position works the same way.
				if(_isHorizontal == value)
				{
					return;
				}

				_isHorizontal = value;
				RefreshDrawing();
			}
		}

		/// <summary>
		/// The X or Y chordinate of the track (depending on <see cref="IsHorizontal"/>).
		/// </summary>
		public double Position
		{
			get { return _position; }
			set
			{
				if(_position == value)
				{
					return;
				}

				_position = value;
				RefreshDrawing();
			}
		}
		#endregion

		#region Constructor

		public TrackToolDrawingVisual(Size imageSize, bool isHorizontal) : base(imageSize)
		{
			// The constructor stores the orientation directly, without redrawing.
			_isHorizontal = isHorizontal;
		}

		#endregion

		#region ToolDrawingVisual overrides

		/// <summary>
		/// Both pens stroke the same segment, with the foreground drawn last so it lies over the
		/// background.
		/// </summary>
		public override void Draw(DrawingContext dc)
		{
			Point start, end;

			GetPoints(out start, out end);

			// background line

			dc.DrawLine(PenLineBackground, start, end);

			// foreground line

			dc.DrawLine(PenLineForeground, start, end);
		}

		internal void GetPoints(out Point start, out Point end)
		{
			// Example: horizontal, Position 40 and an image 200 wide give (0,40) to (200,40)
			// before the transform into display coordinates.
			if (IsHorizontal)
			{
				start = new Point(0, Position);
				end = new Point(ImageSize.Width, Position);
			}
			else
			{
				start = new Point(Position, 0);
				end = new Point(Position, ImageSize.Height);
			}

			start = TransformMatrix.Transform(start);
			end = TransformMatrix.Transform(end);
		}

		#endregion
	}
}
