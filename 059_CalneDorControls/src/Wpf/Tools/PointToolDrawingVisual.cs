/*
 * Holds the shared look of point-based tool overlays: the radii and brushes of handle dots, and
 * four line pens, solid and soft, each in a background and foreground version. Subclasses read
 * these in Draw. Every setter validates its value and calls RefreshDrawing at once without
 * skipping equal values, so a restyle shows immediately unless an update is open through
 * BeginUpdate.
 */
using System.Windows;
using System.Windows.Media;

using CalneDor.Core;
using CalneDor.Controls.Wpf;

namespace CalneDor.Controls.Wpf.Tools
{
	public abstract class PointToolDrawingVisual : ToolDrawingVisual
	{
		/// <summary>
		/// Background dots are 2 units larger in radius than foreground dots, leaving a 2-unit dark
		/// ring when the foreground dot is drawn on top.
		/// </summary>
		private const double _pointRadiusBackgroundDefault = 6;
		private const double _pointRadiusForegroundDefault = 4;

		private double _pointRadiusBackground = _pointRadiusBackgroundDefault;
		private double _pointRadiusForeground = _pointRadiusForegroundDefault;
		private Brush _brushPointBackground = new SolidColorBrush(Colors.Black);
		private Brush _brushPointForeground = new SolidColorBrush(Colors.White);
		/// <summary>
		/// Line widths 8 and 4 leave (8 - 4) / 2 = 2 units of black on each side of the white
		/// stroke.
		/// </summary>
		private Pen _penLineBackground = new Pen(new SolidColorBrush(Colors.Black), 8);
		private Pen _penLineForeground = new Pen(new SolidColorBrush(Colors.White), 4);
		/// <summary>
		/// Alpha 64 of 255 makes the soft pens about one quarter opaque; EllipseToolDrawingVisual
		/// uses them for its bounding rectangle.
		/// </summary>
		private Pen _penLineBackgroundSoft = new Pen(new SolidColorBrush(Color.FromArgb(64, 0, 0, 0)), 6);
		private Pen _penLineForegroundSoft = new Pen(new SolidColorBrush(Color.FromArgb(64, 255, 255, 255)), 2);

		public Pen PenLineBackgroundSoft
		{
			get
			{
				return _penLineBackgroundSoft;
			}
			set
			{
				Checks.CheckNotNull(value);

				_penLineBackgroundSoft = value;

				RefreshDrawing();
			}
		}

		public Pen PenLineForegroundSoft
		{
			get
			{
				return _penLineForegroundSoft;
			}
			set
			{
				Checks.CheckNotNull(value);

				_penLineForegroundSoft = value;

				RefreshDrawing();
			}
		}

		public double PointRadiusBackground
		{
			get
			{
				return _pointRadiusBackground;
			}
			set
			{
				// A radius must pass CheckDouble and be strictly positive, so zero is rejected.
				Checks.CheckDouble(value);
				Checks.CheckTrue(value > 0);

				_pointRadiusBackground = value;

				RefreshDrawing();
			}
		}

		public double PointRadiusForeground
		{
			get
			{
				return _pointRadiusForeground;
			}
			set
			{
				Checks.CheckDouble(value);
				Checks.CheckTrue(value > 0);

				_pointRadiusForeground = value;

				RefreshDrawing();
			}
		}

		public Brush BrushPointBackground
		{
			get
			{
				return _brushPointBackground;
			}
			set
			{
				// Brushes and pens may not be null; the checked value replaces the current one and
				// redraws.
				Checks.CheckNotNull(value);

				_brushPointBackground = value;

				RefreshDrawing();
			}
		}

		public Brush BrushPointForeground
		{
			get
			{
				return _brushPointForeground;
			}
			set
			{
				Checks.CheckNotNull(value);

				_brushPointForeground = value;

				RefreshDrawing();
			}
		}

		public Pen PenLineBackground
		{
			get
			{
				return _penLineBackground;
			}
			set
			{
				Checks.CheckNotNull(value);

				_penLineBackground = value;

				RefreshDrawing();
			}
		}

		public Pen PenLineForeground
		{
			get
			{
				return _penLineForeground;
			}
			set
			{
				Checks.CheckNotNull(value);

				_penLineForeground = value;

				RefreshDrawing();
			}
		}

		protected PointToolDrawingVisual(Size imageSize)
			: base(imageSize)
		{
		}
	}
}
