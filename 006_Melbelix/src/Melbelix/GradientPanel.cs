using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Pannello con sfondo sfumato da ColorA a ColorB (dall'alto in basso) e bordo di colore e spessore propri.
    /// </summary>
    public class GradientPanel : Panel
    {
        private Color m_cColorA = Color.LightBlue;
        private Color m_cColorB = Color.Red;
        private Color m_cBorderColor = Color.Black;
        private int m_nBorderWidth = 1;

        public GradientPanel()
        {
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public Color ColorA
        {
            get { return m_cColorA; }
            set { m_cColorA = value; Invalidate(); }
        }

        public Color ColorB
        {
            get { return m_cColorB; }
            set { m_cColorB = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return m_cBorderColor; }
            set { m_cBorderColor = value; Invalidate(); }
        }

        public int BorderWidth
        {
            get { return m_nBorderWidth; }
            set { m_nBorderWidth = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0) return;
            using (Brush cBrush = new LinearGradientBrush(ClientRectangle, m_cColorA, m_cColorB, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(cBrush, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Il bordo si disegna solo con FixedSingle, come quello di sistema che sostituisce.
            if (BorderStyle != BorderStyle.FixedSingle || m_nBorderWidth <= 0) return;
            using (Pen cPen = new Pen(m_cBorderColor, m_nBorderWidth))
            {
                cPen.Alignment = PenAlignment.Inset;
                e.Graphics.DrawRectangle(cPen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
