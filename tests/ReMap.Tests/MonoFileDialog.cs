using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Scientific.Tests
{
    /// <summary>Answers Mono's own file dialog as a user does: the path typed in its file box, then its Open/Save button.
    /// Mono opens the next file dialog in the folder last chosen and draws thumbnails of the pictures there on a worker
    /// thread that races the window's painting (GDI+ errors) and deadlocks its closing; so before the first dialog and
    /// after each answer the next dialog is pointed at an empty folder. Linked by the test projects that drive file dialogs.</summary>
    internal static class MonoFileDialog
    {
        private static readonly string s_csEmptyFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scientific_tests_file_dialogs")).FullName;

        public static void Answer(Form cDialogForm, string csPath)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var cDialog = (FileDialog)cDialogForm.GetType().GetField("owner", flags).GetValue(cDialogForm);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(cDialog)).Text = csPath;
            ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(cDialog)).PerformClick();
            StartInEmptyFolder();
        }

        /// <summary>The next file dialog opens in the empty folder (called before a driver's first dialog too).</summary>
        public static void StartInEmptyFolder()
        {
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig")
                .GetMethod("SetValue", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new object[] { "FileDialog", "LastFolder", s_csEmptyFolder });
        }
    }
}
