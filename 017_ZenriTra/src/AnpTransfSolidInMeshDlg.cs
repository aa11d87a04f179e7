/*
 * Lets the user pick a model from the document database and set a precision factor and two mesh
 * options. The choices are exposed through public members for the caller to read after an OK
 * close. The combo box is filled from the database on load and again after a new model is created
 * through the main palette.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpTransfSolidInMeshDlg : AnpBaseDlg
    {
        // dati
        AnpModel m_cModelSel;
        public AnpModel ModelSel
        {
            get { return m_cModelSel; }
            set { m_cModelSel = value; }
        }
        /// <summary>
        /// Stays 1 until OK copies the spinner value, which the designer limits to 1 to 10000, so
        /// the uint cast never sees a negative.
        /// </summary>
        public uint FattPrecisione = 1;
        public bool IsDeleteSolid;
        public bool IsCreateMesh;

        public AnpTransfSolidInMeshDlg()
        {
            InitializeComponent();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModelli.SelectedIndex == -1)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgModelNotCreate);
                // None overrides the OK result that the button itself sets, keeping the dialog
                // open while no model is chosen.
                DialogResult = DialogResult.None;
                return;
            }
            m_cModelSel = m_cmbModelli.SelectedItem as AnpModel;
            FattPrecisione = (uint)m_NumFattPrec.Value;
            IsDeleteSolid = m_ckDelSolid3d.Checked;
            IsCreateMesh = m_ckCreateMesh.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void AnpTransfSolidInMeshDlg_Load(object sender, EventArgs e)
        {
            List<AnpModel> tabM;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out tabM))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel mod in tabM)
                    m_cmbModelli.Items.Add(mod);
                if (tabM.Count > 0) m_cmbModelli.SelectedIndex = 0;
            }
        }

        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            string strModelName = null;
            // When CreateModel returns false the list is left as it was.
            if (!Program.MainPalette.CreateModel(ref strModelName)) return;
            LoadModels();
        }

        /// <summary>
        /// Reloading replaces every item and reselects the first model, so an earlier selection is
        /// lost; if the database load fails the old items stay.
        /// </summary>
        private void LoadModels()
        {
            List<AnpModel> tabModels;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out tabModels))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel mod in tabModels)
                    m_cmbModelli.Items.Add(mod);
                if (tabModels.Count > 0) m_cmbModelli.SelectedIndex = 0;
            }
        }
    }
}
