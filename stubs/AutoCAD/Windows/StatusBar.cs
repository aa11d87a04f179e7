// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class StatusBar
    {
        public StatusBar() { }
        public virtual Autodesk.AutoCAD.Windows.PaneCollection Panes { get; set; }
        public virtual Autodesk.AutoCAD.Windows.TrayItemCollection TrayItems { get; set; }
        public virtual void Update() { }
    }
}
