using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Scelta di una cartella: ShowDialog restituisce true se l'utente ne ha scelta una
    /// (ResultPath), false se ha annullato.
    /// </summary>
    public class FolderPicker
    {
        public string InputPath { get; set; }
        public string Title { get; set; }
        public string ResultPath { get; private set; }

        public bool? ShowDialog(IWin32Window owner = null)
        {
            using (var cDlg = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(Title)) cDlg.Description = Title;
                if (!string.IsNullOrEmpty(InputPath)) cDlg.SelectedPath = InputPath;
                DialogResult eRes = owner == null ? cDlg.ShowDialog() : cDlg.ShowDialog(owner);
                if (eRes != DialogResult.OK)
                    return false;
                ResultPath = cDlg.SelectedPath;
                return true;
            }
        }
    }
}
