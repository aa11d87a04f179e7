// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class OpenFileDialog
    {
        public OpenFileDialog() { }
        public OpenFileDialog(string title, string defaultName, string extension, string dialogName, Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags flags) { }
        public virtual string Filename { get; set; }
        public virtual object GetFilenames() { return default; }
        [System.Flags]
        public enum OpenFileDialogFlags
        {
            DefaultIsFolder = 0x2,
        }
        public virtual System.Windows.Forms.DialogResult ShowDialog() { return default; }
    }
}
