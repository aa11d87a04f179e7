// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// AutoCAD's file dialog, shown as a Windows Forms open dialog: the title, one filter entry per extension of the
    /// semicolon-separated list, the default name (a folder with DefaultIsFolder); Filename is the chosen file.
    /// </summary>
    public partial class OpenFileDialog
    {
        private readonly string title = "", defaultName = "", extension = "";
        private readonly OpenFileDialogFlags flags;

        public OpenFileDialog() { }
        public OpenFileDialog(string title, string defaultName, string extension, string dialogName, Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags flags)
        {
            this.title = title ?? ""; this.defaultName = defaultName ?? ""; this.extension = extension ?? ""; this.flags = flags;
        }
        public virtual string Filename { get; set; }
        public virtual object GetFilenames() { return default; }
        [System.Flags]
        public enum OpenFileDialogFlags
        {
            DefaultIsFolder = 0x2,
        }
        public virtual System.Windows.Forms.DialogResult ShowDialog()
        {
            using (var dlg = new System.Windows.Forms.OpenFileDialog { Title = title })
            {
                string[] exts = extension.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (exts.Length > 0) dlg.Filter = string.Join("|", System.Array.ConvertAll(exts, e => e.Trim() + " (*." + e.Trim() + ")|*." + e.Trim()));
                if ((flags & OpenFileDialogFlags.DefaultIsFolder) != 0) dlg.InitialDirectory = defaultName; else dlg.FileName = defaultName;
                System.Windows.Forms.DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK) Filename = dlg.FileName;
                return result;
            }
        }
    }
}
