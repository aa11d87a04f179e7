/*
 * Lets the user pick one model from those loaded from the document database, optionally
 * preselecting a model passed to the constructor. On load the combo box is filled with the models
 * and the preselection is matched by exact name. The new-model button creates a model through the
 * main palette and refills the list. OK copies the chosen item into ModelSel, which callers read
 * after the dialog closes; if nothing is chosen it shows a message and keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;


namespace ZenriTra
{
    /// <summary>
    /// Dialog per selezione Modello a CAD
    /// </summary>
    public partial class AnpModelSelDlg : System.Windows.Forms.Form
    {
        #region Private Properties
        /// <summary>
        /// Backing field for ModelSel: it holds the starting model on entry and the confirmed
        /// choice after OK.
        /// </summary>
        AnpModel m_cModelSel;
        #endregion

        #region Public Properties
        /// <summary>
        /// Modello selezionato nella dialog
        /// </summary>
        public AnpModel ModelSel
        {
            get { return m_cModelSel; }
            set { m_cModelSel = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default
        /// </summary>
        public AnpModelSelDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// mod corrente
        /// </summary>
        /// <param name="cMod"></param>
        public AnpModelSelDlg(AnpModel cMod)
        {
            // Stored before the form loads so the Load handler can look it up in the list.
            ModelSel = cMod;
            InitializeComponent();
        }
        #endregion

        #region Events Hander

        #region Click su btn OK
        private void m_btnOk_Click(object sender, System.EventArgs e)
        {
            // -1 means the list is empty or no item matched the starting model.
            if( m_cmbModelli.SelectedIndex == -1 )
            {
                MessageBox.Show(AnpCustomResource.msgModelNotCreate);
                // The button's own DialogResult is OK, so resetting it to None here stops the form
                // from closing.
                this.DialogResult = DialogResult.None;
                return;
            }
            m_cModelSel = m_cmbModelli.SelectedItem as AnpModel;
            this.DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        #region Click su btn Annulla
        private void AnpModelSelDlg_Load(object sender, EventArgs e)
        {
            List<AnpModel> lModelli;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out lModelli))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel structMod in lModelli)
                {
                    m_cmbModelli.Items.Add(structMod);
                }

                if (ModelSel != null)
                {
                    // The match is by display text, not by reference; if no item has this exact
                    // name the index is -1 and the combo box is left with no selection.
                    int nIndex = m_cmbModelli.FindStringExact(ModelSel.Name);
                    m_cmbModelli.SelectedIndex = nIndex;
                }
                else if (lModelli.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }
        }

        // aggiorna la dialog con la lista dei modelli
        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            string sModelloCreato = null;
            // A false result means no model was created, so the list is not reloaded.
            if (!Program.MainPalette.CreateModel(ref sModelloCreato))
                return;

            LoadModels();
        }

        // carica i modelli e li mostra nella dialog
        private void LoadModels()
        {
            List<AnpModel> lModelli;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out lModelli))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel structMod in lModelli)
                {
                    m_cmbModelli.Items.Add(structMod);
                }

                // After a reload the first item is selected, not the model just created or the one
                // chosen before.
                if (lModelli.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion
        #endregion
    }
}
