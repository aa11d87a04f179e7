/*
 * Lets the user pick a model and enter a radius and a value from m_numIntQuota, then draws a
 * tracciato from three picked points. The Load handler fills the model combo from the document
 * database. The link and the button both run DrawTracciato. DrawTracciato reads the two numeric
 * fields, prompts for a start point, a direction point and an end point, and asks for the start
 * elevation in AnpQuotaTracDlg. It then hands everything to AnpSectionsMng and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;

using Properties = ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpDrawTracciatoDlg : AnpBaseDlg
    {
        //Lista modelli
        List<AnpModel> m_cModelsList;

        /// <summary>
        /// Costruttore
        /// </summary>
        public AnpDrawTracciatoDlg()
        {
            // Questa chiamata è richiesta dalla finestra di progettazione.
            InitializeComponent();
        }

        /// <summary>
        /// Evento load della Form
        /// </summary>
        private void AnpDrawTracciato_Load(object sender, EventArgs e)
        {
            // When loading fails the combo stays empty, so DrawTracciato later stops at its
            // null-selection check.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                // Recupero dati dalla tabella
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in m_cModelsList)
                    m_cmbModelli.Items.Add(cModel);

                // Index 0 is set only for a non-empty list, since selecting an index in an empty
                // combo throws.
                if (m_cModelsList.Count > 0)
                    m_cmbModelli.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Evento di click sul link deli percorsi
        /// </summary>
        private void m_cLblSelPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DrawTracciato();
        }

        /// <summary>
        /// Evento di click sui pulsante del gruppo
        /// </summary>
        private void m_cBtnSelPoint_Click(object sender, EventArgs e)
        {
            DrawTracciato();
        }

        /// <summary>
        /// Metodo che disegna una tracciato
        /// </summary>
        private void DrawTracciato()
        {
            // With no model selected the user only gets a message, and no point prompt is shown.
            if (m_cmbModelli.SelectedItem == null)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            //Recupero modello
            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            // The designer bounds the radius to 1..100000 with two decimals (default 10), and
            // m_numIntQuota to -100000..100000 (default -1).
            double dRaggio = (double)(m_NumRaggio.Value);
            double dIntQuote = (double)(m_numIntQuota.Value);

            Point3d cPtStart;
            // A positive result from SelectPoint ends the method. Each later prompt runs only
            // after the previous one returned zero or less, and any early return leaves the dialog
            // open.
            if (AnpPromptMng.SelectPoint(out cPtStart, "\n" + Properties.AnpCustomResource.msgSelPointStart + " ") > 0)
                return;

            Point3d cDirezione;
            if (AnpPromptMng.SelectPoint(out cDirezione, "\n" + Properties.AnpCustomResource.msgSelDirezione + " ") > 0)
                return;

            Point3d cPtEnd;
            if (AnpPromptMng.SelectPoint(out cPtEnd, "\n" + Properties.AnpCustomResource.msgSelPointEnd + " ") > 0)
                return;

            // Richiedo la quota del tracciato
            AnpQuotaTracDlg cQuotaDlg = new AnpQuotaTracDlg(cPtStart.Z);
            // The elevation dialog starts from the picked point's Z. The value it returns replaces
            // the start point's Z before drawing.
            if (cQuotaDlg.ShowDialog(Program.MainPalette) == DialogResult.Cancel)
                return;

            //Correzione Punto di start
            cPtStart = new Point3d(cPtStart.X, cPtStart.Y, cQuotaDlg.Quota);

            //Eseguo il tracciamento
            Cursor = Cursors.WaitCursor;
            // The using block disposes the sections manager as soon as the drawing call returns.
            using (AnpSectionsMng cSectionsMng = new AnpSectionsMng())
                cSectionsMng.DrawTracciato(cModel, cPtStart, cDirezione, cPtEnd, dIntQuote, dRaggio, true);
            Cursor = Cursors.Arrow;


            // The dialog closes only after a complete drawing run.
            Close();
        }
    }
}
