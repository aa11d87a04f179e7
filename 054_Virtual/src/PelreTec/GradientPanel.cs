using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PelreTec
{
    /// <summary>
    /// Provides flexible panel with gradient background. Uses System.Drawing.Drawing2d.
    /// </summary>
    public class GradientPanel : System.Windows.Forms.Panel {

		/// <summary>
		/// The color from which the gradient should emanate.
		/// </summary>
		[Category("Gradient")]
		[Description("Primary color. Pay attention to the Alignment property!")]
		public Color ColorA {
			get {
				return m_cColorA;
			}
			set {
				m_cColorA = value;
			}
		}
		private Color m_cColorA = Color.LightBlue;

		/// <summary>
		/// The color at which the gradient should end.
		/// </summary>
		[Category("Gradient")]
		[Description("Secondary color. Pay attention to the Alignment property!")]
        public Color ColorB {
			get {
				return m_cColorB;
			}
			set {
				m_cColorB = value;
			}
		}
		private Color m_cColorB = Color.Red;


		/// <summary>
		/// The direction of the gradient.
		/// </summary>
		public LinearGradientMode GradientFillStyle = LinearGradientMode.Vertical;

		private EventHandler handlerGradientChanged;

        private Brush gradientBrush;


        public GradientPanel()
		{
			// The handler is created but attaching it to any event is up to the code that uses it.
			this.handlerGradientChanged = new EventHandler(GradientChanged);

			// Activate double buffering
			this.ResizeRedraw = true;

			// Enable the OnPaintBackground event
			this.SetStyle(ControlStyles.DoubleBuffer, true);
            // AllPaintingInWmPaint is off so OnPaintBackground runs as a separate step and paints
            // the gradient.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, false);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}


		// Override OnPaintBackground. Paint a gradient if requested.
		// An alternative would be to paint the gradient once in OnPaint,
		// but that does not scale with scollbars or window size.
		protected override void OnPaintBackground(PaintEventArgs e)
        {
            // An empty client area (panel minimized) would make LinearGradientBrush throw.
            if (this.ClientRectangle.Width <= 0 || this.ClientRectangle.Height <= 0)
                return;
            // A new brush is created on every background paint and replaces the previous
            // one, which is disposed first; the last one is disposed in Dispose or GradientChanged.
            if (this.gradientBrush != null) {
                this.gradientBrush.Dispose();
            }
            this.gradientBrush = new LinearGradientBrush(this.ClientRectangle, this.m_cColorA, this.m_cColorB, this.GradientFillStyle);
            e.Graphics.FillRectangle(this.gradientBrush, this.ClientRectangle);
        }

		protected override void Dispose(bool disposing) {
			if (disposing && gradientBrush != null) {
				this.gradientBrush.Dispose();
			}
			base.Dispose(disposing);
		}



		// Invalidate the panel on scroll.
		protected override void OnScroll(ScrollEventArgs se)
		{
            // The base scroll handler is not called; the whole panel is invalidated so the
            // gradient is repainted over the scrolled client area.
            this.Invalidate();
		}




		private void GradientChanged(Object sender, EventArgs e)
		{
			if (this.gradientBrush != null) {
				this.gradientBrush.Dispose();
			}
            this.gradientBrush = null;
			this.Invalidate();
		}



        private Color _borderColor = Color.Black;

        // <summary>
        // Specifies the border color.
        // </summary>
        public Color BorderColor {
            get {
                return _borderColor;
            }
            set {
                _borderColor = value;
            }
        }
        private int _borderWidth = 1;

        //<summary>
        //Specifies the border width.
        //</summary>
        public int BorderWidth {
            get {
                return _borderWidth;
            }
            set {
                _borderWidth = value;
            }
        }


        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr GetWindowDC(IntPtr hwnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        

        protected override void OnPaint(PaintEventArgs e)
        {            
            base.OnPaint(e);
            
            if (BorderStyle == BorderStyle.FixedSingle) {
            
                // The window DC covers the non-client area, so the border is drawn over the
                // panel's whole outer rectangle; the DC must be released with the same handle
                // after the Graphics is disposed.
                IntPtr WinDC = GetWindowDC(this.Handle);
                Graphics g = Graphics.FromHdc(WinDC);
       
            //this draws a simple border around the control
            ControlPaint.DrawBorder(g,
                                    new Rectangle(0, 0, this.Width, this.Height),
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
                                    ButtonBorderStyle.Solid);
            g.Dispose();
            ReleaseDC(this.Handle, WinDC);
            }
        }

    } 
}
