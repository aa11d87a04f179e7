// Stand-in for FontAwesome.Sharp's IconButton: a button showing a small symbol for its icon
// (drawn with the button font, no icon font here).
using System.Drawing;
using System.Windows.Forms;

namespace FontAwesome.Sharp
{
    public enum IconChar { None, Copy, Wrench }

    public enum IconFont { Auto, Solid, Regular, Brands }

    public class IconButton : Button
    {
        public IconChar IconChar { get; set; }
        public Color IconColor { get; set; } = Color.Black;
        public IconFont IconFont { get; set; }
        public int IconSize { get; set; } = 48;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // symbol per icon: two overlapped pages for Copy, a spanner-like glyph for Wrench
            string glyph = IconChar == IconChar.Copy ? "\u2750" : IconChar == IconChar.Wrench ? "\u2692" : "";
            if (glyph.Length == 0) return;
            using (var f = new Font(Font.FontFamily, System.Math.Max(6f, System.Math.Min(IconSize, Height) * 0.5f), GraphicsUnit.Pixel))
                TextRenderer.DrawText(e.Graphics, glyph, f, ClientRectangle, IconColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
