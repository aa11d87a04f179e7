using System;
using System.IO;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Punti
{
    /// <summary>
    /// Impostazioni della mesh da nuvola di punti: il file della nuvola (las/laz o quello già
    /// scritto dal chiamante) e la qualità della mesh, che resta per le creazioni successive.
    /// </summary>
    public partial class AnpMeshPresetsDlg : AnpBaseDlg
    {
        /// <summary>
        /// Qualità scelta: 0 bassa, 1 media, 2 alta.
        /// </summary>
        public static int Preset { get; private set; } = 1;

        public AnpMeshPresetsDlg()
            : this(string.Empty)
        {
        }

        public AnpMeshPresetsDlg(string csCloudFile)
        {
            InitializeComponent();
            m_txtFile.Text = csCloudFile ?? string.Empty;
            m_cmbPreset.SelectedIndex = Preset;
        }

        /// <summary>
        /// File della nuvola da cui creare la mesh.
        /// </summary>
        public string FileLasPath
        {
            get { return m_txtFile.Text; }
        }

        private void m_btnFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog cDlg = new OpenFileDialog())
            {
                cDlg.Filter = "Nuvola di punti (*.las;*.laz)|*.las;*.laz|Tutti i file (*.*)|*.*";
                if (cDlg.ShowDialog(this) == DialogResult.OK)
                    m_txtFile.Text = cDlg.FileName;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (!File.Exists(FileLasPath))
            {
                MessageBox.Show(this, "Scegliere il file della nuvola di punti", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Preset = m_cmbPreset.SelectedIndex;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
