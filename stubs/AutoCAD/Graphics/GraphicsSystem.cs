// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.GraphicsSystem
{
    public partial class Device : System.IDisposable
    {
        public Device() { }
        public virtual void Dispose() { }
        public virtual void Add(Autodesk.AutoCAD.GraphicsSystem.View view) { view.device = this; }
        public virtual System.Drawing.Color BackgroundColor { get; set; }
        public virtual object DeviceRenderType { get; set; }
        public virtual void Erase(Autodesk.AutoCAD.GraphicsSystem.View view) { }
        public virtual void OnSize(System.Drawing.Size size) { }
        public virtual void Update() { }
    }

    public partial class GraphicsKernel
    {
        public GraphicsKernel() { }
    }

    public partial class KernelDescriptor
    {
        public KernelDescriptor() { }
        public virtual void AddRequirement() { }
        public virtual void addRequirement(object value) { }
    }

    public partial class Manager
    {
        public Manager() { }
        public static Autodesk.AutoCAD.GraphicsSystem.GraphicsKernel AcquireGraphicsKernel(Autodesk.AutoCAD.GraphicsSystem.KernelDescriptor kernelDescriptor) { return default; }
        public virtual Autodesk.AutoCAD.GraphicsSystem.Device CreateAutoCADDevice() { return default; }
        public virtual Autodesk.AutoCAD.GraphicsSystem.Model CreateAutoCADModel(Autodesk.AutoCAD.GraphicsSystem.GraphicsKernel graphicsKernel) { return default; }
        /// <summary>An off-screen device; it renders nothing (there is no renderer here), see View.GetSnapshot.</summary>
        public virtual Autodesk.AutoCAD.GraphicsSystem.Device CreateAutoCADOffScreenDevice(Autodesk.AutoCAD.GraphicsSystem.GraphicsKernel graphicsKernel) { return new Device(); }
        public virtual Autodesk.AutoCAD.GraphicsSystem.View CreateAutoCADOffScreenView() { return default; }
        public virtual Autodesk.AutoCAD.GraphicsSystem.View CreateAutoCADView() { return default; }
        public virtual System.Windows.Size DeviceIndependentDisplaySize { get; set; }
        public virtual Autodesk.AutoCAD.GraphicsSystem.View GetCurrentAcGsView(int index) { return default; }
        public virtual System.Guid GetGUID() { return default; }
        public virtual Autodesk.AutoCAD.GraphicsSystem.View ObtainAcGsView { get; set; }
        public static void ReleaseGraphicsKernel(Autodesk.AutoCAD.GraphicsSystem.GraphicsKernel graphicsKernel) { }
        public virtual void SetViewFromViewport(Autodesk.AutoCAD.GraphicsSystem.View view, int index) { }
    }

    public partial class Model : System.IDisposable
    {
        public Model() { }
        public virtual void Dispose() { }
        public virtual void Invalidate() { }
    }

    public partial class View : System.IDisposable
    {
        public View() { }
        internal Device device;
        public virtual void Dispose() { }
        public virtual bool Add(Autodesk.AutoCAD.GraphicsInterface.Drawable drawable, Autodesk.AutoCAD.GraphicsSystem.Model model) { return default; }
        public virtual bool Erase() { return default; }
        public virtual void EraseAll() { }
        public virtual double FieldHeight { get; set; }
        public virtual double FieldWidth { get; set; }
        /// <summary>A blank image of the asked size in the background colour of the view's device (nothing is drawn).</summary>
        public virtual System.Drawing.Bitmap GetSnapshot(System.Drawing.Rectangle rectangle)
        {
            var bitmap = new System.Drawing.Bitmap(rectangle.Width, rectangle.Height);
            using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(device?.BackgroundColor ?? System.Drawing.Color.White);
            return bitmap;
        }
        public virtual void Invalidate() { }
        public virtual int Mode { get; set; }
        public virtual void Orbit() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Position { get; set; }
        public virtual void SetView(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Point3d point3d1, Autodesk.AutoCAD.Geometry.Vector3d vector3d, double value, double value4) { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Target { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d UpVector { get; set; }
        public virtual void Update() { }
        public virtual Autodesk.AutoCAD.GraphicsInterface.VisualStyle VisualStyle { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Matrix3d WorldToDeviceMatrix { get; set; }
        public virtual void Zoom(double value) { }
        public virtual void ZoomExtents(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Point3d point3d1) { }
    }
}
