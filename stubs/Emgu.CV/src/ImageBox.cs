// Stand-in for Emgu.CV.UI.ImageBox: a PictureBox that shows an IImage at a zoom scale.
using System.Drawing;
using System.Windows.Forms;

namespace Emgu.CV.UI
{
    public class ImageBox : PictureBox
    {
        public enum FunctionalModeOption { Minimum = 0, RightClickMenu = 1, PanAndZoom = 2, Everything = 3 }

        IImage m_image;
        Bitmap m_bitmap;
        double m_zoom = 1.0;
        Point m_origin;

        public FunctionalModeOption FunctionalMode { get; set; } = FunctionalModeOption.Everything;

        public double ZoomScale => m_zoom;

        /// <summary>The image shown; the box paints its own bitmap copy.</summary>
        public new IImage Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
                m_bitmap?.Dispose();
                m_bitmap = value?.ToBitmap();
                Invalidate();
            }
        }

        public void SetZoomScale(double zoomScale, Point fixPoint)
        {
            m_zoom = zoomScale;
            m_origin = fixPoint;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (m_bitmap != null)
                pe.Graphics.DrawImage(m_bitmap, new Rectangle(-m_origin.X, -m_origin.Y,
                    (int)(m_bitmap.Width * m_zoom), (int)(m_bitmap.Height * m_zoom)));
            base.OnPaint(pe);
        }
    }
}
