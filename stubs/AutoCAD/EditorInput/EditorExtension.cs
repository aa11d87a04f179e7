// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.EditorInput
{
    public static partial class EditorExtension
    {
        public static System.IDisposable StartUserInteraction(this Autodesk.AutoCAD.EditorInput.Editor editor, System.Windows.Forms.Form form) => editor.StartUserInteraction(form);
    }
}
