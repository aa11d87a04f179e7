using System;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Configurazione di Real3D: lingua, livello di dettaglio dei blocchi, altezze casuali degli
    /// alberi e parametri di navigazione, salvati nelle impostazioni utente.
    /// </summary>
    public class RensavikConfigurationDlg : Form
    {
        private ComboBox m_cCmbLanguage;
        private ComboBox m_cCmbBlocksLevel;
        private NumericUpDown m_cNumTreeHmin;
        private NumericUpDown m_cNumTreeHmax;
        private NumericUpDown m_cNumSpeed;
        private NumericUpDown m_cNumNearClip;
        private NumericUpDown m_cNumFarClip;

        private static readonly string[] m_acsLanguages = { "it-IT", "en-US", "es-ES" };

        public RensavikConfigurationDlg()
        {
            InitializeComponent();
            Properties.Settings cSettings = Properties.Settings.Default;
            m_cCmbLanguage.SelectedIndex = Math.Max(0, Array.IndexOf(m_acsLanguages, cSettings.g_csCurrentCulture));
            m_cCmbBlocksLevel.SelectedItem = string.IsNullOrEmpty(cSettings.g_csBlocksLevel) ? "1" : cSettings.g_csBlocksLevel;
            m_cNumTreeHmin.Value = Math.Max(m_cNumTreeHmin.Minimum, Math.Min(m_cNumTreeHmin.Maximum, cSettings.g_nTreeRnd_Hmin));
            m_cNumTreeHmax.Value = Math.Max(m_cNumTreeHmax.Minimum, Math.Min(m_cNumTreeHmax.Maximum, cSettings.g_nTreeRnd_Hmax));
            m_cNumSpeed.Value = Math.Max(m_cNumSpeed.Minimum, Math.Min(m_cNumSpeed.Maximum, cSettings.g_nTransfSpeed));
            m_cNumNearClip.Value = Math.Max(m_cNumNearClip.Minimum, Math.Min(m_cNumNearClip.Maximum, cSettings.g_nNearClip));
            m_cNumFarClip.Value = Math.Max(m_cNumFarClip.Minimum, Math.Min(m_cNumFarClip.Maximum, cSettings.g_nFarClip));
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cNumTreeHmin.Value > m_cNumTreeHmax.Value)
            {
                MessageBox.Show("Hmin > Hmax", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            Properties.Settings cSettings = Properties.Settings.Default;
            cSettings.g_csCurrentCulture = m_acsLanguages[m_cCmbLanguage.SelectedIndex];
            cSettings.g_csBlocksLevel = (string)m_cCmbBlocksLevel.SelectedItem;
            cSettings.g_nTreeRnd_Hmin = m_cNumTreeHmin.Value;
            cSettings.g_nTreeRnd_Hmax = m_cNumTreeHmax.Value;
            cSettings.g_nTransfSpeed = m_cNumSpeed.Value;
            cSettings.g_nNearClip = m_cNumNearClip.Value;
            cSettings.g_nFarClip = m_cNumFarClip.Value;
            cSettings.Save();
            Program.InitializeLanguage();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void RensavikConfigurationDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            Program.EnableMainPanel();
            RensavikUtil.AcSetFocus();
        }

        private void InitializeComponent()
        {
            RensavikDlgLayout.SetupDialog(this, RensavikCustomResource.lblmnuConfig, 360, 250);
            TableLayoutPanel cGrid = RensavikDlgLayout.CreateGrid(this);
            m_cCmbLanguage = RensavikDlgLayout.AddRow(cGrid, "Lingua", new ComboBox());
            m_cCmbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cCmbLanguage.Items.AddRange(new object[] { "Italiano", "English", "Español" });
            m_cCmbBlocksLevel = RensavikDlgLayout.AddRow(cGrid, "Dettaglio blocchi", new ComboBox());
            m_cCmbBlocksLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cCmbBlocksLevel.Items.AddRange(new object[] { "0", "1", "2" });
            m_cNumTreeHmin = RensavikDlgLayout.AddRow(cGrid, "Alberi H min", RensavikDlgLayout.CreateNumber(0, 100, 2, 0));
            m_cNumTreeHmax = RensavikDlgLayout.AddRow(cGrid, "Alberi H max", RensavikDlgLayout.CreateNumber(0, 100, 2, 0));
            m_cNumSpeed = RensavikDlgLayout.AddRow(cGrid, "Velocita'", RensavikDlgLayout.CreateNumber(0, 1000, 2, 0));
            m_cNumNearClip = RensavikDlgLayout.AddRow(cGrid, "Near clip", RensavikDlgLayout.CreateNumber(0, 100000, 2, 0));
            m_cNumFarClip = RensavikDlgLayout.AddRow(cGrid, "Far clip", RensavikDlgLayout.CreateNumber(0, 1000000, 2, 0));
            RensavikDlgLayout.AddButtons(this, new EventHandler(m_btnOk_Click));
            this.FormClosing += new FormClosingEventHandler(RensavikConfigurationDlg_FormClosing);
        }
    }
}
