// Stand-in for Cyotek ImageBox (Cyotek.Windows.Forms): the members 017_ZenriTra's infrared dialogs call,
// written from their callers, over a Windows Forms ScrollableControl.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
    /// <summary>
    /// Picture control with zoom (percent) and mouse panning. The image is drawn at Zoom percent,
    /// centred when smaller than the client area, and scrolled when larger.
    /// </summary>
    public class ImageBox : ScrollableControl
    {
        private Image m_cImage;
        private int m_nZoom = 100;
        private bool m_bIsPanning;
        private Point m_ptStartMouse;
        private Point m_ptStartScroll;

        public ImageBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            AutoScroll = true;
            AutoPan = true;
        }

        [DefaultValue(null)]
        public Image Image
        {
            get { return m_cImage; }
            set { m_cImage = value; UpdateScrollSize(); Invalidate(); }
        }

        /// <summary>Zoom in percent (100 = one image pixel per screen pixel).</summary>
        [DefaultValue(100)]
        public int Zoom
        {
            get { return m_nZoom; }
            set { m_nZoom = Math.Max(1, value); UpdateScrollSize(); Invalidate(); }
        }

        /// <summary>Whether dragging with the left button pans the image.</summary>
        [DefaultValue(true)]
        public bool AutoPan { get; set; }

        /// <summary>True while a pan drag is in progress.</summary>
        [Browsable(false)]
        public bool IsPanning
        {
            get { return m_bIsPanning; }
            set
            {
                if (m_bIsPanning == value) return;
                m_bIsPanning = value;
                if (value)
                {
                    m_ptStartMouse = PointToClient(Cursor.Position);
                    m_ptStartScroll = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
                    Cursor = Cursors.SizeAll;
                }
                else
                    Cursor = Cursors.Default;
            }
        }

        private Size ScaledImageSize
        {
            get
            {
                if (m_cImage == null) return Size.Empty;
                return new Size((int)(m_cImage.Width * m_nZoom / 100.0), (int)(m_cImage.Height * m_nZoom / 100.0));
            }
        }

        private void UpdateScrollSize()
        {
            AutoScrollMinSize = ScaledImageSize;
        }

        /// <summary>
        /// Client rectangle the image occupies (before scrolling): centred when smaller than the
        /// client area, otherwise the whole client area.
        /// </summary>
        public Rectangle GetImageViewPort()
        {
            if (m_cImage == null) return Rectangle.Empty;
            Size cSize = ScaledImageSize;
            Rectangle cClient = ClientRectangle;
            int x = cSize.Width < cClient.Width ? (cClient.Width - cSize.Width) / 2 : 0;
            int y = cSize.Height < cClient.Height ? (cClient.Height - cSize.Height) / 2 : 0;
            return new Rectangle(x, y, Math.Min(cSize.Width, cClient.Width), Math.Min(cSize.Height, cClient.Height));
        }

        /// <summary>
        /// Region of the source image (image pixels) shown in the viewport.
        /// </summary>
        public Rectangle GetSourceImageRegion()
        {
            if (m_cImage == null) return Rectangle.Empty;
            Rectangle cView = GetImageViewPort();
            double dScale = m_nZoom / 100.0;
            int x = (int)(-AutoScrollPosition.X / dScale);
            int y = (int)(-AutoScrollPosition.Y / dScale);
            int w = (int)Math.Min(m_cImage.Width - x, cView.Width / dScale);
            int h = (int)Math.Min(m_cImage.Height - y, cView.Height / dScale);
            return new Rectangle(x, y, w, h);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (AutoPan && e.Button == MouseButtons.Left)
                IsPanning = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_bIsPanning) return;
            int x = m_ptStartScroll.X - (e.X - m_ptStartMouse.X);
            int y = m_ptStartScroll.Y - (e.Y - m_ptStartMouse.Y);
            AutoScrollPosition = new Point(x, y);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            IsPanning = false;
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            if (m_cImage != null)
            {
                Rectangle cView = GetImageViewPort();
                Size cSize = ScaledImageSize;
                e.Graphics.InterpolationMode = m_nZoom > 100 ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBicubic;
                e.Graphics.DrawImage(m_cImage, new Rectangle(cView.X + AutoScrollPosition.X, cView.Y + AutoScrollPosition.Y, cSize.Width, cSize.Height));
            }
            base.OnPaint(e);
        }
    }
}
