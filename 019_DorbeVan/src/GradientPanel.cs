/*
 * Paints a panel background as a linear gradient from ColorA to ColorB in the GradientFillStyle
 * direction, and can draw a coloured border. OnPaintBackground builds a new brush over the client
 * rectangle on every paint and keeps it until the next paint or Dispose. OnPaint draws the border
 * only when BorderStyle is FixedSingle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DorbeVan
{
	public class GradientPanel : Panel
	{
		/// <summary>
		/// The colour and border setters only store values and do not repaint, so changes appear at
		/// the next paint.
		/// </summary>
		private Color m_cColorA = Color.LightBlue;
		private Color m_cColorB = Color.Red;

		public Color ColorA
		{
			get { return m_cColorA; }
			set
			{
				m_cColorA = value;
			}
		}

		public Color ColorB
		{
			get { return m_cColorB; }
			set
			{
				m_cColorB = value;
			}
		}


		public LinearGradientMode GradientFillStyle = LinearGradientMode.Vertical;
		/// <summary>
		/// Owned by the panel: disposed and replaced on each background paint, and disposed again
		/// in Dispose.
		/// </summary>
		private Brush gradientBrush;

		private Color _borderColor = Color.Black;
		/// <summary>
		/// Width in pixels used on all four sides of the border.
		/// </summary>
		private int _borderWidth = 1;

		public int BorderWidth
		{
			get { return _borderWidth; }
			set
			{
				_borderWidth = value;
			}
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
			}
		}

		public GradientPanel()
		{
			handlerGradientChanged = new EventHandler(GradientChanged);
			// Resizing invalidates the whole client area, so the gradient is rebuilt for the new
			// size.
			this.ResizeRedraw = true;

			// Stili di compilazione
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, false);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		[DllImport("user32.dll")]
		static extern IntPtr GetWindowDC(IntPtr hwnd);

		[DllImport("user32.dll")]
		static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// A zero-width or zero-height client area, for example when the panel is minimized,
			// would make LinearGradientBrush throw, so nothing is painted then.
			if (this.ClientRectangle.Width <= 0 || this.ClientRectangle.Height <= 0)
				return;
			//Ridisegnamo il pennello ad ogni OnPaintBackground
			if (gradientBrush != null)
				gradientBrush.Dispose();
			// The gradient spans the client rectangle: on a 200-pixel-high vertical panel, row 0
			// is ColorA and row 199 is ColorB.
			gradientBrush = new LinearGradientBrush(this.ClientRectangle,
				m_cColorA, m_cColorB, GradientFillStyle);
			//Ricolorazione rettangolo
			e.Graphics.FillRectangle(gradientBrush, this.ClientRectangle);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				//eliminiamo le risorse usate
				if (gradientBrush != null)
					gradientBrush.Dispose();
			}
			//liberiamo menoria
			base.Dispose(disposing);
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			// The gradient is tied to the client rectangle, so after a scroll the whole panel is
			// repainted.
			this.Invalidate();
		}

		private void GradientChanged(object sender, EventArgs e)
		{
			if (gradientBrush != null)
				gradientBrush.Dispose();
			gradientBrush = null;
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (BorderStyle == BorderStyle.FixedSingle)
			{
				// The window DC also covers the non-client area, so the Width × Height rectangle
				// reaches the outer window edge.
				IntPtr windowDC = GetWindowDC(this.Handle);
				Graphics graphics = Graphics.FromHdc(windowDC);

				ControlPaint.DrawBorder(
						graphics,
						new Rectangle(0, 0, Width - 0, Height - 0),
						_borderColor,
						_borderWidth,
						ButtonBorderStyle.Solid,
						_borderColor,
						_borderWidth,
						ButtonBorderStyle.Solid,
						_borderColor,
						_borderWidth,
						ButtonBorderStyle.Solid,
						_borderColor,
						_borderWidth,
						ButtonBorderStyle.Solid
					);

				// The Graphics wraps the DC, so it is disposed before ReleaseDC returns the DC.
				graphics.Dispose();
				ReleaseDC(this.Handle, windowDC);
			}
		}

		private EventHandler handlerGradientChanged;

	}
}
