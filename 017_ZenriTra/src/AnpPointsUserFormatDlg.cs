/*
 * Edits the user-defined input file format for points: the file extension, a one-character field
 * separator, the ordered list of column names, and whether values are rounded to a number of
 * digits. On load, the saved settings are read and pushed into the controls through FillData. On
 * OK, GetInfo validates the controls and builds the values, which are written back to
 * Settings.Default and saved before the dialog closes with OK. Columns are kept as the list view's
 * header texts, in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpPointsUserFormatDlg : AnpBaseDlg
    {
        #region constructors
        public AnpPointsUserFormatDlg()
        {
            InitializeComponent();
        }
        #endregion

        #region init
        private void AnpPointsUserFormatDlg_Load(object sender, EventArgs e)
        {
            string csInputSeparator = Settings.Default.g_csFormatoInputSep;
            string csExtensionFile = Settings.Default.g_csFormatoInputExt;
            // The columns setting is one comma-separated string; an empty setting splits into a
            // single empty name, which becomes one blank column.
            string[] cColumnsList = Settings.Default.g_csFormatoInputColonne.Split(',');

            m_ckArrot.Checked = Settings.Default.g_bFormatoArrot;  
            m_numCifre.Value = Settings.Default.g_nFormatoCifre;
            FillData(csInputSeparator, csExtensionFile, cColumnsList);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string csEstensione, csSeparator, csColumns;
            // On failure the dialog stays open; GetInfo has already shown the reason.
            if (!GetInfo(out csEstensione, out csSeparator, out csColumns))
                return;

            // salvo il formato scelto e esco
            Settings.Default.g_csFormatoFile = string.Empty;
            Settings.Default.g_csFormatoInputSep = csSeparator;
            Settings.Default.g_csFormatoInputExt = csEstensione;
            Settings.Default.g_csFormatoInputColonne = csColumns;
            Settings.Default.g_bFormatoArrot = m_ckArrot.Checked; 
            // The cast drops any fractional part of the spinner value.
            Settings.Default.g_nFormatoCifre = (int)m_numCifre.Value;
            Settings.Default.Save();

            DialogResult = DialogResult.OK;
            Close();
        }

        private bool GetInfo(out string csEstensione, out string csSeparator, out string csColumns)
        {
            csColumns = string.Empty;
            csEstensione = m_cmbExtension.Text;
            csSeparator = m_cmbSeparator.Text;

            // controllo se i dati sono corretti
            if (string.IsNullOrEmpty(csEstensione))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgExtFileRequered);
                return false;

            }

            // The extension must carry its leading dot, e.g. ".txt" passes and "txt" is rejected.
            if (csEstensione[0] != '.')
            {
                MessageBox.Show(Properties.AnpCustomResource.msgExtFileError);
                return false;

            }

            if (string.IsNullOrEmpty(csSeparator))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgDelimRequered);
                return false;
            }

            // Any separator longer than one character is stored as a single space; FillData
            // applies the same rule, so the saved value maps back to a combo item.
            if (csSeparator.Length > 1)
                csSeparator = " ";


            // Joins the header texts with commas, e.g. headers A, B, C give "A,B,C", which is the
            // format Load splits again.
            for (int i = 0; i < m_lvColumns.Columns.Count; i++)
            {
                ColumnHeader col = m_lvColumns.Columns[i];

                if (i != (m_lvColumns.Columns.Count - 1))
                    csColumns += col.Text + ",";
                else
                    csColumns += col.Text;
            }

            // This check runs after the loop, so csColumns is empty whenever it fails.
            if (m_lvColumns.Columns.Count == 0)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgColNotIns);
                return false;
            }

            return true;
        }
        
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void FillData(string csSeparator, string csExtensionFile, string[] cColumnsList)
        {
            // Replaces the designer's item list with six entries from the resources.
            m_cmbColumnType.Items.Clear();
            m_cmbColumnType.Items.Add(Properties.AnpCustomResource.msgName);
            m_cmbColumnType.Items.Add(Properties.AnpCustomResource.msgEst);
            m_cmbColumnType.Items.Add(Properties.AnpCustomResource.msgNord);
            m_cmbColumnType.Items.Add(Properties.AnpCustomResource.msgQuota3);    
            m_cmbColumnType.Items.Add(Properties.AnpCustomResource.msgCommento);
            m_cmbColumnType.Items.Add(Properties.AnpCustomResource.msgAltro);

            if (csSeparator.Length > 1)
                csSeparator = " ";

            // A saved separator that is not in the list is added, so it can still be selected
            // below.
            if (!m_cmbSeparator.Items.Contains(csSeparator))
                m_cmbSeparator.Items.Add(csSeparator);

            for (int i = 0; i < m_cmbSeparator.Items.Count; i++)
            {
                if (m_cmbSeparator.Items[i].ToString() == csSeparator)
                {
                    m_cmbSeparator.SelectedIndex = i;
                    break;
                }

            }

            if (!m_cmbExtension.Items.Contains(csExtensionFile))
                m_cmbExtension.Items.Add(csExtensionFile);
            m_cmbExtension.Text = csExtensionFile;

            m_lvColumns.Columns.Clear();

            foreach (var item in cColumnsList)
            {
                // Tag holds the same name as the header text; GetInfo reads only Text.
                m_lvColumns.Columns.Add(item).Tag = item;

            }


        }
        #endregion init
        
        private void m_btnAdd_Click(object sender, EventArgs e)
        {
            if (m_cmbColumnType.SelectedItem == null)
                return;

            string sTel = m_cmbColumnType.Text;
            // Duplicates are allowed; each click appends a column at the end.
            m_lvColumns.Columns.Add(sTel).Tag = sTel;
        }

        private void m_btnRemove_Click(object sender, EventArgs e)
        {
            if (m_lvColumns.Columns.Count == 0)
                return;

            // Removes the last column, not the selected one.
            var col = m_lvColumns.Columns[m_lvColumns.Columns.Count - 1];
            m_lvColumns.Columns.Remove(col);
        }

        private void m_ckArrot_CheckedChanged(object sender, EventArgs e)
        {
            m_numCifre.Enabled = m_ckArrot.Checked;
        }

    }
}
