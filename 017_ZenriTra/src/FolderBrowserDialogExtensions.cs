using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// FolderBrowserDialog.UseDescriptionForTitle (.NET Core 3+), which the .NET Framework dialog
    /// lacks: that dialog has no title of its own and always shows the Description inside, so
    /// the flag is only kept per dialog and read back.
    /// </summary>
    static class FolderBrowserDialogExtensions
    {
        private static readonly ConditionalWeakTable<FolderBrowserDialog, StrongBox<bool>> s_cFlags = new ConditionalWeakTable<FolderBrowserDialog, StrongBox<bool>>();

        extension(FolderBrowserDialog cDlg)
        {
            public bool UseDescriptionForTitle
            {
                get => s_cFlags.TryGetValue(cDlg, out StrongBox<bool> b) && b.Value;
                set => s_cFlags.GetValue(cDlg, _ => new StrongBox<bool>()).Value = value;
            }
        }
    }
}
