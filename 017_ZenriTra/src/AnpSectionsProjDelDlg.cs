using ZenriTra.Properties;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Form per la richiesta utente dell'inserimento delle sezioni da progeetto 3D da eliminare
    /// </summary>
    public partial class AnpSectionsProjDelDlg : AnpBaseDlg
    {
        AnpProfile m_cProfile = null;                                               //Profilo
        List<AnpSection> m_cSectionsList = null;                                    //Sezioni da processare

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="cProfile">Profilo</param>
        /// <param name="cSectionsList">Sezioni</param>
        public AnpSectionsProjDelDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            InitializeComponent();
            m_cSectionsList = cSectionsList;
            m_cProfile = cProfile;

            //aggiungo le entità selezionate sul listview da controllo
            foreach (AnpSection cSection in m_cSectionsList)
            {
                ListViewItem cItem = m_cLVSections.Items.Add(cSection.Name);
                // Sections start unticked, so only those the user ticks get rebuilt.
                cItem.Checked = false;
                cItem.Tag = cSection;
            }
        }
        /// <summary>
        /// Chiamato alla selezione / deselezio di tutte le sezioni
        /// </summary>
        /// <param name="sender">Provenienza evento</param>
        /// <param name="e"> Parametri evento</param>
        private void m_ckSelAll_CheckedChanged(object sender, EventArgs e)
        {
            bool bRes = false;
            if (m_ckSelAll.Checked)
                bRes = true;

            //Seleziono tutti gli item di un oggetto di tipo ListView
            foreach (ListViewItem itm in m_cLVSections.Items)
            {
                // Set every item to the select-all state, so all sections are ticked or cleared at
                // once.
                itm.Checked = bRes;
            }
        }
        /// <summary>
        /// Chiamato al click del pulsante Ok
        /// </summary>
        /// <param name="sender">Provenienza evento</param>
        /// <param name="e"> Parametri evento</param>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Show a wait cursor for the rebuild; the arrow is set back before each return.
            this.Cursor = Cursors.WaitCursor;

            List<AnpSection> sectionList = new List<AnpSection>();
            foreach (ListViewItem item in m_cLVSections.Items)
            {
                if (item.Checked == true)
                {
                    // Every item's Tag holds its AnpSection from the constructor, so the cast
                    // yields that section, and the list keeps the list view's order.
                    AnpSection cSection = item.Tag as AnpSection;
                    sectionList.Add(cSection);
                }
            }

            //se non ci sono elementi selezionati esco
            if (sectionList.Count == 0)
            {
                // With nothing ticked, warn, restore the cursor and keep the dialog open without
                // setting a result.
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorNoSectSel);
                this.Cursor = Cursors.Arrow;
                return;
            }

            List<string> cMediaMapServicesList = new List<string>();

            Point3d offsetPoint = Point3d.Origin;

            AnpSectionsMng cSectMng = new AnpSectionsMng();
            cSectMng.RebuildSections(sectionList, m_cProfile, true, false, ref offsetPoint, ref cMediaMapServicesList);

            // Refresh the main palette only after the rebuild so it shows the rebuilt sections.
            Program.MainPalette.InitializeControl();
            this.Cursor = Cursors.Arrow;

            // OK tells the caller the rebuild ran; the Cancel button returns Cancel without
            // rebuilding.
            DialogResult = DialogResult.OK;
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
