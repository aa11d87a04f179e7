// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class PaletteSet : Autodesk.AutoCAD.Windows.Window, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Windows.Palette>, System.IDisposable
    {
        public PaletteSet() { }
        public PaletteSet(string name, System.Guid guid) { }
        public PaletteSet(string name, string name1, System.Guid guid) { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.Windows.Palette> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Windows.Palette>)System.Array.Empty<Autodesk.AutoCAD.Windows.Palette>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual void Dispose() { }
        public virtual void Activate(int index) { }
        public virtual Autodesk.AutoCAD.Windows.Palette Add(string name, System.Windows.Forms.UserControl userControl) { return default; }
        public virtual Autodesk.AutoCAD.Windows.Palette Add(string name, System.Windows.Forms.Integration.ElementHost elementHost) { return default; }
        public virtual Autodesk.AutoCAD.Windows.Palette AddVisual() { return default; }
        public virtual bool Anchored { get; set; }
        public virtual bool AutoRollUp { get; set; }
        public virtual void Close() { }
        public virtual int Count { get; set; }
        public virtual Autodesk.AutoCAD.Windows.DockSides Dock { get; set; }
        public virtual Autodesk.AutoCAD.Windows.DockSides DockEnabled { get; set; }
        public virtual void Focus() { }
        public virtual System.IntPtr Handle { get; set; }
        public virtual System.Drawing.Icon Icon { get; set; }
        public virtual bool KeepFocus { get; set; }
        public event Autodesk.AutoCAD.Windows.PalettePersistEventHandler Load;
        public virtual System.Drawing.Point Location { get; set; }
        public virtual System.Drawing.Size MinimumSize { get; set; }
        public virtual string Name { get; set; }
        public virtual int Opacity { get; set; }
        public event System.EventHandler<Autodesk.AutoCAD.Windows.PaletteActivatedEventArgs> PaletteActivated;
        public virtual void Remove(int index) { }
        public virtual bool RolledUp { get; set; }
        public event Autodesk.AutoCAD.Windows.PalettePersistEventHandler Save;
        public virtual void SetLocation() { }
        public virtual void SetSize() { }
        public virtual System.Drawing.Size Size { get; set; }
        public event System.EventHandler<Autodesk.AutoCAD.Windows.PaletteSetStateEventArgs> StateChanged;
        public virtual Autodesk.AutoCAD.Windows.PaletteSetStyles Style { get; set; }
        public virtual string Text { get; set; }
        public virtual bool Visible { get; set; }
        public virtual object Visual { get; set; }
        public virtual Autodesk.AutoCAD.Windows.Palette this[int index] { get => default; set { } }
    }
}
