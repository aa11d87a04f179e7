/*
 * Edits the export options: separator, degree substitution text, UTM zone, GB zone and an ordered
 * list of output columns. Window_Loaded restores all of them from the application settings. The
 * add and delete buttons then change the column list. OK checks the input and writes everything
 * back to the settings. It then builds the AnExportWgs84 object, which the caller reads through
 * ExportWgs84 after a true DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Autodesk.AutoCAD.Runtime;
using DataGridTextColumn = System.Windows.Controls.DataGridTextColumn;
using LanguageMelbelix = Norrimex.LanguageRes.Language;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnExportWGS84Dlg.xaml
    /// </summary>
    public partial class AnExportWgs84Dlg : Window
    {
        /// <summary>
        /// Holds the column keys, kept parallel to m_dgFileCol.Columns, which holds the headers
        /// shown. Index i in both lists refers to the same export column, so every add and remove
        /// must touch both.
        /// </summary>
        private List<string> m_cColumns = new List<string>();
        /// <summary>
        /// Stays null until OK succeeds.
        /// </summary>
        AnExportWgs84 m_cExportWgs84;

        internal AnExportWgs84 ExportWgs84
        {
            get { return m_cExportWgs84; }
            set { m_cExportWgs84 = value; }
        }

        public AnExportWgs84Dlg()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A stored value of 2 selects east. Any other value selects west.
            if (Properties.Settings.Default.Wgs84FusoGB == 2)
                m_rbGBEst.IsChecked = true;
            else
                m_rbGBOvest.IsChecked = true;

            m_txtSep.Text        = Properties.Settings.Default.Wgs84Separator;
            m_txtSostGradi.Text  = Properties.Settings.Default.Wgs84SostGradi;
            m_txtFusoUTM.Text    = Properties.Settings.Default.Wgs84FusoUTM.ToString();
            // Preselects the first entry, so Add works without the user picking one.
            m_cmbColumns.SelectedIndex = 0;

            string csWgs84Columns = Properties.Settings.Default.Wgs84Columns;

            if (!string.IsNullOrEmpty(csWgs84Columns))
            {
                // The setting is a comma-separated list of "Header@key" entries. For example,
                // "A@x,B@y" adds keys x and y and grid headers A and B. Each entry needs an '@',
                // or st[1] throws.
                foreach (string s in csWgs84Columns.Split(new char[]{','}))
                {
                    string[] st = s.Split(new char[]{'@'});
                    this.m_cColumns.Add(st[1]);
                    DataGridTextColumn txtColumn = new DataGridTextColumn();
                    txtColumn.Header = st[0];
                    m_dgFileCol.Columns.Add(txtColumn);
                }
            }
        }
        
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // At least one column is required. Otherwise a message is shown and the dialog stays
            // open.
            if (m_cColumns.Count == 0)
            {
                Program.MessageBox(LanguageMelbelix.msgNoColSel);
                return;
            }

            string csSeparator      = m_txtSep.Text;
            string csSostGradi      = m_txtSostGradi.Text;
            // Empty or non-numeric text keeps the dialog open on the field, before any setting is
            // changed.
            int    nFusoUTM;
            if (!int.TryParse(m_txtFusoUTM.Text, out nFusoUTM))
            {
                m_txtFusoUTM.Focus();
                m_txtFusoUTM.SelectAll();
                return;
            }
            int    nFusoGB          = m_rbGBEst.IsChecked.Value == true ? 2 : 1;

            // Stores the zone in the settings as 2 for east and 1 for west.
            if (m_rbGBEst.IsChecked.Value == true)
            {
                Properties.Settings.Default.Wgs84FusoGB = 2;
                nFusoGB                                 = 2;
            }
            else
            {
                Properties.Settings.Default.Wgs84FusoGB = 1;
                nFusoGB                                 = 1;
            }

            Properties.Settings.Default.Wgs84FusoUTM    = nFusoUTM;
            Properties.Settings.Default.Wgs84Separator  = csSeparator;
            Properties.Settings.Default.Wgs84SostGradi  = csSostGradi;

            string csWgs84Columns = "";
            // Rebuilds the same "Header@key" format that Window_Loaded parses. Two columns give
            // "A@x,B@y", with no trailing comma. A null header gives "@x".
            for (int i = 0; i < m_cColumns.Count; i++)
            {
                string column = m_dgFileCol.Columns[i].Header?.ToString() + "@" + m_cColumns[i];
                csWgs84Columns += column;

                if (i != m_cColumns.Count - 1)
                    csWgs84Columns += ",";
            }

            Properties.Settings.Default.Wgs84Columns = csWgs84Columns;

            Properties.Settings.Default.Save();            
            
            // The dialog's own list is passed over, not a copy.
            m_cExportWgs84 = new AnExportWgs84(csSeparator, csSostGradi, nFusoGB, nFusoUTM, m_cColumns);

            this.DialogResult = true;
            this.Close();
        }

        private void m_btnAddCol_Click(object sender, RoutedEventArgs e)
        {
            // An index of -1 means nothing is selected.
            if (m_cmbColumns.SelectedIndex == -1)
                return;

            // The item's Name becomes the column key and its Content becomes the header. Items
            // that are not a ComboBoxItem would give null here.
            ComboBoxItem cmbElem = m_cmbColumns.SelectedItem as ComboBoxItem;

            this.m_cColumns.Add(cmbElem.Name);   
            
            DataGridTextColumn txtColumn = new DataGridTextColumn();
            txtColumn.Header = cmbElem.Content;           
            m_dgFileCol.Columns.Add(txtColumn);        
        }

        private void m_btnDelCol_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the last column, from both parallel lists, so they stay aligned.
            if (m_dgFileCol.Columns.Count > 0)
            {
                this.m_cColumns.RemoveAt(m_cColumns.Count - 1);
                this.m_dgFileCol.Columns.RemoveAt(m_dgFileCol.Columns.Count - 1);
            }
        }
    }
}
