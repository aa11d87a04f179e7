// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Runtime
{
    public partial class ProgressMeter : Autodesk.AutoCAD.Runtime.RXObject
    {
        public ProgressMeter() { }
        public virtual void MeterProgress() { }
        public virtual void SetLimit(int index) { }
        public virtual void Start(string name) { }
        public virtual void Stop() { }
    }
}
