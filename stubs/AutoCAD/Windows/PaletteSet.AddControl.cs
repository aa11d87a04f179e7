// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.Windows
{
    public partial class PaletteSet
    {
        /// <summary>Adds any control as a palette: a UserControl goes in as it is, another control is docked
        /// in a UserControl that holds it.</summary>
        public virtual Palette Add(string name, System.Windows.Forms.Control control)
        {
            if (control is System.Windows.Forms.UserControl userControl)
                return Add(name, userControl);
            var holder = new System.Windows.Forms.UserControl { Dock = System.Windows.Forms.DockStyle.Fill };
            control.Dock = System.Windows.Forms.DockStyle.Fill;
            holder.Controls.Add(control);
            return Add(name, holder);
        }
    }
}
