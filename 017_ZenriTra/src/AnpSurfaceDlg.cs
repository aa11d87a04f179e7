/*
 * Edits an existing surface or creates a new one, then triangulates and saves it. The constructor
 * copies the surface's settings into the controls, and Load fills the model combo and restores any
 * external border already stored on the surface. OK reads the controls and checks the input, then
 * triangulates through AnpTerrainMng and saves the surface; a new surface also gets its layer
 * added to the chosen model. The handlers share m_cSurface, which hidden borders and the colour
 * are written to at once, and m_cBorder, the external border that is used only when OK runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public partial class AnpSurfaceDlg : System.Windows.Forms.Form
    {
        // lista dei modelli
        List<AnpModel> m_cModelsList = null;

        /// <summary>
        /// Surface being edited; with the ref constructor this is the caller's object, so Name,
        /// ColorIndex and Borders changes made here reach the caller.
        /// </summary>
        AnpSurface m_cSurface = null;

        /// <summary>
        /// True when creating; it gates the duplicate-name check and the step that adds the layer
        /// to the model, and leaves the name box enabled.
        /// </summary>
        bool m_bIsNew;
        // poylinea di confine
        AnpBorder m_cBorder = null;

        /// <summary>
        /// Leaves m_bIsNew false, so OK treats this blank surface as existing: no duplicate-name
        /// check and no model layer update.
        /// </summary>
        public AnpSurfaceDlg()
        {
            InitializeComponent();

            // istanzio l'oggetto
            m_cSurface = new AnpSurface();
        }

        public AnpSurfaceDlg(ref AnpSurface cSurface, bool bIsNew)
        {
            InitializeComponent();

            // assegno l'oggetto
            m_cSurface = cSurface;

            // mostro il colore
            m_btnColor.BackColor = AnpUtil.GetColor(m_cSurface.ColorIndex);

            // indica se è una nuova superficie
            m_bIsNew = bIsNew;

            // carico il lato massimo della superficie se rientra nel limite del controllo
            if ((double)m_NumMaxLato.Maximum >= m_cSurface.MaxLato)
                m_NumMaxLato.Value = (decimal)m_cSurface.MaxLato;

            // Must come after setting m_NumMaxLato.Value, because its ValueChanged handler forces
            // this box on; this line restores the stored flag.
            m_ckEsclTriangles.Checked = m_cSurface.ExcludeTriangles;
            m_NumMaxLato.Enabled = m_ckEsclTriangles.Checked;

            m_ckVerifyIntersects.Checked = m_cSurface.VerifyVincles;

            // An existing surface keeps its name, so the text box is disabled.
            if (!bIsNew)
            {
                // disabilito i controlli
                m_txtName.Enabled = false;
            }
            // This option is read from the persisted settings, not from the surface, and OK writes
            // it back there.
            m_ckPolyFaceMesh.Checked = Settings.Default.g_bCreatePolyFace;
        }

        /// <summary>
        /// Loads the models into the combo and picks one: an existing surface gets its own model by
        /// name plus its stored name; a new surface with no csModelName gets the first model;
        /// otherwise the model named csModelName is selected. If loading fails, the combo is left
        /// unchanged.
        /// </summary>
        private void LoadModels(string csModelName)
        {
            // ciclo i modelli
            if (!Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
                return;

            // pulisco il combo
            m_cmbModelli.DisplayMember = "Name";
            // Cleared before refilling, so reloading after a new model is created does not
            // duplicate entries.
            m_cmbModelli.Items.Clear();

            // carico i modelli
            foreach (AnpModel cModel in m_cModelsList)
                m_cmbModelli.Items.Add(cModel);

            // se la superficie non è nuova, controllo il modello ad essa associato
            if (m_cSurface.ModelHandle != 0)
            {
                // Matches by Name against the combo items; if several items share the name, the
                // last one wins.
                AnpModel cModel;

                // recupero il modello
                Program.AnpDocument.Database.GetModel(m_cSurface.ModelHandle,out cModel);

                // ciclo il combo
                foreach (AnpModel cCBModel in m_cmbModelli.Items)
                {
                    // assegno solo se i nomi coincidono
                    if (cCBModel.Name == cModel.Name)
                        m_cmbModelli.SelectedItem = cCBModel;
                }

                // Set after the selection, because selecting fires
                // m_cmbModelli_SelectedIndexChanged, which overwrites the box with "S_" plus the
                // model name.
                m_txtName.Text = m_cSurface.Name;
            }
            else
            {
                // imposto il modello selezionato come prima voce
                if (String.IsNullOrEmpty(csModelName) && m_cModelsList.Count > 0)
                {
                    // Setting the index already fires the selection handler; both it and the next
                    // lines produce the default name, e.g. model "A" gives "S_A".
                    m_cmbModelli.SelectedIndex = 0;

                    AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
                    m_txtName.Text = "S_" + cModel.Name;
                }
                else
                {
                    // ciclo i modelli
                    foreach (AnpModel cModel in m_cmbModelli.Items)
                        if (cModel.Name == csModelName)
                            m_cmbModelli.SelectedItem = cModel;
                }
            }
        }

        // caricamento del form
        private void AnpSurfaceDlg_Load(object sender, EventArgs e)
        {
            // An empty name makes a new surface default to the first model.
            LoadModels(""); 

            // recupero il layer
            AnpLayer layer = null;

            // When the surface's layer exists, the layer colour replaces the surface colour, and
            // the swatch is updated to match.
            if (AnpLayerMng.GetLayerFromName(m_cSurface.LayerName, out layer))
            {
                m_cSurface.ColorIndex = layer.ColorIndex;
                m_btnColor.BackColor = AnpUtil.GetColor(m_cSurface.ColorIndex);
            }

            // se esiste già recupero la polilinea
            m_cBorder = m_cSurface.BorderExtern;

            // The view and delete links are shown only when an external border is present.
            if (m_cBorder != null)
            {
                m_lkDelPolyBorder.Visible = true;
                m_lkViewPolyBorder.Visible = true;
            }
        }

        /// <summary>
        /// Each check that fails shows a message and returns with the dialog still open; only after
        /// all of them pass are settings saved and the surface triangulated, saved and the palette
        /// refreshed.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModelli.SelectedIndex == -1)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            // Whitespace passes this check; it is left to AnpUtil.IsCorrectName.
            if (m_txtName.Text == "")
            {
               MessageBox.Show(Properties.AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
               return;
            }

            // controllo che il nome sia corretto
            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
               MessageBox.Show(Properties.AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
               return;
            }

            // in fase di inserimento, se esiste gia un altra superficie con stesso nome non permetto il salvataggio
            if (m_bIsNew)
            {
                // Only new surfaces are checked for a clash, using an exact, case-sensitive
                // comparison of names.
                List<AnpSurface> cSurfaceLst = null;

                // provo a recuperarla dal database
                Program.AnpDocument.Database.LoadSurfacesFromDb(out cSurfaceLst);

                // ciclo le superfici
                foreach (AnpSurface surface in cSurfaceLst)
                {
                    // assegno solo se i nomi coincidono
                    if (m_txtName.Text == surface.Name)
                    {
                        MessageBox.Show(Properties.AnpCustomResource.msgSurfaceExist, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }


            // salvo la variabile di stato finestra
            Settings.Default.g_bCreatePolyFace = m_ckPolyFaceMesh.Checked;
            // The option is saved before triangulating, so it persists even if triangulation
            // fails.
            Settings.Default.Save();


            // clessidra
            this.Cursor = Cursors.WaitCursor;

            // nome superficie
            m_cSurface.Name = m_txtName.Text;

            // recupero il layer
            string strLayerName = m_cSurface.LayerName;

            // Used only when the surface has no layer yet: the prefix, an underscore and the
            // upper-cased name, e.g. name "s_a" gives the prefix followed by "_S_A".
            if (String.IsNullOrEmpty(strLayerName))
                strLayerName = AnpCommon.LayerSuperfici + "_" + m_txtName.Text.ToUpper();


            // The colour comes from m_cSurface, which Load or SelectColor may have changed.
            short shColorIndex = m_cSurface.ColorIndex;
            // When exclusion is unchecked this is replaced by 1000000 before triangulating; the
            // control value is read again later for saving.
            double fMaxLato = (double)m_NumMaxLato.Value;
            bool bVerifyIntersects = m_ckVerifyIntersects.Checked;
            int iFiltro = (int)m_numFiltro.Value;

            // se non devo triangolare i lati
            if (!m_ckEsclTriangles.Checked)
                fMaxLato = 1000000;

            // recupero il modello
            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            // istanzio
            AnpTerrainMng cTerrainMng = new AnpTerrainMng();

            // istanzio oggetto triangoli
            List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cFaceLstTR = new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>();

            // A border whose polyline is invalid or erased is dropped, so triangulation runs
            // without an external border.
            if(m_cBorder != null)
            {
                if (!m_cBorder.PolyId.IsValid || m_cBorder.PolyId.IsErased)
                    m_cBorder = null;
            }
            

            //    INIZIALIZZAZIONE BARRA DI CARICAMENTO
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreaTriangles, Properties.AnpCustomResource.msgCreaTrianglesProgr, true, 2, 0);

            // visualizzo la barra di caricamento
            Program.AnpProgressBar.DoShow(Program.MainPalette);

            // controllo se devo triagolare bordi
            if (!cTerrainMng.CreateSurfaceWithBordersTr(strLayerName, shColorIndex, cModel, m_cSurface.GroupId, m_cBorder, m_cSurface.Borders, fMaxLato, bVerifyIntersects, ref cFaceLstTR, m_cSurface.FileReportName,iFiltro, false))
            {
                // chiudo la barra
                Program.AnpProgressBar.Close();

                // On failure the message goes to the editor and the dialog closes without setting
                // DialogResult to OK; nothing is saved.
                AnpPromptMng.EditorWriteMessage(" " + Properties.AnpCustomResource.msgErrorTriangolation);

                Cursor = Cursors.Arrow;    
                Close();
                return;        
            }

            // chiudo la barra
            Program.AnpProgressBar.Close();

            // richiamo la funzione di salvataggio della superficie
            fMaxLato = (double)m_NumMaxLato.Value;
            // Saving stores the value the user typed, not the 1000000 substitute, plus whether the
            // limit applies.
            bool bIsScalato = m_ckEsclTriangles.Checked;
            bool bVerify = m_ckVerifyIntersects.Checked;
            ObjectId cObjId = m_cSurface.ObjectId;

            cTerrainMng.SaveSurface(ref cObjId, m_cSurface.Name, -1, strLayerName, cFaceLstTR, cModel.Handle,
                                    shColorIndex, m_cSurface.FileReportName, fMaxLato, bIsScalato, bVerify,
                                    m_cBorder, m_cSurface.Borders, m_cSurface.IsProgetto,false, false);

            // se è nuova
            if (m_bIsNew)
            {
                // recupero il layer
                AnpLayer cLayer;

                // A new surface registers its layer with the selected model: the layer is appended
                // to the model's Layers and the model is saved under the same name and ObjectId.
                AnpLayerMng.GetLayerFromName(strLayerName, out cLayer);

                List<AnpLayer> cLayersLst = cModel.Layers;
                cLayersLst.Add(cLayer);

                // salvo il modello aggiungendo il layer delle superfici
                AnpModelMng.SaveModel(cModel.Name, cLayersLst, cModel.ObjectId, true);
            }


            if(m_ckPrintSurf.Checked)
            {
                // Runs only on request, after the surface has been saved, for the whole selected
                // model.
                AnpSurfacesMng.CalculateTrianglesSurface(cModel);
            }

            // inizializzo il pannello
            Program.MainPalette.InitializeControl();

            // clessidra
            this.Cursor = Cursors.Arrow;

            // tutto ok
            this.DialogResult = DialogResult.OK;

            Close();
        }

        /// <summary>
        /// The link and the swatch both open the same colour picker.
        /// </summary>
        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// Uses the AutoCAD colour dialog and keeps only its colour index; on cancel the surface
        /// and the swatch stay unchanged.
        /// </summary>
        void SelectColor()
        {
            // chiamo la funzione dialogo
            Autodesk.AutoCAD.Windows.ColorDialog cColorDlg = new Autodesk.AutoCAD.Windows.ColorDialog();

            // verifico se ok
            if (cColorDlg.ShowDialog() == DialogResult.OK)
            {
                m_cSurface.ColorIndex = cColorDlg.Color.ColorIndex;
                m_btnColor.BackColor = AnpUtil.GetColor(m_cSurface.ColorIndex);
            }
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// Closing comes from the button's DialogResult of Cancel and from the form's CancelButton,
        /// not from this handler.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// KeyValue 46 is Keys.Delete; on No it returns.
        /// </summary>
        private void m_lvBorders_KeyUp(object sender, KeyEventArgs e)
        {
            // se premo il canc
            if (e.KeyValue == 46)
            {
                // chiedo conferma
                if (MessageBox.Show(Properties.AnpCustomResource.msgSureDelObjectSel,"", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
            }
        }

        /// <summary>
        /// The button and the link both start the polyline selection.
        /// </summary>
        private void m_cBtnSelPoint_Click(object sender, EventArgs e)
        {
            SelectPolyline();
        }

        private void m_linkNewBorder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPolyline();
        }


        // seleziona una polilinea
        void SelectPolyline()
        {
            // recupero l'oggetto in ogni caso
            Autodesk.AutoCAD.DatabaseServices.Entity cEnt = null;

            // seleziono una polilinea chiusa
            if (AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline, "") >= 1)
            {
                // A result of 1 or more from SelectEntity counts as failure; only 0 carries on
                // with cEnt set.
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgobjError);
                return;
            }

            // il set dell'oggetto selezionato
            AnpPromptMng.SetImpliedSelection(cEnt.ObjectId);

            List<Autodesk.AutoCAD.Geometry.Point3d> points3d = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);

            // Passed to AnpBorder; it is false only for a Polyline3d.
            bool bIsChiusa2D = true;

            // per evitare di prelevare la 3d come 2d
            if (cEnt is Polyline3d)
                bIsChiusa2D = false;

            // Replaces any earlier external border; it reaches the surface only through
            // triangulation and SaveSurface on OK.
            m_cBorder = new AnpBorder(ZenriTra.Properties.AnpCustomResource.msgContEsterno, cEnt.ObjectId, AnpBorderType.OUT, bIsChiusa2D, "");

            m_lkDelPolyBorder.Visible = true;
            m_lkViewPolyBorder.Visible = true;

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            // refresho la palette
            Program.MainPalette.InitializeModelsNode();
        }

        /// <summary>
        /// The limit can be edited only while exclusion is on; the ValueChanged handler keeps the
        /// pair in step the other way.
        /// </summary>
        private void m_ckEsclTriangles_CheckedChanged(object sender, EventArgs e)
        {
            m_NumMaxLato.Enabled = m_ckEsclTriangles.Checked;
        }

        private void m_linkHides_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectHides();
        }

        // seleziona gli hidden
        void SelectHides()
        {
            // Each selected polyline is appended to m_cSurface.Borders as a HIDE border straight
            // away, not when OK is pressed.
            ObjectId[] cObjIdLst = null;

            // seleziono le poliline
            AnpPromptMng.SelectEntities("POLYLINE,LWPOLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline, out cObjIdLst);

            // An empty selection returns without changes.
            if (cObjIdLst.Length == 0)
                return;

            DBObject cEnt;

            // ciclo gli item selezionati
            foreach (ObjectId cObjId in cObjIdLst)
            {
                // recupero l'oggetto
                AnpPromptMng.GetEntityById(cObjId, out cEnt);

                // Same 2D/3D rule as in SelectPolyline.
                bool bIsChiusa2D = true;
                
                // controllo il tipo
                if (cEnt is Polyline3d)
                    bIsChiusa2D = false;

                // creo un bordo
                AnpBorder cBorder = new AnpBorder("", cEnt.ObjectId, AnpBorderType.HIDE, bIsChiusa2D, "");

                // aggiungo
                m_cSurface.Borders.Add(cBorder);
            }
        }

        private void m_btnHides_Click(object sender, EventArgs e)
        {
            SelectHides();
        }

        /// <summary>
        /// Creates a model through the palette; on success the combo is reloaded and the new model
        /// is selected by the name returned in strName.
        /// </summary>
        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            // parametro passato come riferimento
            string strName = null;

            // chiamo il comando
            if (!Program.MainPalette.CreateModel(ref strName))
                return;

            // carico il model
            LoadModels(strName);
        }

        /// <summary>
        /// Opens help video content for the key "SURFACE".
        /// </summary>
        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            // chiamo il servizio
            AnpDownloadVideoMng.ShowVideo("SURFACE");
        }

        /// <summary>
        /// Only the dialog's reference is cleared; the polyline is not touched, and OK then
        /// triangulates without an external border.
        /// </summary>
        private void m_lkDelPolyBorder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_cBorder = null;
          
            m_lkDelPolyBorder.Visible = false;
            m_lkViewPolyBorder.Visible = false;
        }

        private void m_lkViewPolyBorder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Reachable only while a border is set, since the link is hidden otherwise; it
            // highlights the polyline and zooms to it.
            AnpPromptMng.SetImpliedSelection(m_cBorder.PolyId);
            AnpPromptMng.ZoomToEntity(m_cBorder.PolyId,50);
        }

        /// <summary>
        /// Entering a limit turns exclusion on, so the typed value takes effect.
        /// </summary>
        private void m_NumMaxLato_ValueChanged(object sender, EventArgs e)
        {
           m_ckEsclTriangles.Checked = true;
        }

        /// <summary>
        /// Any model change overwrites the name with "S_" plus the model name, which is why
        /// LoadModels restores an existing surface's name afterwards.
        /// </summary>
        private void m_cmbModelli_SelectedIndexChanged(object sender, EventArgs e)
        {
            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
            if (cModel != null)
                m_txtName.Text = "S_" + cModel.Name;
        }
    }
}
