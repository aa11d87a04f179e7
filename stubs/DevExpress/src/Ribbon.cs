// Stand-in for DevExpress.XtraBars.Ribbon: RibbonForm, RibbonControl (drawn as a TabControl of
// ToolStrips, one tab per page, one run of buttons per group), pages, groups, status bar,
// application menu and gallery drop-downs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon
{
    [Flags]
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

    public enum GallerySizeMode { None, Vertical, Both }

    public class RibbonForm : Form
    {
        public RibbonControl Ribbon { get; set; }
        public RibbonStatusBar StatusBar { get; set; }

        /// <summary>A form closed by its own Load handler is not shown afterwards.</summary>
        protected override void SetVisibleCore(bool value)
        {
            if (IsDisposed) return;
            try { base.SetVisibleCore(value); }
            catch (ObjectDisposedException) when (IsDisposed) { }
        }
    }

    public class RibbonPageGroupEventArgs : EventArgs
    {
        public RibbonPageGroup PageGroup { get; }
        public RibbonPageGroupEventArgs(RibbonPageGroup group) { PageGroup = group; }
    }

    public class RibbonPageGroup : Component
    {
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public string KeyTip { get; set; }
        public bool ShowCaptionButton { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public event EventHandler<RibbonPageGroupEventArgs> CaptionButtonClick;
        public void PerformCaptionButtonClick() { CaptionButtonClick?.Invoke(this, new RibbonPageGroupEventArgs(this)); }
    }

    public class RibbonPage : Component
    {
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public string KeyTip { get; set; }
        public List<RibbonPageGroup> Groups { get; } = new List<RibbonPageGroup>();
    }

    public class ApplicationMenu : PopupMenu
    {
        public ApplicationMenu() { }
        public ApplicationMenu(IContainer container) : base(container) { }
        public Control BottomPaneControlContainer { get; set; }
        public Control RightPaneControlContainer { get; set; }
        public int RightPaneWidth { get; set; }
        public bool ShowRightPane { get; set; }
    }

    public class RibbonStatusBar : StatusStrip
    {
        public RibbonControl Ribbon { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonControl : Control
    {
        readonly TabControl m_tabs = new TabControl { Dock = DockStyle.Fill };
        readonly ToolStrip m_appBar = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        bool m_built;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 96;
            Controls.Add(m_tabs);
            Controls.Add(m_appBar);
        }

        public PopupMenu ApplicationButtonDropDownControl { get; set; }
        public string ApplicationButtonKeyTip { get; set; }
        public List<BarManagerCategory> Categories { get; } = new List<BarManagerCategory>();
        public Utils.ImageCollection Images { get; set; }
        public Utils.ImageCollection LargeImages { get; set; }
        public List<BarItem> Items { get; } = new List<BarItem>();
        public BarManager Manager { get; } = new BarManager();
        public int MaxItemId { get; set; }
        public BarItemLinkCollection PageHeaderItemLinks { get; } = new BarItemLinkCollection();
        public List<RibbonPage> Pages { get; } = new List<RibbonPage>();
        public List<XtraEditors.Repository.RepositoryItem> RepositoryItems { get; } = new List<XtraEditors.Repository.RepositoryItem>();
        public RibbonPage SelectedPage { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
        public bool TransparentEditors { get; set; }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Build();
        }

        /// <summary>Draws the pages once the control is shown: a tab per page, a ToolStrip run per group.</summary>
        public void Build()
        {
            if (m_built) return;
            m_built = true;
            if (ApplicationButtonDropDownControl != null)
            {
                var app = new ToolStripDropDownButton("File");
                BarItemMenu.Fill(app.DropDownItems, ApplicationButtonDropDownControl.ItemLinks);
                m_appBar.Items.Add(app);
            }
            foreach (var link in PageHeaderItemLinks)
                if (link.Item != null) m_appBar.Items.Add(RibbonItemView.Create(link.Item, this));
            foreach (var page in Pages)
            {
                var tab = new TabPage(page.Text) { Tag = page };
                var strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.Flow };
                foreach (var group in page.Groups)
                {
                    if (strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                    foreach (var link in group.ItemLinks)
                    {
                        if (link.Item == null) continue;
                        if (link.BeginGroup) strip.Items.Add(new ToolStripSeparator());
                        foreach (var view in RibbonItemView.CreateAll(link.Item, this)) strip.Items.Add(view);
                    }
                }
                tab.Controls.Add(strip);
                m_tabs.TabPages.Add(tab);
                if (page == SelectedPage) m_tabs.SelectedTab = tab;
            }
        }
    }

    /// <summary>ToolStrip views of bar items, kept in step with the items' state.</summary>
    internal static class RibbonItemView
    {
        public static IEnumerable<ToolStripItem> CreateAll(BarItem item, RibbonControl ribbon)
        {
            if (item is BarButtonGroup g)
            {
                foreach (var l in g.ItemLinks)
                    if (l.Item != null) yield return Create(l.Item, ribbon);
                yield break;
            }
            yield return Create(item, ribbon);
        }

        public static ToolStripItem Create(BarItem item, RibbonControl ribbon)
        {
            ToolStripItem view;
            switch (item)
            {
                case BarSubItem sub:
                    {
                        var dd = new ToolStripDropDownButton(item.Caption);
                        dd.DropDownItems.Add(new ToolStripMenuItem("..."));
                        dd.DropDownOpening += (s, e) =>
                        {
                            sub.OnPopup();
                            dd.DropDownItems.Clear();
                            BarItemMenu.Fill(dd.DropDownItems, sub.Links);
                        };
                        view = dd;
                        break;
                    }
                case BarButtonItem b when b.DropDownControl is GalleryDropDown gdd:
                    {
                        // The button opens the gallery; its first entry runs the item itself.
                        var dd = new ToolStripDropDownButton(item.Caption);
                        dd.DropDownOpening += (s, e) =>
                        {
                            gdd.OnPopup();
                            dd.DropDownItems.Clear();
                            var run = new ToolStripMenuItem(item.Caption.Length > 0 ? item.Caption : "\u25A0");
                            run.Click += (s2, e2) => item.PerformClick();
                            dd.DropDownItems.Add(run);
                            dd.DropDownItems.Add(new ToolStripSeparator());
                            GalleryMenu.Fill(dd.DropDownItems, gdd.Gallery);
                        };
                        dd.DropDownItems.Add(new ToolStripMenuItem("..."));
                        view = dd;
                        break;
                    }
                case BarButtonItem b when b.DropDownControl is PopupControlContainer pcc:
                    {
                        var btn = new ToolStripButton(item.Caption);
                        btn.Click += (s, e) => { item.PerformClick(); pcc.ShowPopup(ribbon.Manager, Control.MousePosition); };
                        view = btn;
                        break;
                    }
                case BarEditItem edit:
                    {
                        var box = new ToolStripComboBox { AutoSize = false, Width = 60 };
                        if (edit.Edit is XtraEditors.Repository.RepositoryItemComboBox cb) foreach (var o in cb.Items) box.Items.Add(o);
                        box.Text = Convert.ToString(edit.EditValue);
                        box.TextChanged += (s, e) => { if (box.Text != Convert.ToString(edit.EditValue)) edit.EditValue = box.Text; };
                        edit.Changed += (s, e) => { if (box.Text != Convert.ToString(edit.EditValue)) box.Text = Convert.ToString(edit.EditValue); };
                        view = box;
                        break;
                    }
                case RibbonGalleryBarItem gal:
                    {
                        var box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 140 };
                        box.DropDown += (s, e) =>
                        {
                            box.Items.Clear();
                            foreach (var it in gal.Gallery.Groups.SelectMany(gr => gr.Items)) box.Items.Add(it);
                        };
                        box.SelectedIndexChanged += (s, e) => { if (box.SelectedItem is GalleryItem gi) gal.Gallery.PerformItemClick(gi); };
                        view = box;
                        break;
                    }
                case BarStaticItem st:
                    view = new ToolStripLabel(item.Caption);
                    break;
                default:
                    {
                        var btn = new ToolStripButton(item.Caption);
                        btn.Click += (s, e) => item.PerformClick();
                        view = btn;
                        break;
                    }
            }
            view.Enabled = item.Enabled;
            view.ToolTipText = item.Hint;
            view.Tag = item;
            var img = ribbon.Images?.GetImage(item.ImageIndex);
            if (img != null) view.Image = img;
            item.Changed += (s, e) =>
            {
                view.Enabled = item.Enabled;
                if (!(view is ToolStripComboBox)) view.Text = item.Caption;
                if (view is ToolStripButton tb && item is BarButtonItem bb) tb.Checked = bb.Down;
            };
            if (view is ToolStripButton tb0 && item is BarButtonItem bb0) tb0.Checked = bb0.Down;
            return view;
        }
    }

    internal static class GalleryMenu
    {
        public static void Fill(ToolStripItemCollection items, Gallery.BaseGallery gallery)
        {
            foreach (var group in gallery.Groups)
                foreach (var it in group.Items)
                {
                    // The gallery draws each item (its custom-draw handlers included) into the entry's picture.
                    var pic = new Bitmap(180, 24);
                    using (var g = Graphics.FromImage(pic)) { g.Clear(SystemColors.Menu); gallery.DrawItem(g, it, new Rectangle(0, 0, pic.Width, pic.Height)); }
                    var mi = new ToolStripMenuItem("") { Checked = it.Checked, Image = pic, ToolTipText = it.Caption, ImageScaling = ToolStripItemImageScaling.None };
                    var item = it;
                    mi.Click += (s, e) => gallery.PerformItemClick(item);
                    items.Add(mi);
                }
        }
    }

    public class GalleryItem
    {
        public string Caption { get; set; } = "";
        public string Description { get; set; } = "";
        public string Hint { get; set; } = "";
        public Image Image { get; set; }
        public Image HoverImage { get; set; }
        public object Tag { get; set; }
        public bool Checked { get; set; }
        public override string ToString() => Caption;
    }

    public class GalleryItemGroup
    {
        public string Caption { get; set; } = "";
        public List<GalleryItem> Items { get; } = new List<GalleryItem>();
    }

    public delegate void GalleryItemClickEventHandler(object sender, GalleryItemClickEventArgs e);

    public class GalleryItemClickEventArgs : EventArgs
    {
        public GalleryItem Item { get; }
        public Gallery.BaseGallery Gallery { get; }
        public GalleryItemClickEventArgs(Gallery.BaseGallery gallery, GalleryItem item) { Gallery = gallery; Item = item; }
    }

    public delegate void GalleryItemCustomDrawEventHandler(object sender, GalleryItemCustomDrawEventArgs e);

    public class GalleryItemCustomDrawEventArgs : EventArgs
    {
        public GalleryItem Item { get; }
        public object ItemInfo { get; }
        public Utils.Drawing.GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
        public bool Handled { get; set; }
        public GalleryItemCustomDrawEventArgs(Utils.Drawing.GraphicsCache cache, ViewInfo.GalleryItemViewInfo info, Rectangle bounds)
        {
            Cache = cache; ItemInfo = info; Item = info.Item; Bounds = bounds;
        }
    }

    public class GalleryDropDown : Component, ISupportInitialize
    {
        public GalleryDropDown() { }
        public GalleryDropDown(IContainer container) { container?.Add(this); }

        public Gallery.GalleryControlGallery Gallery { get; } = new Gallery.GalleryControlGallery();
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public RibbonControl Ribbon { get; set; }
        public string Name { get; set; }
        public event EventHandler Popup;

        public void OnPopup() { Popup?.Invoke(this, EventArgs.Empty); }
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraBars.Ribbon.Gallery
{
    public class GalleryAppearance
    {
        public Utils.AppearanceObject ItemCaption { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject ItemDescription { get; } = new Utils.AppearanceObject();
    }

    public class BaseGallery
    {
        public List<GalleryItemGroup> Groups { get; } = new List<GalleryItemGroup>();
        public GalleryAppearance Appearance { get; } = new GalleryAppearance();
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        public string FilterCaption { get; set; }
        public bool FixedImageSize { get; set; }
        public Size ImageSize { get; set; }
        public Utils.Locations ItemImageLocation { get; set; }
        public bool ShowGroupCaption { get; set; }
        public bool ShowItemText { get; set; }
        public bool AllowHoverImages { get; set; }
        public GallerySizeMode SizeMode { get; set; }

        public event GalleryItemClickEventHandler ItemClick;
        public event GalleryItemCustomDrawEventHandler CustomDrawItemImage;
        public event GalleryItemCustomDrawEventHandler CustomDrawItemText;

        /// <summary>The item last scrolled into view.</summary>
        public GalleryItem VisibleItem { get; private set; }

        public void MakeVisible(GalleryItem item) { VisibleItem = item; }

        public void PerformItemClick(GalleryItem item) { ItemClick?.Invoke(this, new GalleryItemClickEventArgs(this, item)); }

        /// <summary>Draws one item (image square, then caption and description), letting the custom-draw handlers take over.</summary>
        public void DrawItem(Graphics g, GalleryItem item, Rectangle bounds)
        {
            using (var cache = new Utils.Drawing.GraphicsCache(g))
            {
                var imageRect = new Rectangle(bounds.X, bounds.Y, bounds.Height, bounds.Height);
                var info = new ViewInfo.GalleryItemViewInfo(item, Appearance,
                    new Rectangle(imageRect.Right + 2, bounds.Y, bounds.Width - imageRect.Width - 2, bounds.Height / 2),
                    new Rectangle(imageRect.Right + 2, bounds.Y + bounds.Height / 2, bounds.Width - imageRect.Width - 2, bounds.Height / 2));
                var e = new GalleryItemCustomDrawEventArgs(cache, info, imageRect);
                CustomDrawItemImage?.Invoke(this, e);
                if (!e.Handled && item.Image != null) g.DrawImage(item.Image, imageRect);
                var t = new GalleryItemCustomDrawEventArgs(cache, info, bounds);
                CustomDrawItemText?.Invoke(this, t);
                if (!t.Handled) Appearance.ItemCaption.DrawString(cache, item.Caption, info.CaptionBounds);
            }
        }
    }

    public class InRibbonGallery : BaseGallery { }
    public class GalleryControlGallery : BaseGallery { }
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
    public class GalleryItemViewInfo
    {
        public GalleryItem Item { get; }
        public Gallery.GalleryAppearance PaintAppearance { get; }
        public Rectangle CaptionBounds { get; }
        public Rectangle DescriptionBounds { get; }
        public GalleryItemViewInfo(GalleryItem item, Gallery.GalleryAppearance appearance, Rectangle caption, Rectangle description)
        {
            Item = item; PaintAppearance = appearance; CaptionBounds = caption; DescriptionBounds = description;
        }
    }
}
