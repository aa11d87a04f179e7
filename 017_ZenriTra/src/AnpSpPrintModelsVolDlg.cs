/*
 * Edits and calculates a cut-and-fill volume between a terrain model and a project model, then
 * offers a report on the result. The Load handler fills both model lists and seeds a shared
 * CutAndFillContext from an already stored volume. The OK handler validates the inputs, meshes the
 * terrain model if it has no mesh, and runs the calculation through that same context. The report
 * button works only after stored results were loaded or a calculation succeeded, which
 * m_bPrintReport tracks. The polyline link only stores the picked border in the context, so it
 * must be used before OK for that border to reach the calculation.
 */
using ZenriTra.Class;
using ZenriTra.Class.Spianamenti;
using ZenriTra.Dialogs.Spianamenti;
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpSpPrintModelsVolDlg : Form
    {
        /// <summary>
        /// Volume being edited; Load reads its stored handles, flags and results, and OK copies its
        /// ObjectId into the context.
        /// </summary>
        AnpVolumeModel m_cVolume = null;
        /// <summary>
        /// Shared state between Load, the polyline pick, OK and the report: it carries inputs into
        /// VolumeCutAndFill and results back out. It is created in Load, so no handler here may run
        /// before the form has loaded.
        /// </summary>
        Class.CutAndFillContext m_cContex;
        /// <summary>
        /// True only while the context holds usable results, either restored from a stored volume
        /// in Load or produced by a successful OK; DoVolumeReport refuses to run otherwise.
        /// </summary>
        bool m_bPrintReport = false;

        /// <summary>
        /// csModelName, when not empty, is matched against model names in Load to preselect the
        /// project model and to pick a different terrain model.
        /// </summary>
        public AnpSpPrintModelsVolDlg(AnpVolumeModel cVolume, string csModelName = "")
        {
            InitializeComponent();

            m_cVolume = cVolume;
            CurModel = csModelName;

            // Both labels get their text from the resource class here, replacing what the designer
            // resources set.
            this.m_lblScavo.Text = AnpCustomResource.msgVolumeScavo2;
            this.m_lblVolriporto.Text = AnpCustomResource.msgVolumeRiporto2;
        }

        #region "Form Events"
        private void AnpUtilPrintModelsVolDlg_Load(object sender, EventArgs e)
        {

            // A fresh context on every load discards any border or results from an earlier showing
            // of the same form instance.
            m_cContex = new Class.CutAndFillContext();


            // If the models cannot be loaded, both combo boxes stay empty and every later lookup
            // by index or name finds nothing.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();

                m_cmbModelliProj.DisplayMember = "Name";
                m_cmbModelliProj.Items.Clear();

                // Both lists hold the same AnpModel instances, so the reference equality test in
                // the click handlers detects choosing one model for both roles.
                foreach (var cModel in cModels)
                {
                    m_cmbModelli.Items.Add(cModel);
                    m_cmbModelliProj.Items.Add(cModel);

                    if (cModel.Handle == m_cVolume.ModelHandle)
                        m_cmbModelli.SelectedItem = cModel;

                    if (cModel.Handle == m_cVolume.ModelProjHandle)
                        m_cmbModelliProj.SelectedItem = cModel;
                }

                // In caso non abbia assegnato i modelli al volume 
                // e ci sia almeno un modello seleziono il primo nella lista dei modelli
                if (cModels.Count > 0 && m_cmbModelli.SelectedIndex == -1)
                    m_cmbModelli.SelectedIndex = 0;

                // In caso non abbia assegnato i modelli al volume 
                // e ci sia almeno un modello seleziono il secondo nella lista dei modelli
                if (cModels.Count > 1 && m_cmbModelliProj.SelectedIndex == -1)
                    m_cmbModelliProj.SelectedIndex = 1;

            }


            // This block runs after the handle-based preselection and overrides it whenever a name
            // was passed in.
            if (!string.IsNullOrEmpty(CurModel))
            {
                // FindStringExact compares against the displayed text, which is the Name property
                // set as DisplayMember above; -1 leaves the earlier selection alone.
                var newIndex = m_cmbModelliProj.FindStringExact(CurModel);
                if (newIndex >= 0)
                {
                    m_cmbModelliProj.SelectedIndex = newIndex;
                }

                // Picks the first model whose name differs from CurModel, so the terrain list
                // avoids the project choice; with models named A and B and CurModel "B", index 0
                // (A) is chosen.
                for (int i = 0; i < m_cmbModelli.Items.Count; i++)
                {
                    var cStr = ((AnpModel)m_cmbModelli.Items[i]).Name;
                    if (cStr != CurModel)
                    {
                        m_cmbModelli.SelectedIndex = i;
                        break;
                    }
                }
            }


            m_txtName.Text = m_cVolume.Name;

            m_ckDrawAree.Checked = m_cVolume.DrawAree;
            m_ckNumTriangoli.Checked = m_cVolume.DrawTriangles;
            m_ckViewReport.Checked = m_cVolume.PrintReport;

            // Se l'entità è già inserita nel Db, disattivo il textbox del nome
            // La prima volta può essere che è già nel db
            // ma nel recupero del cut & fill context la comanda non inserisce nell'id nel volume model
            if (m_cVolume.ObjectId.IsValid)
            {
                if (m_cVolume.ObjectId.IsErased == false)
                {
                    m_txtName.Enabled = false;
                    m_txtName.Text = m_cVolume.Name;

                    m_cContex.VolName = m_cVolume.Name;
                    m_cContex.VolRiporto = m_cVolume.Riporto;
                    m_cContex.VolScavo = m_cVolume.Scavo;
                    m_cContex.Area2D = m_cVolume.Area;

                    m_cContex.TerrainArea2D = m_cVolume.AreaTerreno;
                    m_cContex.ProjectArea2D = m_cVolume.AreaProgetto;

                    m_cContex.DetailFileName = m_cVolume.DetailsFileName;

                    m_bPrintReport = true;
                }
            }




            // Displays the volume's stored values, not the context, rounded to three decimals:
            // 12.34567 shows as 12.346.
            m_txtScavo.Text = Math.Round(m_cVolume.Scavo, 3).ToString();
            m_txtVolRiporto.Text = Math.Round(m_cVolume.Riporto, 3).ToString();
            m_txtArea2D.Text = Math.Round(m_cVolume.Area, 3).ToString();
        }

        #endregion

        #region "Eventi controlli"
        /// <summary>
        /// Validates the same inputs as OK, then asks the user to pick a polyline; only the chosen
        /// entity's ObjectId is kept, as the context's border.
        /// </summary>
        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (m_txtName.Text == "")
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                    return;
                }


                // Controllo che abbia assegnato almeno un modello

                AnpModel cModel = null;
                if (m_cmbModelli.SelectedItem != null)
                    cModel = m_cmbModelli.SelectedItem as AnpModel;
                else
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoModelTerrainSel);
                    return;
                }


                // Controllo che abbia assegnato un modello progetto
                AnpModel cModelProj = null;
                if (m_cmbModelliProj.SelectedItem != null)
                    cModelProj = m_cmbModelliProj.SelectedItem as AnpModel;
                else
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoModelProjSel);
                    return;
                }

                // Controllo che i modelli assegnati non siano uguali

                if (cModel == cModelProj)
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgModelTerrProj);
                    return;
                }


                string csVolumiName = m_txtName.Text;
                bool bDrawHatch = m_ckDrawAree.Checked;
                bool bViewCad = false;
                bool bViewReport = m_ckViewReport.Checked;
                bool bDrawTriangle = m_ckNumTriangoli.Checked;

                double dPunctulX = (double)m_NumPassoX.Value;
                double dPunctulY = (double)m_NumPassoY.Value;

                // Nome Layer dei volumi
                string csLayer = AnpCommon.LayerVolumi + "_" + csVolumiName.ToUpper();


                bool bIsHorizontal = false;

                double dQuota = 0;
                // The filter allows both heavy and lightweight polylines; any status other than
                // OK, such as a cancel, leaves BorderId unchanged.
                var Status = AnpPromptMng.SelectEntity(out Entity cEntId,
                    "POLYLINE,LWPOLYLINE",
                    AnpCustomResource.msgSelPolyCont, "");

                if (Status != (int)AnpCommon.StatusInput.OK)
                    return;

                var cBase = cEntId.ObjectId;

                m_cContex.BorderId = cBase;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reuses the link handler; passing nulls works because that handler never reads sender or
        /// the event arguments.
        /// </summary>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            m_linkSelPoly_LinkClicked(null, null);
        }

        private void m_ckDrawAree_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void m_ckNumTriangoli_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs the cut-and-fill calculation; every early return still passes through finally,
        /// which closes the progress bar and reinitializes the palette.
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            try
            {

                // The details file is named from the raw text box, before sanitizing, and placed
                // in the folder returned by GetDwgPath, e.g. name "V1" gives "V1.dat" there.
                if (string.IsNullOrEmpty(m_cContex.DetailFileName))
                {
                    var cPath = AnpPromptMng.GetDwgPath();
                    m_cContex.DetailFileName = System.IO.Path.Combine(cPath, $"{m_txtName.Text}.dat");
                }


                // Cleared before any work so a failed or abandoned calculation cannot leave older
                // results available to the report.
                m_bPrintReport = false;

                Program.AnpProgressBar = new AnpProgressBar("Volume", "Calculate ", false, 2, 1);
                Program.AnpProgressBar.Show(Program.MainPalette);


                // The sanitized name is reused for the mesh layer, the context name and the volume
                // layer, so the name check must follow this step.
                string csVolumiName = AnpLayerMng.SanitizeLayerName(m_txtName.Text);

                if (string.IsNullOrEmpty(csVolumiName))
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                    return;
                }




                // Controllo che abbia assegnato almeno un modello

                AnpModel cModel = null;
                if (m_cmbModelli.SelectedItem != null)
                    cModel = m_cmbModelli.SelectedItem as AnpModel;
                else
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoModelTerrainSel);
                    return;
                }


                // Controllo che abbia assegnato un modello progetto
                AnpModel cModelProj = null;
                if (m_cmbModelliProj.SelectedItem != null)
                    cModelProj = m_cmbModelliProj.SelectedItem as AnpModel;
                else
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoModelProjSel);
                    return;
                }

                // A terrain model without a mesh gets one built on a new layer named after the
                // volume with a _TRN suffix; the layer is added to the model, "0" becomes current
                // again and the model is hidden. This happens before the equality check, so a mesh
                // can be created even when the run is then refused.
                if (!cModel.HasMesh())
                {
                    string csNewLayer = $@"{csVolumiName}_TRN";
                    AnpLayerMng.CreateEmpty(csNewLayer, 1, true);
                    AnpTerrainMng cMng = new AnpTerrainMng();

                    cMng.MeshFromModel(cModel, csNewLayer);
                    AnpModelMng.AddLayerToModel(csNewLayer, cModel);
                    AnpLayerMng.SetCurrentLayer("0");
                    AnpModelMng.HiddenModel(cModel);
                }

                // Controllo che i modelli assegnati non siano uguali

                if (cModel == cModelProj)
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgModelTerrProj);
                    return;
                }

                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.AnpProgressBar.SetProgressBarValue(1);
                Program.AnpProgressBar.SetProgressBarValue2(1);


                m_cContex.ObjectId = m_cVolume.ObjectId;
                m_cContex.Model = cModel;
                m_cContex.ModelProjet = cModelProj;
                m_cContex.DrawHatch = m_ckDrawAree.Checked;
                m_cContex.NumTriangle = m_ckNumTriangoli.Checked;
                m_cContex.VolName = csVolumiName;
                // Layer name is the volumes layer prefix, an underscore and the upper-cased name,
                // e.g. "v1" gives the prefix plus "_V1".
                m_cContex.Layer = AnpCommon.LayerVolumi + "_" + m_cContex.VolName.ToUpper();
                m_cContex.IsHorizontal = false;
                m_cContex.QuotaHoriz = 0;
                m_cContex.CreateModel = true;
                m_cContex.Type = AnpVolumeType.DEFAULT;

                var surf = new AnpSurfacesMng();
                // VolumeCutAndFill fills the context's volume and area fields; on failure its
                // static Error text is written to the command line and the report stays disabled.
                AnpCommon.Status Status = surf.VolumeCutAndFill(m_cContex);
                if (Status != AnpCommon.Status.Ok)
                {
                    AnpPromptMng.WriteMessage("\n" + AnpSurfacesMng.Error);
                    return;
                }
                m_txtScavo.Text = Math.Round(m_cContex.VolScavo, 3).ToString();
                m_txtVolRiporto.Text = Math.Round(m_cContex.VolRiporto, 3).ToString();
                m_txtArea2D.Text = Math.Round(m_cContex.Area2D, 3).ToString();
                m_bPrintReport = true;


                Program.AnpProgressBar.SetProgressBarPrincValue(2);
                Program.AnpProgressBar.SetProgressBarValue(1);
                Program.AnpProgressBar.SetProgressBarValue2(1);
            }
            catch (Exception ex)
            {
                // Any exception leaves the report disabled, even if part of the context was
                // already updated.
                m_bPrintReport = false;
                AnpPromptMng.WriteMessage("\n" + ex.Message);
            }
            finally
            {
                Program.AnpProgressBar.Close();
                Program.MainPalette.InitializeControl();
            }
        }

        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            AnpDownloadVideoMng.ShowVideo("VOLUMI_MODEL");
        }


        /// <summary>
        /// The dialog is hidden while the report runs and shown again in finally, on success or
        /// failure; a non-Ok status is turned into an exception so one message box shows the error.
        /// </summary>
        private void m_btnReport_Click(object sender, EventArgs e)
        {
            try
            {
                Hide();
                if (DoVolumeReport(out string error) != AnpCommon.Status.Ok)
                    throw new Exception(error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Show();
            }
        }

        /// <summary>
        /// Builds a report from the context's results and the names of the selected models, then
        /// shows it modally; any failure comes back as Error with the message in error.
        /// </summary>
        AnpCommon.Status DoVolumeReport(out string error)
        {
            error = string.Empty;
            try
            {
                // Guards against reporting from an empty or stale context; the flag is set only by
                // Load for stored volumes or by a successful OK.
                if (!m_bPrintReport)
                {
                    error = "Calculate volume first!";
                    return AnpCommon.Status.Error;
                }

                CPVReport cReport = new CPVReport();
                cReport.Volume = new Class.Spianamenti.AnpVolumeRow()
                {
                    Area = m_cContex.Area2D,
                    Name = m_cContex.VolName,
                    Riporto = m_cContex.VolRiporto,
                    Scavo = m_cContex.VolScavo
                };

                AnpModel cModel1 = null;
                if (m_cmbModelli.SelectedItem != null)
                {
                    cModel1 = m_cmbModelli.SelectedItem as AnpModel;
                    cReport.ModelloTerreno = cModel1.Name;
                }
                // Areas and the details file come from the context even when no model is selected,
                // in which case the model names are left unset.
                cReport.AreaTerreno = m_cContex.TerrainArea2D;

                AnpModel cModel2 = null;
                if (m_cmbModelliProj.SelectedItem != null)
                {
                    cModel2 = m_cmbModelliProj.SelectedItem as AnpModel;
                    cReport.ModelloProgetto = cModel2.Name;
                }
                cReport.AreaProgetto = m_cContex.ProjectArea2D;
                cReport.DetailsFileName = m_cContex.DetailFileName;
                cReport.Context = m_cContex;

                new AnpReportVolumeCumoloDlg(cReport).ShowDialog();
                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        #endregion

        #region "Variabili globali"

        /// <summary>
        /// Model name passed to the constructor; empty means Load keeps the handle-based or default
        /// selections.
        /// </summary>
        string CurModel = string.Empty;

        #endregion


    }

}
