using System;
using System.IO;
using System.Windows.Forms;

namespace Melbelix.RTK
{
    /// <summary>
    /// Host helpers of the PPK control: its working folders and the message boxes.
    /// </summary>
    public static class Program
    {
        /// <summary>Data folder of the PPK processing (logs, temporary extractions).</summary>
        public static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Melbelix Group", "Melbelix.RTK");

        public static string LogFolder => Path.Combine(DataFolder, "Logs");

        public static string TempFolder => Path.Combine(DataFolder, "Temp");

        public static void CreateDirectories()
        {
            Directory.CreateDirectory(LogFolder);
            Directory.CreateDirectory(TempFolder);
        }

        public static void ShowErrorBox(string csMessage)
        {
            MessageBox.Show(csMessage, "Melbelix RTK", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowInfoBox(string csMessage)
        {
            MessageBox.Show(csMessage, "Melbelix RTK", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
