using System.Collections.Generic;
using System.Windows;

namespace Norrimex
{
    /// <summary>
    /// classe di AnDocfaFilesOutDlg: la cartella e i file DXF (uno per scheda) scritti
    /// dall'esportazione delle planimetrie.
    /// </summary>
    public partial class AnDocfaFilesOutDlg : Window
    {
        public AnDocfaFilesOutDlg(string csFolder, List<AnData> cFiles)
        {
            InitializeComponent();
            m_lblFolder.Content = "Cartella: " + csFolder;
            foreach (AnData cFile in cFiles)
                m_lstFiles.Items.Add(cFile.Name + ".dxf");
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
