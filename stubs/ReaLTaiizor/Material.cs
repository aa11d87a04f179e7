// Stand-in for ReaLTaiizor's Material tab control, tab selector, skin manager and colour scheme.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ReaLTaiizor.Colors;
using ReaLTaiizor.Helper;
using ReaLTaiizor.Manager;
using ReaLTaiizor.Util;

namespace ReaLTaiizor.Colors
{
    // Values are the 0xRRGGBB of each Material shade.
    public enum MaterialPrimary
    {
        Grey200 = 0xEEEEEE,
        Grey800 = 0x424242,
        Grey900 = 0x212121,
    }

    public enum MaterialAccent
    {
        Pink200 = 0xFF80AB,
    }

    public enum MaterialTextShade
    {
        WHITE = 0xFFFFFF,
        BLACK = 0x212121,
    }
}

namespace ReaLTaiizor.Util
{
    public class MaterialColorScheme
    {
        public readonly Color PrimaryColor, DarkPrimaryColor, LightPrimaryColor, AccentColor, TextColor;

        public MaterialColorScheme(MaterialPrimary primary, MaterialPrimary darkPrimary, MaterialPrimary lightPrimary, MaterialAccent accent, MaterialTextShade textShade)
        {
            PrimaryColor = FromRgb((int)primary);
            DarkPrimaryColor = FromRgb((int)darkPrimary);
            LightPrimaryColor = FromRgb((int)lightPrimary);
            AccentColor = FromRgb((int)accent);
            TextColor = FromRgb((int)textShade);
        }

        static Color FromRgb(int rgb) => Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
    }
}

namespace ReaLTaiizor.Manager
{
    /// <summary>One skin shared by every Material control; changing the scheme repaints them.</summary>
    public class MaterialSkinManager
    {
        public static MaterialSkinManager Instance { get; } = new MaterialSkinManager();

        MaterialColorScheme _scheme = new MaterialColorScheme(MaterialPrimary.Grey800, MaterialPrimary.Grey900, MaterialPrimary.Grey200, MaterialAccent.Pink200, MaterialTextShade.WHITE);

        public MaterialColorScheme ColorScheme
        {
            get => _scheme;
            set { _scheme = value ?? _scheme; ColorSchemeChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler ColorSchemeChanged;
    }
}

namespace ReaLTaiizor.Helper
{
    public static class MaterialDrawHelper
    {
        public enum MaterialMouseState { HOVER, DOWN, OUT }
    }
}

namespace ReaLTaiizor.Controls
{
    public class MaterialTabControl : TabControl
    {
        public int Depth { get; set; }
        public MaterialDrawHelper.MaterialMouseState MouseState { get; set; }
    }

    /// <summary>Header strip of a MaterialTabControl: one caption per page, the selected one
    /// underlined in the accent colour; a click selects the page.</summary>
    public class MaterialTabSelector : Control
    {
        public enum CustomCharacterCasing { Normal, AllCaps, LowerCase, ProperCase }
        public enum Alignment { Left, Center, Right }

        MaterialTabControl _base;

        public MaterialTabSelector()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SkinManager.ColorSchemeChanged += (s, e) => Invalidate();
        }

        public MaterialSkinManager SkinManager => MaterialSkinManager.Instance;
        public int Depth { get; set; }
        public MaterialDrawHelper.MaterialMouseState MouseState { get; set; }
        public CustomCharacterCasing CharacterCasing { get; set; }
        public Alignment HeadAlignment { get; set; }

        public MaterialTabControl BaseTabControl
        {
            get => _base;
            set
            {
                if (_base != null) _base.SelectedIndexChanged -= BaseChanged;
                _base = value;
                if (_base != null) _base.SelectedIndexChanged += BaseChanged;
                Invalidate();
            }
        }

        void BaseChanged(object sender, EventArgs e) => Invalidate();

        Rectangle[] TabRects()
        {
            if (_base == null) return new Rectangle[0];
            var rects = new Rectangle[_base.TabPages.Count];
            int x = 0;
            for (int i = 0; i < rects.Length; i++)
            {
                int w = TextRenderer.MeasureText(Caption(_base.TabPages[i].Text), Font).Width + 24;
                rects[i] = new Rectangle(x, 0, w, Height);
                x += w;
            }
            int shift = HeadAlignment == Alignment.Right ? Width - x : HeadAlignment == Alignment.Center ? (Width - x) / 2 : 0;
            for (int i = 0; i < rects.Length; i++) rects[i].Offset(Math.Max(0, shift), 0);
            return rects;
        }

        string Caption(string s) => CharacterCasing == CustomCharacterCasing.AllCaps ? s.ToUpperInvariant()
            : CharacterCasing == CustomCharacterCasing.LowerCase ? s.ToLowerInvariant() : s;

        protected override void OnPaint(PaintEventArgs e)
        {
            var scheme = SkinManager.ColorScheme;
            var g = e.Graphics;
            using (var b = new SolidBrush(scheme.PrimaryColor)) g.FillRectangle(b, ClientRectangle);
            var rects = TabRects();
            for (int i = 0; i < rects.Length; i++)
            {
                TextRenderer.DrawText(g, Caption(_base.TabPages[i].Text), Font, rects[i], scheme.TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                if (i == _base.SelectedIndex)
                    using (var b = new SolidBrush(scheme.AccentColor)) g.FillRectangle(b, rects[i].X, Height - 3, rects[i].Width, 3);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var rects = TabRects();
            for (int i = 0; i < rects.Length; i++)
                if (rects[i].Contains(e.Location)) { _base.SelectedIndex = i; break; }
        }
    }
}
