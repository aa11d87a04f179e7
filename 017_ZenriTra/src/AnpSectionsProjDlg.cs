using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Form per la richiesta utente dell'inserimento delle sezioni 3D da progetto
    /// </summary>
    public partial class AnpSectionsProjDlg : AnpBaseDlg
    {
        AnpProfile m_cProfile = null;                   //Profilo
        List<AnpSection> m_cSectionsList = null;        //Sections


        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="cProfile">Profilo</param>
        /// <param name="cSectionsList">Sezioni</param>
        public AnpSectionsProjDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            InitializeComponent();
            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;
        }
        /// <summary>
        /// Chiamata al click del linkLabel che attiva l'inserimento delle 3dPolylines da progetto
        /// </summary>
        /// <param name="sender">Provenienza evento</param>
        /// <param name="e"> Parametri evento</param>
        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Store the cut and fill choice on the profile before drawing so the current checkbox
            // state applies; the button handler does the same.
            m_cProfile.Sections.DrawAreeSterroRiporto = m_ckDrawAree.Checked;
            InsertPolyProj();
        }
        /// <summary>
        /// Chiamata al click del linkLabel che attiva l'inserimento delle 3dPolylines da progetto
        /// </summary>
        /// <param name="sender">Provenienza evento</param>
        /// <param name="e"> Parametri evento</param>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            // Same flow as the link, so both entry points behave alike.
            m_cProfile.Sections.DrawAreeSterroRiporto = m_ckDrawAree.Checked;
            InsertPolyProj();
        }
        /// <summary>
        /// Inserimento delle polylines ottimali su progetto
        /// </summary>
        private void InsertPolyProj()
        {
            //lo prima di tutto perchè nascondo la form di dialogo per fare vedere viewport e per permettere inserimenti polilinee
            Visible = false;

            List<string> cMediaMapServicesList = new List<string>();

            using (AnpSectionsMng cSectMng = new AnpSectionsMng())
            {
                // On a false result the dialog is shown again so the user can retry or cancel; the
                // manager is disposed on leaving the using block either way.
                if (!cSectMng.SelectAndDrawPolylinesProj(m_cProfile, m_cSectionsList, ref cMediaMapServicesList))
                {
                    Visible = true;
                    return;
                }
            }
            // Close only after the selection and drawing succeeded.
            Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // This button is also the form's CancelButton, so Escape closes the dialog as well.
            Close();
        }
        /// <summary>
        /// Chiamato alla distruzione del componente 
        /// </summary>
        /// <param name="disposing">Si/No</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
