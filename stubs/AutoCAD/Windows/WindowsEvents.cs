// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class PaletteActivatedEventArgs
    {
        public PaletteActivatedEventArgs() { }
        public virtual Autodesk.AutoCAD.Windows.Palette Activated { get; set; }
    }

    public partial class PalettePersistEventArgs
    {
        public PalettePersistEventArgs() { }
        public virtual Autodesk.AutoCAD.ApplicationServices.IConfigurationSection ConfigurationSection { get; set; }
    }

    public delegate void PalettePersistEventHandler(object sender, Autodesk.AutoCAD.Windows.PalettePersistEventArgs e);

    public partial class PaletteSetStateEventArgs
    {
        public PaletteSetStateEventArgs() { }
        public virtual Autodesk.AutoCAD.Windows.StateEventIndex NewState { get; set; }
    }
}
