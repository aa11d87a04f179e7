// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class FaceRecord : Autodesk.AutoCAD.DatabaseServices.Vertex
    {
        public FaceRecord() { }
        public virtual short GetVertexAt(int index) { return default; }
    }
}
