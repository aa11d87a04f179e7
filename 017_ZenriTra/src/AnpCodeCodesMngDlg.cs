using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Gestione dell'archivio dei codici punto: gruppi e codici letti dal file XML dei codici,
    /// modificati con i dialoghi di gruppo e di codice e riscritti con OK. Il gruppo scelto
    /// diventa il gruppo codici corrente (Settings.g_csGruppoCodici).
    /// </summary>
    public partial class AnpCodeCodesMngDlg : AnpBaseDlg
    {
        private Hashtable m_cHtGroups = new Hashtable();

        public AnpCodeCodesMngDlg()
        {
            InitializeComponent();
            List<AnpCode> cCodes = new List<AnpCode>();
            AnpCodesMng.ReadCodesFromXML(Settings.Default.g_csGruppoCodici, ref m_cHtGroups, ref cCodes);
            List<string> cNames = GroupNames();
            cNames.Sort();
            m_cmbGroups.Items.AddRange(cNames.ToArray());
            int nSel = m_cmbGroups.Items.IndexOf(Settings.Default.g_csGruppoCodici ?? "");
            if (nSel < 0 && m_cmbGroups.Items.Count > 0) nSel = 0;
            m_cmbGroups.SelectedIndex = nSel;
        }

        private List<string> GroupNames()
        {
            List<string> cNames = new List<string>();
            foreach (string cs in m_cHtGroups.Keys) cNames.Add(cs);
            return cNames;
        }

        private List<AnpCode> CurrentCodes()
        {
            string csGroup = m_cmbGroups.SelectedItem as string;
            if (csGroup == null) return null;
            if (!(m_cHtGroups[csGroup] is List<AnpCode> cCodes))
            {
                cCodes = new List<AnpCode>();
                m_cHtGroups[csGroup] = cCodes;
            }
            return cCodes;
        }

        private void FillCodes()
        {
            m_lvCodes.Items.Clear();
            List<AnpCode> cCodes = CurrentCodes();
            if (cCodes == null) return;
            foreach (AnpCode cCode in cCodes)
            {
                ListViewItem cItem = m_lvCodes.Items.Add(cCode.Name);
                cItem.SubItems.Add(cCode.Description);
                cItem.SubItems.Add(cCode.DwgBlockName);
                cItem.Tag = cCode;
            }
        }

        private void m_cmbGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillCodes();
        }

        private void m_btnNewGroup_Click(object sender, EventArgs e)
        {
            AnpCodeGroupPropDlg cDlg = new AnpCodeGroupPropDlg("", GroupNames());
            if (cDlg.ShowDialog(this) != DialogResult.OK) return;
            m_cHtGroups[cDlg.NomeGruppo] = new List<AnpCode>();
            m_cmbGroups.SelectedIndex = m_cmbGroups.Items.Add(cDlg.NomeGruppo);
        }

        private void m_btnNewCode_Click(object sender, EventArgs e)
        {
            List<AnpCode> cCodes = CurrentCodes();
            if (cCodes == null) return;
            AnpCode cCode = new AnpCode((string)m_cmbGroups.SelectedItem, "", "");
            AnpCodePropDlg cDlg = new AnpCodePropDlg(cCode);
            if (cDlg.ShowDialog(this) != DialogResult.OK) return;
            cCodes.Add(cCode);
            FillCodes();
        }

        private void m_btnEditCode_Click(object sender, EventArgs e)
        {
            if (m_lvCodes.SelectedItems.Count == 0) return;
            AnpCodePropDlg cDlg = new AnpCodePropDlg(m_lvCodes.SelectedItems[0].Tag as AnpCode);
            if (cDlg.ShowDialog(this) != DialogResult.OK) return;
            FillCodes();
        }

        private void m_btnDelCode_Click(object sender, EventArgs e)
        {
            if (m_lvCodes.SelectedItems.Count == 0) return;
            CurrentCodes().Remove(m_lvCodes.SelectedItems[0].Tag as AnpCode);
            FillCodes();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            AnpCodesMng.SaveCodesToXML(m_cHtGroups);
            if (m_cmbGroups.SelectedItem is string csGroup)
            {
                Settings.Default.g_csGruppoCodici = csGroup;
                Settings.Default.Save();
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
