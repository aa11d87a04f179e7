// Stand-in for DevExpress.XtraBars: bar items, their links, popup menus and containers, categories.
// Items keep their state (caption, enabled, down) and raise ItemClick; RibbonControl draws them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public BarItem Item { get; }
        public BarItemLink Link { get; }
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
    }

    /// <summary>Category of bar items; made from its name (e.g. in resources).</summary>
    [TypeConverter(typeof(BarManagerCategoryConverter))]
    public class BarManagerCategory
    {
        public string Name { get; set; }
        public Guid Guid { get; set; }
        public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
        public override string ToString() => Name;
    }

    /// <summary>Reads "name" or "name|guid".</summary>
    public class BarManagerCategoryConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string s)) return base.ConvertFrom(context, culture, value);
            string[] parts = s.Split('|');
            return new BarManagerCategory(parts[0], parts.Length > 1 ? new Guid(parts[1]) : Guid.Empty);
        }
    }

    public class BarManager
    {
        public List<BarManagerCategory> Categories { get; } = new List<BarManagerCategory>();
    }

    public abstract class BarItem : Component
    {
        string m_caption = "";
        bool m_enabled = true;

        /// <summary>Raised when a shown property changes, so views can redraw the item.</summary>
        public event EventHandler Changed;
        public event ItemClickEventHandler ItemClick;

        public string Caption { get { return m_caption; } set { m_caption = value ?? ""; OnChanged(); } }
        public bool Enabled { get { return m_enabled; } set { m_enabled = value; OnChanged(); } }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Hint { get; set; }
        public Guid CategoryGuid { get; set; }
        public int ImageIndex { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;
        public Ribbon.RibbonItemStyles RibbonStyle { get; set; }

        protected void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        /// <summary>Runs the item's command as a click on it does.</summary>
        public virtual void PerformClick()
        {
            if (m_enabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this, null));
        }
    }

    public class BarButtonItem : BarItem
    {
        bool m_down;
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        public object DropDownControl { get; set; }
        public bool Down { get { return m_down; } set { m_down = value; OnChanged(); } }

        /// <summary>A check button flips its Down state before its ItemClick.</summary>
        public override void PerformClick()
        {
            if (!Enabled) return;
            if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown) Down = !Down;
            base.PerformClick();
        }
    }

    public class BarStaticItem : BarItem
    {
        public StringAlignment TextAlignment { get; set; }
    }

    public class BarEditItem : BarItem
    {
        object m_value;
        public XtraEditors.Repository.RepositoryItem Edit { get; set; }
        public event EventHandler EditValueChanged;
        public object EditValue
        {
            get { return m_value; }
            set { if (Equals(m_value, value)) return; m_value = value; OnChanged(); EditValueChanged?.Invoke(this, EventArgs.Empty); Edit?.RaiseEditValueChanged(this); }
        }
    }

    public class BarSubItem : BarItem
    {
        public event EventHandler Popup;
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        /// <summary>The links shown in the submenu: persisted ones first, then added ones.</summary>
        public IEnumerable<BarItemLink> Links
        {
            get
            {
                foreach (var p in LinksPersistInfo) yield return new BarItemLink(p.Item, p.BeginGroup);
                foreach (var l in ItemLinks) yield return l;
            }
        }

        /// <summary>Raised just before the submenu opens.</summary>
        public void OnPopup() { Popup?.Invoke(this, EventArgs.Empty); }
    }

    public class BarButtonGroup : BarItem
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonGalleryBarItem : BarItem
    {
        public Ribbon.Gallery.InRibbonGallery Gallery { get; } = new Ribbon.Gallery.InRibbonGallery();
        public Ribbon.GalleryDropDown GalleryDropDown { get; set; }
    }

    public class BarItemLink
    {
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public string KeyTip { get; set; }
        public BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        public BarItemLink Add(BarItem item) => Add(item, false);
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var l = new BarItemLink(item, beginGroup);
            base.Add(l);
            return l;
        }
        public BarItemLink Add(BarItem item, bool beginGroup, string keyTip)
        {
            var l = Add(item, beginGroup);
            l.KeyTip = keyTip;
            return l;
        }
        public BarItemLink Add(BarItem item, string keyTip) => Add(item, false, keyTip);
    }

    public class LinkPersistInfo
    {
        public BarItem Item { get; }
        public bool BeginGroup { get; }
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
    }

    public class LinksInfo : List<LinkPersistInfo>
    {
    }

    /// <summary>Context menu of bar items, shown as a ContextMenuStrip.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu() { }
        public PopupMenu(IContainer container) { container?.Add(this); }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public Ribbon.RibbonControl Ribbon { get; set; }
        public string Name { get; set; }

        /// <summary>Shows the menu at the mouse position.</summary>
        public void ShowPopup(Point point)
        {
            var menu = new ContextMenuStrip();
            BarItemMenu.Fill(menu.Items, ItemLinks);
            menu.Show(Control.MousePosition);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel of controls shown as a drop-down.</summary>
    public class PopupControlContainer : Panel, ISupportInitialize
    {
        public PopupControlContainer() { Visible = false; }
        public PopupControlContainer(IContainer container) : this() { container?.Add(this); }

        public Ribbon.RibbonControl Ribbon { get; set; }
        public new XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public void ShowPopup(BarManager manager, Point screenPoint)
        {
            Parent?.Controls.Remove(this);
            Visible = true;
            var host = new ToolStripControlHost(this) { AutoSize = false, Size = Size };
            var drop = new ToolStripDropDown();
            drop.Items.Add(host);
            drop.Closed += (s, e) => drop.Items.Remove(host);
            drop.Show(screenPoint);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Builds ToolStrip menu items for bar item links; clicking runs the item.</summary>
    internal static class BarItemMenu
    {
        public static void Fill(ToolStripItemCollection items, IEnumerable<BarItemLink> links)
        {
            foreach (var link in links)
            {
                if (link.Item == null) continue;
                if (link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(Create(link.Item));
            }
        }

        public static ToolStripMenuItem Create(BarItem item)
        {
            var mi = new ToolStripMenuItem(item.Caption) { Enabled = item.Enabled, Tag = item };
            if (item is BarButtonItem b) mi.Checked = b.Down;
            if (item is BarSubItem sub)
            {
                mi.DropDownItems.Add(new ToolStripMenuItem("..."));
                mi.DropDownOpening += (s, e) =>
                {
                    sub.OnPopup();
                    mi.DropDownItems.Clear();
                    Fill(mi.DropDownItems, sub.Links);
                };
            }
            else
                mi.Click += (s, e) => item.PerformClick();
            return mi;
        }
    }
}
