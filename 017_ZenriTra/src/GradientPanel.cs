/*
 * A Panel that paints its background as a linear gradient from ColorA to ColorB, in the direction
 * given by GradientFillStyle. It builds a new brush on every background paint. When BorderStyle is
 * Fixed3D, OnPaint draws a solid border of BorderColor and BorderWidth onto the whole window
 * surface through Win32 GetWindowDC and ReleaseDC. The panel owns the brush and disposes of it on
 * replacement and in Dispose.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System;


namespace ZenriTra
{
    // Summary description for GradientPanel.
    public class GradientPanel : Panel
    {
        // Members
        private Color m_cColorA = Color.LightBlue;
        private Color m_cColorB = Color.Red;
        /// <summary>
        /// This public field is read on each background paint, so a new value shows at the next
        /// repaint.
        /// </summary>
        public LinearGradientMode GradientFillStyle = LinearGradientMode.Horizontal;
        /// <summary>
        /// This brush is replaced on every background paint and released in Dispose.
        /// </summary>
        Brush gradientBrush;
        EventHandler handlerGradientChanged;

        // constructor
        public GradientPanel()
        {
            handlerGradientChanged = new EventHandler(GradientChanged);
            ResizeRedraw = true;
            // Double buffering with AllPaintingInWmPaint draws background and foreground in one
            // pass, which limits flicker. ResizeRedraw repaints the whole panel on resize so the
            // gradient stretches to the new size.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Opaque, false);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

        }

        /// <summary>
        /// GetWindowDC returns a device context for the entire window, including the non-client
        /// frame, so the border can cover the 3D edge.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // An empty client area (panel minimized) would make LinearGradientBrush throw.
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
                return;
            // Disposing of the previous brush first keeps a GDI object from being left behind on
            // each paint.
            if (gradientBrush != null)
                gradientBrush.Dispose();
            // The brush spans ClientRectangle. For a 200x100 panel in Horizontal mode, x=0 is
            // ColorA and the right edge is ColorB.
            gradientBrush = new LinearGradientBrush(ClientRectangle, m_cColorA, m_cColorB, GradientFillStyle);
            e.Graphics.FillRectangle(gradientBrush, ClientRectangle);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && gradientBrush != null)
                gradientBrush.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Invalidating after a scroll repaints the whole panel, so the gradient stays tied to the
        /// client rectangle.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            Invalidate();
        }

        /// <summary>
        /// Drops the cached brush and invalidates, so the next OnPaintBackground builds a fresh
        /// one.
        /// </summary>
        private void GradientChanged(object sender, EventArgs e)
        {
            if (gradientBrush != null)
                gradientBrush.Dispose();
            gradientBrush = null;
            Invalidate();
        }

        public Color ColorA
        {
            get
            {
                return m_cColorA;
            }
            set
            {
                m_cColorA = value;

            }
        }

        public Color ColorB
        {
            get
            {
                return m_cColorB;
            }
            set
            {
                m_cColorB = value;
            }
        }
        private Color _borderColor = Color.Black;
        private int _borderWidth = 1;

        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                _borderWidth = value;
            }
        }

        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;

            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (BorderStyle == BorderStyle.Fixed3D)
            {

                // The rectangle (0, 0, Width, Height) is in window coordinates, so it traces the
                // outer frame rather than the client area.
                IntPtr hdc = GetWindowDC(Handle);
                Graphics g = Graphics.FromHdc(hdc);

                // Draw our borders
                ControlPaint.DrawBorder(g, new Rectangle(0, 0, Width, Height), _borderColor, _borderWidth, ButtonBorderStyle.Solid, _borderColor, _borderWidth, ButtonBorderStyle.Solid, _borderColor, _borderWidth, ButtonBorderStyle.Solid, _borderColor, _borderWidth, ButtonBorderStyle.Solid);

                // The Graphics is disposed of before the DC it wraps is released. Each GetWindowDC
                // call is paired with the ReleaseDC that follows.
                g.Dispose();
                ReleaseDC(Handle, hdc);
            }
        }
    }
}
