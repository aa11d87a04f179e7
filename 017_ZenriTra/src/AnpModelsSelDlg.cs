/*
 * Lets the user pick two models from the document database, one per combo box, for an import. Both
 * combo boxes receive the same list at load time, and the caller reads the choices through
 * ModelSelected and ModelSelected2 once the dialog has been closed with OK.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ZenriTra.Properties;

namespace ZenriTra
{
    /// <summary>
    /// Dialog per selezione Modelli a CAD per import
    /// </summary>
    public partial class AnpModelsSelDlg : AnpBaseDlg
    {
        #region Constructors
        /// <summary>
        /// Costruttore
        /// </summary>
        public AnpModelsSelDlg()
        {
            InitializeComponent();
        }

        private void AnpModelsSelDlg_Load(object sender, EventArgs e)
        {
            List<AnpModel> lModelli;
            // If loading fails, both combo boxes stay empty, so both properties return null.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out lModelli))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();

                m_cmbModelli2.DisplayMember = "Name";
                m_cmbModelli2.Items.Clear();

                foreach (AnpModel structMod in lModelli)
                {
                    m_cmbModelli.Items.Add(structMod);
                    // The same model objects go into both lists, so the two selections can refer
                    // to the same instance.
                    m_cmbModelli2.Items.Add(structMod);
                }

                if (lModelli.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
                // The second list defaults to the second model so the two defaults differ; with
                // exactly one model it has no selection, e.g. Count 1 gives index 0 for the first
                // list and -1 for the second.
                if (lModelli.Count > 1)
                {
                    m_cmbModelli2.SelectedIndex = 1;
                }
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Model selected for split
        /// </summary>
        public AnpModel ModelSelected
        {
            get
            {
                // No selection yields null rather than an exception, so callers must check for it.
                if (m_cmbModelli.SelectedIndex == -1)
                {
                    return null;
                }
                return (m_cmbModelli.SelectedItem as AnpModel);
            }
        }

        /// <summary>
        /// Model selected for split
        /// </summary>
        public AnpModel ModelSelected2
        {
            get
            {
                if (m_cmbModelli2.SelectedIndex == -1)
                {
                    return null;
                }
                return (m_cmbModelli2.SelectedItem as AnpModel);
            }
        }
        #endregion

        #region Events Hander

        #region Click su btn OK
        private void m_btnOk_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            Close();
        }
        #endregion
        #endregion

    }
}
