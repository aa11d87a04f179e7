// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class PointMonitorEventArgs
    {
        public PointMonitorEventArgs() { }
        public virtual void AppendToolTipText() { }
        public virtual Autodesk.AutoCAD.EditorInput.InputPointContext Context { get; set; }
    }
}
