using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace InterTAF
{
    /// <summary>
    /// Pannello con sfondo sfumato tra ColorA e ColorB e bordo di colore e spessore propri.
    /// </summary>
    public class GradientPanel : Panel
    {
        public Color ColorA { get; set; } = Color.LightBlue;
        public Color ColorB { get; set; } = Color.Red;
        public LinearGradientMode GradientFillStyle = LinearGradientMode.Vertical;
        public Color BorderColor { get; set; } = Color.Black;
        public int BorderWidth { get; set; } = 1;

        public GradientPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
                return;
            using (LinearGradientBrush cBrush = new LinearGradientBrush(ClientRectangle, ColorA, ColorB, GradientFillStyle))
                e.Graphics.FillRectangle(cBrush, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderStyle != BorderStyle.FixedSingle || BorderWidth <= 0)
                return;
            using (Pen cPen = new Pen(BorderColor, BorderWidth))
                e.Graphics.DrawRectangle(cPen, BorderWidth / 2, BorderWidth / 2, ClientSize.Width - BorderWidth, ClientSize.Height - BorderWidth);
        }
    }
}
