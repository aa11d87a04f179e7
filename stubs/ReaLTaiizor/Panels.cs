// Stand-in for ReaLTaiizor's NightPanel, CrownGroupBox, CrownStatusStrip, MetroDivider and MaterialDivider.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ReaLTaiizor.Enum.Metro;
using ReaLTaiizor.Manager;

namespace ReaLTaiizor.Controls
{
    /// <summary>Panel painted in two tones: the side colour as a thin bar, the rest in the other colour.</summary>
    public class NightPanel : Panel
    {
        public enum PanelSide { Left, Right }

        Color _left = Color.FromArgb(242, 93, 89), _right = Color.FromArgb(41, 44, 61);
        PanelSide _side = PanelSide.Left;

        public NightPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public Color LeftSideColor { get => _left; set { _left = value; Invalidate(); } }
        public Color RightSideColor { get => _right; set { _right = value; Invalidate(); } }
        public PanelSide Side { get => _side; set { _side = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // the side named by Side fills the panel; the other colour is a 4-pixel bar on the opposite edge
            var fill = Side == PanelSide.Left ? LeftSideColor : RightSideColor;
            var bar = Side == PanelSide.Left ? RightSideColor : LeftSideColor;
            using (var b = new SolidBrush(fill)) e.Graphics.FillRectangle(b, ClientRectangle);
            using (var b = new SolidBrush(bar))
                e.Graphics.FillRectangle(b, Side == PanelSide.Left ? new Rectangle(Width - 4, 0, 4, Height) : new Rectangle(0, 0, 4, Height));
        }
    }

    public class CrownGroupBox : GroupBox
    {
        Color _border = Color.FromArgb(51, 51, 51);

        public CrownGroupBox()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color BorderColor { get => _border; set { _border = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var textSize = TextRenderer.MeasureText(Text, Font);
            int top = textSize.Height / 2;
            using (var p = new Pen(BorderColor)) g.DrawRectangle(p, 0, top, Width - 1, Height - top - 1);
            using (var b = new SolidBrush(Parent?.BackColor ?? SystemColors.Control))
                g.FillRectangle(b, 6, 0, textSize.Width + 4, textSize.Height);
            TextRenderer.DrawText(g, Text, Font, new Point(8, 0), ForeColor);
        }
    }

    public class CrownStatusStrip : StatusStrip
    {
    }

    /// <summary>A thin line across the control, horizontal or vertical.</summary>
    public class MetroDivider : Control
    {
        DividerStyle _orientation = DividerStyle.Horizontal;
        int _thickness = 1;

        public MetroDivider()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public bool IsDerivedStyle { get; set; } = true;
        public DividerStyle Orientation { get => _orientation; set { _orientation = value; Invalidate(); } }
        public Style Style { get; set; } = Style.Light;
        public MetroStyleManager StyleManager { get; set; }
        public string ThemeAuthor { get; set; } = "Taiizor";
        public string ThemeName { get; set; } = "MetroLight";
        public int Thickness { get => _thickness; set { _thickness = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            var color = Style == Style.Dark ? Color.FromArgb(85, 85, 85) : Color.FromArgb(150, 150, 150);
            using (var p = new Pen(color, Thickness))
            {
                if (Orientation == DividerStyle.Horizontal) e.Graphics.DrawLine(p, 0, Height / 2, Width, Height / 2);
                else e.Graphics.DrawLine(p, Width / 2, 0, Width / 2, Height);
            }
        }
    }

    public class MaterialDivider : Control
    {
    }
}

namespace ReaLTaiizor.Enum.Metro
{
    public enum DividerStyle { Horizontal, Vertical }

    public enum Style { Light, Dark, Custom }
}

namespace ReaLTaiizor.Manager
{
    /// <summary>Theme holder of the Metro controls (only carried here).</summary>
    public class MetroStyleManager : Component
    {
    }
}
