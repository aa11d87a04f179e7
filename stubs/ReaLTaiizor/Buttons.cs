// Stand-in for ReaLTaiizor's ForeverButton family: flat buttons painted with a base colour and a text colour.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ReaLTaiizor.Controls
{
    public class ForeverButton : Control
    {
        Color _baseColor = Color.FromArgb(35, 168, 109);
        Color _textColor = Color.FromArgb(243, 243, 243);
        bool _rounded;

        public ForeverButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                     | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(120, 40);
        }

        public Color BaseColor { get => _baseColor; set { _baseColor = value; Invalidate(); } }
        public Color TextColor { get => _textColor; set { _textColor = value; Invalidate(); } }
        public bool Rounded { get => _rounded; set { _rounded = value; Invalidate(); } }

        protected override void OnTextChanged(System.EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnEnabledChanged(System.EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var r = new Rectangle(0, 0, Width - 1, Height - 1);
            using (var b = new SolidBrush(Enabled ? BaseColor : ControlPaint.Light(BaseColor)))
                g.FillRectangle(b, r);
            TextRenderer.DrawText(g, Text, Font, r, TextColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>A ForeverButton used as a fixed step marker.</summary>
    public class ForeverButtonSticky : ForeverButton
    {
    }

    public class RoyalEllipseButton : ForeverButton
    {
    }
}
