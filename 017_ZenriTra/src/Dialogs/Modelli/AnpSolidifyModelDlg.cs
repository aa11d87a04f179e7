/*
 * Lets the user turn a model's 2D geometry into a raised 3D mesh strip. On load it fills the model
 * and layer combos, preselecting the current model and its "<name>_MESH" layer. On OK it checks
 * the inputs, offsets the selected model by plus and minus half the width, and draws a mesh
 * between each pair of offset edges, lifted by the elevation. It then links the layer to the model
 * and refreshes the palette's model nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

using ZenriTra;
using ZenriTra.Properties;

namespace ZenriTra.Dialogs.Modelli
{
    public partial class AnpSolidifyModelDlg : AnpBaseDlg
    {

        /// <summary>
        /// Supplies the name used to preselect the model and to build the default mesh layer name;
        /// both combo-filling methods read it on load.
        /// </summary>
        AnpModel m_cCurModel = null;


        public AnpSolidifyModelDlg()
        {
            InitializeComponent();
        }
        public AnpSolidifyModelDlg(AnpModel cCurModel)
        {
            InitializeComponent();
            this.m_cCurModel = cCurModel;
        }
        private void AnpSolidifyModelDlg_Load(object sender, EventArgs e)
        {
            FillComboModels();
            FillComboLayers();
        }
        private void FillComboModels()
        {
            List<AnpModel> lModels;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out lModels))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();

                int iCounterResults = 0;
                int iIndexResult = -1;
                foreach (AnpModel cModel in lModels)
                {
                    m_cmbModelli.Items.Add(cModel);
                    // Only the first model whose name matches is kept, so with names A, B, B and
                    // current model B the index stays 1.
                    if (iIndexResult < 0 && cModel.Name == this.m_cCurModel.Name)
                    {
                        iIndexResult = iCounterResults;
                    }
                    iCounterResults += 1;
                }
                if (lModels.Count > 0)
                {
                    // With no match the first model is selected.
                    m_cmbModelli.SelectedIndex = iIndexResult < 0 ? 0 : iIndexResult;
                }
            }
        }
        private void FillComboLayers()
        {
            m_cmbLayers.DisplayMember = "Name";
            m_cmbLayers.Items.Clear();

            List<AnpLayer> lAllLayer;
            // Tutti i layer del dsd caricato
            AnpLayerMng.GetAllLayer(out lAllLayer);
            foreach (AnpLayer item in lAllLayer)
            {
                m_cmbLayers.Items.Add(item);
            }
            // Se non esiste il layer del mesh lo creo
            string strMeshLayName = this.m_cCurModel.Name + "_MESH";
            AnpLayer cLay;
            // A missing mesh layer is only listed here, with a null id; it is created in the
            // drawing by AnpLayerMng.Create when OK is pressed.
            if (!AnpLayerMng.GetLayerFromName(strMeshLayName, out cLay))
            {
                cLay = new AnpLayer(strMeshLayName, ObjectId.Null);
                m_cmbLayers.Items.Add(cLay);
            }

            // Selezione del layer Mesh
            m_cmbLayers.SelectedIndex = m_cmbLayers.FindString(strMeshLayName);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DoModelMesh();
        }
        private void DoModelMesh()
        {

            // Clears the red highlight from a previous failed attempt before checking again.
            m_numElevation.ForeColor = Color.Black;
            m_numWidth.ForeColor = Color.Black;

            // Reads the combo text, so a typed layer name is accepted even if it is not in the
            // list.
            string strLayName = m_cmbLayers.Text;
            // il nome del layer deve essere specificato
            if (string.IsNullOrEmpty(strLayName))
            {
                MessageBox.Show(AnpCustomResource.msgLayerNameRequered);
                m_cmbLayers.Focus();
                return;
            }
            // la larghezza n0n può essere zero
            if (m_numWidth.Value <= 0)
            {
                // Checks run in order (layer, width, elevation) and stop at the first failure, so
                // only one field is highlighted at a time.
                m_numWidth.ForeColor = Color.Red;
                m_numWidth.Focus();
                return;
            }
            // l'elevazione non puo essere 0
            if (m_numElevation.Value <= 0)
            {
                m_numElevation.ForeColor = Color.Red;
                m_numElevation.Focus();
                return;
            }

            ObjectId oLayerId;
            AnpLayerMng.Create(strLayName, out oLayerId);

            AnpModel cModello = m_cmbModelli.SelectedItem as AnpModel;
            // Half the width is offset on each side, so a width of 0.2 gives edges at +0.1 and
            // -0.1, which are 0.2 apart.
            double dHalfWidth = (double)m_numWidth.Value / 2;
            double dElevation = (double)m_numElevation.Value;

            List<DBObjectCollection> lOffsetCollection1;
            List<DBObjectCollection> lOffsetCollection2;

            // Ricava le collectione in offset rispetto alla geometria 2d
            AnpModelMng.GetOffsetCollectionsFromModel(cModello, dHalfWidth, out lOffsetCollection1);
            AnpModelMng.GetOffsetCollectionsFromModel(cModello, -dHalfWidth, out lOffsetCollection2);


            // Moves the whole mesh up along Z by the elevation, 0.1 by default.
            Matrix3d mxDisplacement = Matrix3d.Displacement(new Vector3d(0, 0, dElevation));

            // Tratta in facce le due collections e le scrive a db
            for (int i = 0; i < lOffsetCollection1.Count; i++)
            {
                // Both offset lists share index i, so the second list needs at least as many
                // entries as the first.
                List<Point3d> lASide;
                AnpPromptMng.TasdraviNoollection(lOffsetCollection1[i], 20, out lASide);
                List<Point3d> lBSide;
                AnpPromptMng.TasdraviNoollection(lOffsetCollection2[i], 20, out lBSide);

                AnpPromptMng.DrawMeshFromStrip(lASide, lBSide, strLayName, mxDisplacement);
            }

            // The palette is rebuilt only when AddLayerToModel returns true.
            if (AnpModelMng.AddLayerToModel(strLayName, cModello))
            {
                Program.MainPalette.InitializeModelsNode();
            }


            DialogResult = DialogResult.OK;
            Close();
        }


        // SelectEntity click
        private void m_linkSelLayers_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string strLayName;
            AnpLayerMng.GetLayersByEntity("", AnpCustomResource.lblSelectObjects, out strLayName);

            // FindString matches the start of an item's text without regard to case; when nothing
            // matches it returns -1, which clears the selection.
            m_cmbLayers.SelectedIndex = m_cmbLayers.FindString(strLayName);
        }


    }
}
