// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class ColorDialog
    {
        public ColorDialog() { }
        public virtual Autodesk.AutoCAD.Colors.Color Color { get; set; }
        public virtual bool IncludeByBlockByLayer { get; set; }
        public virtual void SetDialogTabs() { }
        public virtual System.Windows.Forms.DialogResult ShowDialog() { return default; }
        public virtual System.Nullable<bool> ShowModal() { return default; }
    }
}
