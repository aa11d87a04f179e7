// Stand-in for DevExpress.Utils (ImageCollection, AppearanceObject, alignment enums, DefaultBoolean, ControlUtils),
// DevExpress.Utils.Drawing.GraphicsCache, DevExpress.Utils.Menu (DXMenuItem, DXMenuCheckItem, DXPopupMenu),
// DevExpress.LookAndFeel.DefaultLookAndFeel and DevExpress.Skins.SkinManager: the members the callers use,
// over System.Drawing and Windows Forms menus.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum Locations { Default, Left, Top, Right, Bottom }
    public enum DefaultBoolean { True, False, Default }

    /// <summary>
    /// Serialised image list of an ImageCollection: PNG images one after another, each preceded by
    /// its length (Int32), in a base64 string.
    /// </summary>
    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public class ImageCollectionStreamer
    {
        public readonly List<Image> Images = new List<Image>();

        public static ImageCollectionStreamer FromBase64(string text)
        {
            var s = new ImageCollectionStreamer();
            byte[] data = Convert.FromBase64String(text ?? "");
            using (var ms = new MemoryStream(data))
            using (var r = new BinaryReader(ms))
            {
                while (ms.Position < ms.Length)
                {
                    int n = r.ReadInt32();
                    using (var img = new MemoryStream(r.ReadBytes(n)))
                    using (var tmp = Image.FromStream(img))
                        s.Images.Add(new Bitmap(tmp));
                }
            }
            return s;
        }
    }

    public class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            => value is string s ? ImageCollectionStreamer.FromBase64(s) : base.ConvertFrom(context, culture, value);
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        readonly List<Image> m_images = new List<Image>();

        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }

        public List<Image> Images => m_images;

        public ImageCollectionStreamer ImageStream
        {
            get { var s = new ImageCollectionStreamer(); s.Images.AddRange(m_images); return s; }
            set { m_images.Clear(); if (value != null) m_images.AddRange(value.Images); }
        }

        /// <summary>The image at index, or null when the collection has none there.</summary>
        public Image GetImage(int index) => index >= 0 && index < m_images.Count ? m_images[index] : null;

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseForeColor { get; set; }
    }

    public class AppearanceObject
    {
        public static Font DefaultFont { get; } = SystemFonts.DefaultFont;

        public Font Font { get; set; } = DefaultFont;
        public Color ForeColor { get; set; } = SystemColors.ControlText;
        /// <summary>Colour a cell is filled with; Empty keeps the control's own.</summary>
        public Color BackColor { get; set; } = Color.Empty;
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public object Clone()
        {
            var a = new AppearanceObject { Font = Font, ForeColor = ForeColor, BackColor = BackColor };
            a.Options.UseFont = Options.UseFont; a.Options.UseTextOptions = Options.UseTextOptions; a.Options.UseForeColor = Options.UseForeColor;
            a.TextOptions.HAlignment = TextOptions.HAlignment; a.TextOptions.VAlignment = TextOptions.VAlignment;
            return a;
        }

        public Brush GetForeBrush(Drawing.GraphicsCache cache) => cache.GetSolidBrush(ForeColor);

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds)
        {
            using (var sf = new StringFormat())
            {
                sf.Alignment = ToAlign(TextOptions.HAlignment);
                sf.LineAlignment = TextOptions.VAlignment == VertAlignment.Center ? StringAlignment.Center
                                 : TextOptions.VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Near;
                cache.Graphics.DrawString(text ?? "", Font, GetForeBrush(cache), bounds, sf);
            }
        }

        static StringAlignment ToAlign(HorzAlignment h) => h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
    }

    public static class ControlUtils
    {
        static readonly string[] s_symbolFonts = { "Symbol", "Webdings", "Wingdings", "Wingdings 2", "Wingdings 3", "Marlett", "MT Extra" };

        /// <summary>True for fonts whose glyphs are symbols rather than letters.</summary>
        public static bool IsSymbolFont(Font font)
        {
            if (font == null) return false;
            foreach (string s in s_symbolFonts)
                if (string.Equals(font.Name, s, StringComparison.OrdinalIgnoreCase)) return true;
            return font.GdiCharSet == 2;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>A Graphics with cached solid brushes.</summary>
    public class GraphicsCache : IDisposable
    {
        readonly Dictionary<Color, SolidBrush> m_brushes = new Dictionary<Color, SolidBrush>();
        public Graphics Graphics { get; }
        public GraphicsCache(Graphics g) { Graphics = g; }

        public SolidBrush GetSolidBrush(Color c)
        {
            if (!m_brushes.TryGetValue(c, out var b)) m_brushes[c] = b = new SolidBrush(c);
            return b;
        }

        public void FillRectangle(Brush brush, Rectangle r) { Graphics.FillRectangle(brush, r); }

        public void Dispose() { foreach (var b in m_brushes.Values) b.Dispose(); m_brushes.Clear(); }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption, EventHandler click) { Caption = caption; if (click != null) Click += click; }
        public string Caption { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public event EventHandler Click;

        /// <summary>Runs the item as a click on it does.</summary>
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal virtual ToolStripMenuItem ToToolStrip()
        {
            var t = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled };
            t.Click += (s, e) => PerformClick();
            return t;
        }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        public DXMenuCheckItem() { }
        public DXMenuCheckItem(string caption, bool check, Image image, EventHandler click) : base(caption, click)
        {
            Checked = check;
            Image = image;
        }
        public bool Checked { get; set; }

        internal override ToolStripMenuItem ToToolStrip()
        {
            var t = base.ToToolStrip();
            t.Checked = Checked;
            return t;
        }
    }

    public class DXMenuItemCollection : List<DXMenuItem> { }

    public class DXPopupMenu : DXMenuItem
    {
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        /// <summary>Shows the items as a context menu at the point of the control.</summary>
        public void ShowPopup(Control control, Point pt)
        {
            if (Items.Count == 0) return;
            var menu = new ContextMenuStrip();
            foreach (DXMenuItem i in Items) menu.Items.Add(i.ToToolStrip());
            menu.Show(control, pt);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        /// <summary>Name of the skin; the stand-in draws with the system look whatever it is.</summary>
        public string SkinName { get; set; } = "";
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }
}

namespace DevExpress.Skins
{
    public static class SkinManager
    {
        public static bool FormSkinsEnabled { get; private set; }
        public static void EnableFormSkins() { FormSkinsEnabled = true; }
    }
}

namespace DevExpress.Tutorials.Controls
{
    /// <summary>Font picker returning ResultFont; shows the Windows Forms font dialog.</summary>
    public class XtraFontDialog : System.Windows.Forms.Form
    {
        readonly Font m_font;
        public Font ResultFont { get; private set; }

        public XtraFontDialog(Font font) { m_font = font; ResultFont = font; }

        public new System.Windows.Forms.DialogResult ShowDialog()
        {
            using (var dlg = new System.Windows.Forms.FontDialog { Font = m_font, ShowEffects = true })
            {
                var res = dlg.ShowDialog();
                if (res == System.Windows.Forms.DialogResult.OK) ResultFont = dlg.Font;
                return res;
            }
        }
    }
}
