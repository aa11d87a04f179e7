// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class OpenFileDialog
    {
        public OpenFileDialog() { }
        public OpenFileDialog(string title, string defaultName, string extension, string dialogName, object flags) { }
        public virtual string Filename { get; set; }
        public virtual object GetFilenames() { return default; }
        public static object OpenFileDialogFlags { get; set; }
        public virtual System.Windows.Forms.DialogResult ShowDialog() { return default; }
    }
}
