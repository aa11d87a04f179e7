/*
 * Lets the user pick two point cloud entities, A and B, plus X and Y grid steps and an output
 * layer for a surface difference analysis, and keeps the choices in public fields. On load it
 * restores the steps saved in the drawing dictionary and, if the drawing holds at least two
 * clouds, takes the first two as defaults. Each select link hides the form while a cloud is picked
 * in the active document, then shows that cloud's file name and passes false to Visible for it.
 * The Create handler checks the steps and layer, then writes the steps back under the same keys
 * that load reads.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra.Dialogs.Superfici
{
    public partial class AnpSurfaceDiffAnalisysDlg : Form
    {

        // fields ...
        public string? FileNameA;
        public string? FileNameB;
        /// <summary>
        /// Ids of clouds A and B. The select links and BtnInvert overwrite them, and FileNameA and
        /// FileNameB are refreshed from them each time.
        /// </summary>
        public ObjectId cCloudAId;
        public ObjectId cCloudBId;
        public double StepX;
        public double StepY;
        public string? LayerOut;



        //
        // constructor/destructor
        //

        public AnpSurfaceDiffAnalisysDlg()
        {
            InitializeComponent();
        }



        //
        // event handling functions ...
        //

        private void AnpSurfaceDiffAnalisysDlg_Load(object sender, System.EventArgs e) {
            Text = "Melbelix - " + AnpCustomResource.m_mnuSurfDifAnalisys;

            // Defaults are set first, so 5.0 stands if the dictionary read leaves the ref value
            // untouched.
            StepX = 5.0;
            StepY = 5.0;
            AnpPromptMng.ReadFromDbDictionaryAsDouble("SUR-ANLS-STEPX", ref StepX);
            m_DX.Value = Convert.ToDecimal(StepX);
            AnpPromptMng.ReadFromDbDictionaryAsDouble("SUR-ANLS-STEPY", ref StepY);
            m_DY.Value = Convert.ToDecimal(StepY);

            // For default ... check for first 2 pointcloud entity in drawing
            ObjectId[] lPoints;
            AnpPromptMng.GetEntitiesIdByType("ACDBPOINTCLOUDEX,ACDBPOINTCLOUD", out lPoints);
            // Needs two or more clouds; with zero or one, both ids keep their default value and
            // the name boxes stay empty.
            if (lPoints.Length > 1) {
                cCloudAId = lPoints[0];
                string? lFileName;
                AnpCloudPointsMng.GetFileName(cCloudAId, out lFileName);
                m_txtCloudNameA.Text = Path.GetFileNameWithoutExtension(lFileName); 
                AnpPromptMng.Visible(cCloudAId, false);
                FileNameA = lFileName;                    
                cCloudBId = lPoints[1];
                AnpCloudPointsMng.GetFileName(cCloudBId, out lFileName);
                m_txtCloudNameB.Text = Path.GetFileNameWithoutExtension(lFileName); 
                AnpPromptMng.Visible(cCloudBId, false);
                FileNameB = lFileName;                    
            }
        }



        // 
        // Load Cloud B
        //
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Saved first because the out arguments below overwrite cCloudBId at once; it is put
            // back if picking fails.
            ObjectId lPrevB = cCloudBId;
            // For default two PointCloud entities in drawing -> select a third
            if (AnpCloudPointsMng.CountCloudPoints(out cCloudBId) > 1) {
                // With more than one cloud the user must pick, so the form is hidden while the
                // drawing takes input and shown again on both paths; with one or fewer, cCloudBId
                // keeps the id that CountCloudPoints wrote.
                Hide();

                // Set Focus to AutoCAD
                AnpPromptMng.SetFocusToActiveDocument();

                if (!AnpCloudPointsMng.GetCloudPoints(out cCloudBId)) {
                    cCloudBId = lPrevB;
                    Show();
                    return;
                }

                Show();
            }

            // Get Filename and write into textbox
            AnpCloudPointsMng.GetFileName(cCloudBId, out string? lFileName2);
            m_txtCloudNameB.Text = Path.GetFileNameWithoutExtension(lFileName2);
            AnpPromptMng.Visible(cCloudBId, false);
            FileNameB = lFileName2;
        }



        // 
        // Load Cloud A
        //
        private void m_SelectCloud_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same flow as the Cloud B link, applied to cCloudAId with its own saved previous id.
            ObjectId lPrevA = cCloudAId;
            if (AnpCloudPointsMng.CountCloudPoints(out cCloudAId) > 1) {
                Hide();

                // Set Focus to AutoCAD
                AnpPromptMng.SetFocusToActiveDocument();

                if (!AnpCloudPointsMng.GetCloudPoints(out cCloudAId)) {
                    cCloudAId = lPrevA;
                    Show();
                    return;
                }

                Show();
            }

            // Get Filename and write into textbox
            AnpCloudPointsMng.GetFileName(cCloudAId, out string? lFileName2);
            m_txtCloudNameA.Text = Path.GetFileNameWithoutExtension(lFileName2);
            FileNameA = lFileName2;
            AnpPromptMng.Visible(cCloudAId, false);
        }



        // 
        // Open Help
        //
        private void BtnHelp_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl("https://help.example/analyze-surface-diff/");
        }



        //
        // Create Analisys Report
        //
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Write Settings in drawing
            StepX = (double)m_DX.Value;
            // Both spinners are read before checking; a step of zero or less falls back to 5.0.
            StepY = (double)m_DY.Value;

            // check values
            if (StepX <=0.0) StepX = 5.0;
            if (StepY <=0.0) StepY = 5.0;

            // Save or check Layer name
            LayerOut = TextLayerOut.Text.Trim();
            // Trim turns whitespace-only text into empty, so that case also gets the default layer
            // name.
            if (string.IsNullOrEmpty(LayerOut)) {
                LayerOut = "ANL_LAYER_DIFF";
            }

            // Salvo in Drawing Dictionary
            AnpPromptMng.WriteToDbDictionary("SUR-ANLS-STEPX", StepX.ToString("N2"));
            // Steps are stored with the N2 format (two decimals), so 2.5 becomes 2.50 when the
            // culture uses a period separator. The form then closes with OK, because the designer
            // sets this button's DialogResult.
            AnpPromptMng.WriteToDbDictionary("SUR-ANLS-STEPY", StepY.ToString("N2"));
        }

        private void BtnInvert_Click(object sender, EventArgs e)
        {
            // Invert Order of Clouds
            var lTCloud = this.cCloudAId;

            // The ids are swapped through a temporary, then both names are looked up again; if
            // cloud A's lookup fails, its box is blanked.
            this.cCloudAId = this.cCloudBId;
            this.cCloudBId = lTCloud;

            // show file names
            
            // First
            if (!AnpCloudPointsMng.GetFileName(cCloudAId, out string? lFileName)) {
                this.m_txtCloudNameA.Text = "";
            }
            else {
                this.m_txtCloudNameA.Text = System.IO.Path.GetFileNameWithoutExtension(lFileName);
            }
            this.FileNameA = lFileName;

            // Second
            if (!AnpCloudPointsMng.GetFileName(cCloudBId, out lFileName)) {
                this.m_txtCloudNameB.Text = "";
            }
            this.m_txtCloudNameB.Text = System.IO.Path.GetFileNameWithoutExtension(lFileName);
            this.FileNameB = lFileName;
        }
    }
}
