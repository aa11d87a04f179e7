// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A layer: colour, linetype, lineweight and the on/frozen/locked states.</summary>
    public partial class LayerTableRecord : SymbolTableRecord
    {
        public LayerTableRecord() { }

        public Colors.Color Color { get; set; } = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, 7);
        public string Description { get; set; } = "";
        public bool IsFrozen { get; set; }
        public bool IsHidden { get; set; }
        public bool IsLocked { get; set; }
        public bool IsOff { get; set; }
        public bool IsPlottable { get; set; } = true;
        public bool IsUsed => true;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public ObjectId LinetypeObjectId { get; set; }
        public ObjectId MaterialId { get; set; }
        public string PlotStyleName { get; set; } = "Normal";
        public Colors.Transparency Transparency { get; set; }
        public bool ViewportVisibilityDefault { get; set; }
        public void GenerateUsageData() { }

        internal override void OnAddedToDatabase()
        {
            if (LinetypeObjectId.IsNull) LinetypeObjectId = Database.ContinuousLinetype;
        }
    }
}
