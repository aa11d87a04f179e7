/*
 * Dialog that lists, as categories, the tables of the selected database that
 * SgDBUtility.IsValidTable accepts. It lets the user create, remove or edit a category, or add a
 * record to one. LoadTables connects the DB layer, shows the database path and refills the list;
 * it runs at construction and after a category is created or removed. The remove, modify and
 * add-record handlers read the first selected item and validate it first. With nothing selected,
 * null reaches IsValidTable and its error text is shown. Closing the form always runs
 * SgSQLSupport.ExportDB.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorbeVan
{
    public partial class SgCategorieMngDlg : SgBaseDlg
    {
        #region Costruttori

        /// <summary>
        /// Category list. On any connection or read failure it reports the error and closes itself.
        /// The close is deferred until the form loads, so callers may still call ShowDialog.
        /// </summary>
        public SgCategorieMngDlg()
        {
            InitializeComponent();

            // On failure LoadTables has already shown the layer's own error, so the user sees two
            // messages.
            if (LoadTables() != true)
            {
                MessageBox.Show("Nessun database selezionato.");
                Load += delegate { Close(); };
            }
        }
        #endregion

        #region Events

        private void m_cLnkNewCategory_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SgCategoriaMngDlg vDlg = new SgCategoriaMngDlg();
            vDlg.ShowDialog();

            // Success is read from the child dialog's Tag, compared as a string with "OK", not
            // from ShowDialog's return value. The list reloads only in that case.
            if ((string)vDlg.Tag == System.Windows.Forms.DialogResult.OK.ToString())
            {
                LoadTables();
            }
            
        }

        #endregion

        /// <summary>
        /// Returns false without touching the list if either the connection or the table read
        /// fails. The path label changes only after a successful connect, and the list is cleared
        /// only once the table names are in hand, so a failed read keeps the previous entries.
        /// </summary>
        public bool LoadTables()
        {
            if (Program.GetDBLayer.ConnectTo(SgDBUtility.CsGetDBSelected) != true)
            {
                System.Windows.Forms.MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
                return false;
            }
            m_cLblPathToDB.Text = SgDBUtility.CsGetDBSelected;

            // Carica tutte le tabelle
            List<string> vTables = null;
            if (Program.GetDBLayer.GetTables(out vTables) != true)
            {
                System.Windows.Forms.MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
                return false;
            }

            // Svuota la lista e ricaricala
            m_cLwCategories.Items.Clear();
            foreach(string func in vTables)
            {
                // Tables the validator rejects never appear in the list.
                if (SgDBUtility.IsValidTable(func) == true)
                {
                    m_cLwCategories.Items.Add(func);
                }
            }

            return true;
        }

        private void m_cLnkRemoveTbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Null when no item is selected, which the validity check below turns into an error
            // message.
            string vTableName = GetSelectedCategory();
            // Controllo
            if (SgDBUtility.IsValidTable(vTableName) != true)
            {
                MessageBox.Show(SgDBUtility.CsErrorStatus);
                return;
            }

            DialogResult vRes = MessageBox.Show("Attenzione, rimuovendo la categoria  <" + vTableName + "> verranno rimosse tutte le tipologie associate.\n\nConfermare?",
                                                "Conferma operazione",
                                                MessageBoxButtons.YesNo);
            // Any answer other than Yes leaves the table in place.
            if (vRes == System.Windows.Forms.DialogResult.Yes)
            {
                // On failure the method returns before reloading, so the list keeps showing the
                // table.
                if (SgSQLSupport.RemoveTable(vTableName) != true)
                {
                    MessageBox.Show((string)SgSQLSupport.CsErrorStatus);
                    return;
                }
                // ricarica tabelle
                LoadTables();
            }
        }

        /// <summary>
        /// The edit dialog gets the table name. The list is not reloaded afterwards.
        /// </summary>
        private void m_cLnkModifyTbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string vTableName = GetSelectedCategory();
            // Controllo
            if (SgDBUtility.IsValidTable(vTableName) != true)
            {
                MessageBox.Show(SgDBUtility.CsErrorStatus);
                return;
            }
            
            try
            {
                SgCategoriaMngDlg vDlg = new SgCategoriaMngDlg(vTableName);
                vDlg.ShowDialog();
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// Opens the form manager on the selected table with a null second argument. On failure,
        /// the manager's error status is shown.
        /// </summary>
        private void m_cLnkAddRecord_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string vTableName = GetSelectedCategory();
            // Controllo
            if (SgDBUtility.IsValidTable(vTableName) != true)
            {
                MessageBox.Show(SgDBUtility.CsErrorStatus);
                return;
            }

            // Apri la funzione di gestione delle form
            // in modalità inserimento. Apri la tipologia di base
            if (m_cFormMng.Process(vTableName, null) != true)
            {
                MessageBox.Show((string)m_cFormMng.CsErrorStatus);
            }
            
        }

        /// <summary>
        /// Double-click or Enter on an item reuses the modify handler, which ignores its sender and
        /// event arguments.
        /// </summary>
        private void m_cLwCategories_ItemActivate(object sender, EventArgs e)
        {
            // Richiama la routine per la modifica della tabella
            this.m_cLnkModifyTbl_LinkClicked(null, null);
        }

        /// <summary>
        /// With several items selected, only the first one is used.
        /// </summary>
        private string GetSelectedCategory()
        {
            if (m_cLwCategories.SelectedItems.Count == 0)
            {
                return null;
            }
            return m_cLwCategories.SelectedItems[0].Text;
        }

        /// <summary>
        /// Runs on every close, whatever the reason. An export failure is only reported and does
        /// not stop the form from closing.
        /// </summary>
        private void SgCategorieMngDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (SgSQLSupport.ExportDB() != true)
            {
                MessageBox.Show(SgSQLSupport.CsErrorStatus);
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        /// <summary>
        /// The dialog closes through this button's Cancel DialogResult set in the designer, not
        /// through this handler.
        /// </summary>
        private void m_cBtnAnnulla_Click(object sender, EventArgs e)
        {
            
        }
    }
}
