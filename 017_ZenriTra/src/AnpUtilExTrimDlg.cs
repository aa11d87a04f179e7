/*
 * Collects drawing entities and passes them, with the vertices of a picked polyline, to
 * AnpPromptMng.DeleteEntitiesInContourn. The entities come either from one selected model or from
 * every layer that is on, unlocked and unfrozen. Load fills the model combo and forces
 * all-entities mode when there are no models. The radio handlers enable the combo only in model
 * mode. The link and the button both run ModelEmpty, which validates the choice, loops on the
 * polyline prompt, gathers candidate ids and wraps the changes in one undo mark. ExTrim instead
 * passes a model and two picked points to AnpSectionsMng.ExTrimPolylineFromModel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

using Properties = ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpUtilExTrimDlg : AnpBaseDlg
    {
        //Lista modelli
        List<AnpModel> m_cModelsList;

        /// <summary>
        /// Costruttore
        /// </summary>
        public AnpUtilExTrimDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Evento load della Form
        /// </summary>
        private void AnpUtilExTrimDlg_Load(object sender, EventArgs e)
        {
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                // Recupero dati dalla tabella
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in m_cModelsList)
                    m_cmbModelli.Items.Add(cModel);

                if (m_cModelsList.Count > 0)
                    m_cmbModelli.SelectedIndex = 0;
            }

            // With zero models the model option cannot be used, so all-entities mode is checked.
            // That check also disables the combo through radioButton3_CheckedChanged.
            if (m_cModelsList.Count == 0)
            {
                m_rbAllEntities.Checked = true;
                m_rbModel.Enabled = false;
            }
        }

        /// <summary>
        /// Evento di click sul link deli percorsi
        /// </summary>
        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The wait cursor covers the prompts and the entity processing. When ModelEmpty
            // returns false the dialog stays open so the user can retry.
            Cursor = Cursors.WaitCursor;
            bool fine = ModelEmpty();
            Cursor = Cursors.Arrow;
            if (fine) Close();
        }

        /// <summary>
        /// Evento di click sui pulsante del gruppo
        /// </summary>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            bool fine = ModelEmpty();
            Cursor = Cursors.Arrow;
            if (fine) Close();
        }

        /// <summary>
        /// Metodo che imposta il modello a vuoto
        /// </summary>
        private bool ModelEmpty()
        {
            // A combo selection is required only in model mode; in all-entities mode an empty
            // combo is accepted.
            if (!m_rbAllEntities.Checked && m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorModelSel);
                return false;
            }

            Entity polyEnt;
            int selRes;
            // The prompt repeats, writing msgFoundZero each time, while SelectEntity returns 1.
            // Any other result leaves the loop, and 2 ends the routine with no changes.
            while (true)
            {
                selRes = AnpPromptMng.SelectEntity(out polyEnt, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline, "");
                if (selRes != 1)
                    break;
                Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
            }

            // Controllo se la routine deve essere interrotta
            if (selRes == 2)
                return false;

            // Any result other than 1 or 2 continues with the 3D vertices of the picked polyline.
            List<Point3d> vertices = AnpPolylineMng.GetPoints3DFromPolyline(polyEnt.ObjectId);

            // Recupero l'elenco dei layer di interesse
            List<ObjectId> selIds = new List<ObjectId>();
            if (m_rbAllEntities.Checked)
            {
                List<AnpLayer> layerList;
                AnpLayerMng.GetAllLayers(out layerList);
                foreach (AnpLayer layer in layerList)
                {
                    // Layers that are off, locked or frozen contribute no ids. The type filter is
                    // the same one used in model mode.
                    if (!layer.IsOff && !layer.IsLocked && !layer.IsFrozen)
                    {
                        ObjectId[] entIds;
                        AnpLayerMng.GetEntIdArrayFromLayer(layer.Name, "LWPOLYLINE,POLYLINE,3DFACE,POINT,LINE,TEXT,CIRCLE,BLOCKREFERENCE,INSERT", out entIds);
                        selIds.AddRange(entIds);
                    }
                }
            }
            else
            {
                AnpModelMng.GetEntitiesFromModel(m_cmbModelli.SelectedItem as AnpModel, "LWPOLYLINE,POLYLINE,3DFACE,POINT,LINE,TEXT,CIRCLE,BLOCKREFERENCE,INSERT", out selIds);
            }

            // Apro l'undo mark
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            // This layer name goes to DeleteEntitiesInContourn in both modes, but the layer is
            // created only when m_rbNascondi is checked.
            string layerName = "ANP_ELEMENTI_ESCLUSI";
            // The state of m_ckPolyOnPoly is passed as the last argument of
            // DeleteEntitiesInContourn.
            bool onlyFrozen = m_ckPolyOnPoly.Checked;

            // Layer nel quale metto in evidenza le entità selezionate
            ObjectId layerId;
            if (m_rbNascondi.Checked)
                AnpLayerMng.Create(layerName, true, null, true, out layerId);

            // Nascondo le entità
            AnpPromptMng.DeleteEntitiesInContourn(selIds, m_rbNascondi.Checked, vertices, layerName, onlyFrozen);

            // Closing the undo mark here groups the layer creation and the entity changes into one
            // undo step.
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            return true;
        }

        /// <summary>
        /// Metodo che entra nella gestione della funzione di trim
        /// </summary>
        private void ExTrim()
        {
            if (m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            Point3d ptStart;
            // Any nonzero result from SelectPoint aborts without trimming and leaves the dialog
            // open.
            if (AnpPromptMng.SelectPoint(out ptStart, Properties.AnpCustomResource.msgSelPointStart) != 0)
                return;

            Point3d ptEnd;
            if (AnpPromptMng.SelectPoint(out ptEnd, Properties.AnpCustomResource.msgSelPointEnd) != 0)
                return;

            Cursor = Cursors.WaitCursor;
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            cSectionsMng.ExTrimPolylineFromModel(cModel, ptStart, ptEnd);
            Cursor = Cursors.Arrow;

            Close();
        }
        /// <summary>
        /// Together with radioButton3_CheckedChanged, this keeps the combo enabled only while
        /// m_rbModel is checked.
        /// </summary>
        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            m_cmbModelli.Enabled = m_rbModel.Checked;
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            m_cmbModelli.Enabled = !m_rbAllEntities.Checked;
        }
    }
}
