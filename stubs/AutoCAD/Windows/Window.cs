// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class Window
    {
        public Window() { }
        public virtual System.Windows.Point DeviceIndependentLocation { get; set; }
        public virtual System.Windows.Size DeviceIndependentSize { get; set; }
        public virtual void Focus() { }
        public virtual System.IntPtr Handle { get; set; }
        public virtual System.Drawing.Point Location { get; set; }
        public virtual System.Drawing.Size Size { get; set; }
        public virtual string Text { get; set; }
        public virtual bool Visible { get; set; }
        public virtual int WindowState { get; set; }
    }
}
