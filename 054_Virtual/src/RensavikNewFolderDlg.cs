using System;
using System.IO;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Crea una nuova cartella nella cartella data (libreria blocchi o alberi).
    /// </summary>
    public class RensavikNewFolderDlg : Form
    {
        private string m_csParentFolder;
        private TextBox m_cTxtName;

        public RensavikNewFolderDlg(string csParentFolder)
        {
            m_csParentFolder = csParentFolder;
            InitializeComponent();
        }

        /// <summary>Il percorso della cartella creata (vuoto finche' non e' creata).</summary>
        public string FolderPath = "";

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string csName = m_cTxtName.Text.Trim();
            if (csName == "" || csName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            string csPath = Path.Combine(m_csParentFolder, csName);
            if (Directory.Exists(csPath))
            {
                MessageBox.Show(RensavikCustomResource.msgFolderExist, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            Directory.CreateDirectory(csPath);
            FolderPath = csPath;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            RensavikDlgLayout.SetupDialog(this, "Real3D", 360, 90);
            TableLayoutPanel cGrid = RensavikDlgLayout.CreateGrid(this);
            m_cTxtName = RensavikDlgLayout.AddRow(cGrid, "Nome cartella", new TextBox());
            RensavikDlgLayout.AddButtons(this, new EventHandler(m_btnOk_Click));
        }
    }
}
