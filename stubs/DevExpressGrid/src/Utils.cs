// Stand-in for DevExpress.Utils (AppearanceObject) and DevExpress.Utils.Menu (DXMenuItem, DXMenuCheckItem,
// DXPopupMenu): the members 039_ANTarTreeCtrl calls, shown through Windows Forms menus.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Colours a cell takes when it is drawn.</summary>
    public class AppearanceObject
    {
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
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
