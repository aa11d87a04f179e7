// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class DocumentWindowCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.ApplicationServices.DocumentWindow>
    {
        public DocumentWindowCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.ApplicationServices.DocumentWindow> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.ApplicationServices.DocumentWindow>)System.Array.Empty<Autodesk.AutoCAD.ApplicationServices.DocumentWindow>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
