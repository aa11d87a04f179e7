// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class LayerStateManager : Autodesk.AutoCAD.Runtime.RXObject
    {
        public LayerStateManager() { }
        public virtual void DeleteLayerState(string name) { }
        public virtual bool HasLayerState(string name) { return default; }
        public virtual void SaveLayerState(string name, Autodesk.AutoCAD.DatabaseServices.LayerStateMasks layerStateMasks, Autodesk.AutoCAD.DatabaseServices.ObjectId objectId) { }
    }
}
