// Stand-in for FolderSelectDialog (FolderSelect): the members 017_ZenriTra calls, written from its callers.
using System.Windows.Forms;

namespace FolderSelect
{
    /// <summary>
    /// Asks for a folder; ShowDialog is true when one was chosen, and FileName is its path.
    /// </summary>
    public class FolderSelectDialog
    {
        public string InitialDirectory { get; set; }
        public string Title { get; set; }
        public string FileName { get; private set; } = string.Empty;

        public bool ShowDialog()
        {
            return ShowDialog(null);
        }

        public bool ShowDialog(IWin32Window owner)
        {
            using (var cDlg = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(Title)) cDlg.Description = Title;
                if (!string.IsNullOrEmpty(InitialDirectory)) cDlg.SelectedPath = InitialDirectory;
                DialogResult eRes = owner == null ? cDlg.ShowDialog() : cDlg.ShowDialog(owner);
                if (eRes != DialogResult.OK) return false;
                FileName = cDlg.SelectedPath;
                return true;
            }
        }
    }
}
