/*
 * Dialog hosted in AutoCAD that gathers drawing settings for a profile (X and Y scales, font size,
 * band heights, sheet box, reference elevation and progressive) and either draws it from a text
 * file or a picked 3D polyline, or closes so the caller can run a cloud or model projection. The
 * constructor shows only the group for the chosen source, and Load copies the shared AnpProfile
 * into the controls. The file and polyline handlers check the name, prompt for the input and a
 * plot point, then call CreateProfile. CreateProfile writes the control values back into that same
 * AnpProfile, asks AnpProfileMng to draw, and on success saves the sampling settings and closes.
 * The cloud and projection handlers draw nothing: they set public flags and DialogResult OK, save
 * the settings and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Compat = Autodesk.AutoCAD.Internal.AcCompatibility;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Properties;


namespace ZenriTra
{
    public class AnpProfileFromFileDlg : Form
    {
        /// <summary>
        /// Shared with the caller and changed in place: Load reads it, and CreateProfile overwrites
        /// its fields before drawing, so those edits stay even when drawing fails.
        /// </summary>
        public  AnpProfile                          m_cProfile;
        /// <summary>
        /// Kept so the redraw button sends CreateProfile down the same file or polyline path the
        /// dialog was opened for.
        /// </summary>
        private bool                                m_bIsFromFile;
        /// <summary>
        /// Reference elevation as it was before the user's edits; DrawProfileFromFile receives it
        /// next to the new value.
        /// </summary>
        private double                              m_dQuotaRifPrec;
        /// <summary>
        /// Set by linkLabel1; while true, CreateProfile neither saves settings nor closes the
        /// dialog.
        /// </summary>
        private bool                                m_bIsCloudProfile;
        private bool                                m_bIsProjectionModel;
        /// <summary>
        /// Filled by LoadModels from the active drawing's database; its items also populate
        /// m_cmbModelli.
        /// </summary>
        private List<AnpModel>                      m_cModelsList;
        AnpModel                                    m_cSelectedModel;

        private System.ComponentModel.IContainer    components = null;
        private GroupBox                            groupBox3;
        private NumericUpDown                       m_numHFoglioU;
        private Label                               label9;
        private NumericUpDown                       m_numWFoglioU;
        private Label                               label4;
        private ComboBox                            m_cmbBox;
        private CheckBox                            m_ckBox;
        private Label                               label10;
        private GroupBox                            groupBox2;
        private Label                               label17;
        private Label                               label16;
        private CheckBox                            m_ckInvertProfile;
        private NumericUpDown                       m_numProgrRif;
        private Label                               label3;
        private Label                               label6;
        private NumericUpDown                       m_NumScalaX;
        private NumericUpDown                       m_numFontSize;
        private NumericUpDown                       m_NumScalaY;
        private Label                               label5;
        private NumericUpDown                       m_numHeightFinche;
        private Label                               label11;
        private Label                               label2;
        private NumericUpDown                       m_numQuotaRif;
        private Label                               label1;
        private TextBox                             m_txtName;
        private Label                               m_lblTitolo;
        private GroupBox                            m_gbProfleFromFile;
        private LinkLabel                           m_cLblSelFile;
        private OpenFileDialog                      m_cOpenFileDialog;
        private ComboBox                            m_cmbSeparetor;
        private Label                               label7;
        private Button                              m_btnDrawProfile;
        private GroupBox                            m_gbProfleFromPoly3d;
        private LinkLabel                           m_cLblSelPoly;
        private Button                              m_cBtnSelPolyLine;
        private ComboBox                            m_cmbFormatFile;
        private Label                               label14;
        private NumericUpDown                       m_numLenghtTitleFinche;
        private GroupBox                            groupBox1;
        public  NumericUpDown                       m_cDistMin;
        private Label                               label12;
        public  NumericUpDown                       m_cIntCampionamento;
        private Label                               label8;
        private LinkLabel                           linkLabel1;
        private Button                              button1;
        private Label                               label15;
        private Button                              m_btnProjectionToModel;
        private Button                              m_btnModelNew;
        private ComboBox                            m_cmbModelli;
        private Label                               label13;

        public bool IsProjectionModel { get { return m_bIsProjectionModel; } set { m_bIsProjectionModel = value; } }
        public bool IsCloudProfile { get { return m_bIsCloudProfile; } set { m_bIsCloudProfile = value; } }

        /// <summary>
        /// In modify mode the redraw button appears and both source groups are disabled, so a new
        /// file or polyline cannot be picked; drawing then goes through button1_Click.
        /// </summary>
        public AnpProfileFromFileDlg(AnpProfile cProfile, bool bModify, bool bIsFromFile)
        {
            InitializeComponent();

            if (bIsFromFile)
                m_gbProfleFromPoly3d.Visible = false;
            else
                m_gbProfleFromFile.Visible = false;

            m_bIsFromFile           = bIsFromFile;
            m_cProfile              = cProfile;
            if (bModify)
            {
                m_btnDrawProfile.Visible    = true;
                m_gbProfleFromFile.Enabled  = false;
                m_gbProfleFromPoly3d.Enabled = false;
            }

            // Captured in the constructor, before Load or any edit, so it holds the stored
            // elevation and not the one typed by the user.
            m_dQuotaRifPrec = m_cProfile.QuotaRif;
        }

        
        /// <summary>
        /// Scales are stored as ratios and shown multiplied by 1000, so ScaleX 0.5 appears as 500.
        /// Each guarded assignment is skipped when the value exceeds the control's Maximum, which
        /// leaves the designer default: ScaleX 200 gives 200000, above 100000, so the control keeps
        /// 1000.
        /// </summary>
        private void AnpProfileFromFileDlg_Load(object sender, EventArgs e)
        {
            m_txtName.Text   = m_cProfile.Name;
            
            if (m_NumScalaX.Maximum >= (decimal)m_cProfile.ScaleX * 1000)
                m_NumScalaX.Value = (decimal)m_cProfile.ScaleX * 1000;
            
            if (m_NumScalaY.Maximum >= (decimal)m_cProfile.ScaleY * 1000)
                m_NumScalaY.Value = (decimal)m_cProfile.ScaleY * 1000;
            
            if (m_numFontSize.Maximum >= (decimal)m_cProfile.FontSize)
                m_numFontSize.Value = (decimal)m_cProfile.FontSize;
            
            if (m_numHeightFinche.Maximum >= (decimal)m_cProfile.HeightFinche)
                m_numHeightFinche.Value = (decimal)m_cProfile.HeightFinche;

            // Changing Checked raises m_ckBox_CheckedChanged. This runs before FoglioIndex is
            // applied, so the size refresh it triggers returns early on index -1.
            m_ckBox.Checked               = m_cProfile.CreateBox;
            m_numHFoglioU.Value           = (decimal)m_cProfile.FoglioHeight;
            m_numWFoglioU.Value           = (decimal)m_cProfile.FoglioWidth;
            // Setting SelectedIndex raises m_cmbBox_SelectedIndexChanged. For indices 0 to 4 that
            // replaces the height and width loaded just above with the standard sheet size; for
            // index 5 the stored values are kept.
            m_cmbBox.SelectedIndex        = m_cProfile.FoglioIndex;
            
            if (m_numQuotaRif.Maximum >= (decimal)m_cProfile.QuotaRif)
                m_numQuotaRif.Value = (decimal)m_cProfile.QuotaRif;
            
            m_numProgrRif.Value           = (decimal)m_cProfile.ProgrRif;
            m_cmbFormatFile.SelectedIndex = 0;

            m_numLenghtTitleFinche.Value = (decimal)m_cProfile.LenghtTitleFinche;

            // Reload rereads the stored settings. A zero or negative value would fall below the
            // controls' Minimum (0.01 and 0.1), so defaults are substituted in memory only;
            // nothing is saved here.
            Settings.Default.Reload();
            if (Settings.Default.g_dSamplingRating <= 0)
                Settings.Default.g_dSamplingRating = 3.00m;
            m_cIntCampionamento.Value = Settings.Default.g_dSamplingRating;

            if (Settings.Default.g_dFincDistance <= 0)
                Settings.Default.g_dFincDistance = 0.10m;
            m_cDistMin.Value = Settings.Default.g_dFincDistance;

            // An empty name makes LoadModels select the first model.
            LoadModels(String.Empty);
        }
        /// <summary>
        /// Wired to the file link m_cLblSelFile, not to the polyline link. A non-zero result from
        /// SelectPoint is treated as a cancel.
        /// </summary>
        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_txtName.Text == "")
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return;
            }
            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameIncorrect);
                return;
            }

            if (m_cOpenFileDialog.ShowDialog() == DialogResult.Cancel)
                return;

            string cFilePath = m_cOpenFileDialog.FileName;

            Point3d cPointPlot = new Point3d();
            if (AnpPromptMng.SelectPoint(out cPointPlot, "\n" + AnpCustomResource.msgSelPoinPlot) != 0)
                return;
            // Z is dropped so the profile is plotted on the XY plane.
            cPointPlot = new Point3d(cPointPlot.X, cPointPlot.Y, 0);

            CreateProfile(false, cPointPlot, cFilePath, true);
        }

        /// <summary>
        /// Only the first character of the separator text is used, so "; " gives ';', and an empty
        /// box falls back to a space. The old ScaleYDraw is read before being overwritten so the
        /// draw code gets both the old and the new ratio.
        /// </summary>
        public void CreateProfile(bool bModify, Point3d cPointPlot, string csFilePath, bool bIsFromFile)
        {
            string cSeparator = m_cmbSeparetor.Text;
            if (String.IsNullOrEmpty(cSeparator))
                cSeparator = " ";
            Char cSeparatorChar = cSeparator[0];
            double dScaleYPrec = m_cProfile.ScaleYDraw;
            double dScaX = (double)this.m_NumScalaX.Value / 1000;
            double dScaY = (double)this.m_NumScalaY.Value / 1000;
            string cName = m_txtName.Text;
            // A name stored in the drawing's dictionary under this key replaces the typed one. The
            // key is then deleted, so the override applies to a single draw only.
            AnpPromptMng.ReadFromDbDictionary("INFRAPRO_ASSET_NAME_PROFILE", ref cName);
            if (String.IsNullOrEmpty(cName))
                cName = m_txtName.Text;
            AnpPromptMng.DeleteFromDbDictionary("INFRAPRO_ASSET_NAME_PROFILE");
            m_cProfile.Name = cName;
            
            m_cProfile.ScaleX                   = dScaX;
            m_cProfile.ScaleY                   = dScaY;
            // Vertical exaggeration relative to X: ScaleX 500 and ScaleY 50 give 0.5 and 0.05, so
            // ScaleYDraw is 0.1.
            m_cProfile.ScaleYDraw               = dScaY / dScaX;

            m_cProfile.FontSize                 = (double)m_numFontSize.Value;
            // Drawn sizes follow the X scale: font 1.4 with ScaleX 0.5 draws at 0.7; band heights
            // use the same rule.
            m_cProfile.FontSizeDraw             = m_cProfile.FontSize * dScaX;
            m_cProfile.HeightFinche             = (double)m_numHeightFinche.Value;
            m_cProfile.HeightFincheDraw         = m_cProfile.HeightFinche * dScaX;
            m_cProfile.IsProfileDraw            = true;
            m_cProfile.LenghtTitleFinche        = (double)m_numLenghtTitleFinche.Value;
            bool bCreateBox                     = m_ckBox.Checked;
            int nFoglioIndex                    = m_cmbBox.SelectedIndex;
            double dFoglioHeight                = (double)m_numHFoglioU.Value * 1.0;
            double dFoglioWidth                 = (double)m_numWFoglioU.Value * 1.0;
            m_cProfile.CreateBox                = bCreateBox;
            m_cProfile.FoglioIndex              = nFoglioIndex;
            m_cProfile.FoglioHeight             = dFoglioHeight;
            m_cProfile.FoglioWidth              = dFoglioWidth;
            //Quota di riferimento
            m_cProfile.QuotaRif                 = (double)m_numQuotaRif.Value;
            m_cProfile.ProgrRif                 = (double)m_numProgrRif.Value;
            bool bInvertProfile                 = this.m_ckInvertProfile.Checked;
            // The file-format combo index is passed on unchanged as the drawing direction
            // argument.
            int nDirDisegno                     = m_cmbFormatFile.SelectedIndex;

            AnpProfileMng cProfileMng = new AnpProfileMng();
            bool bOk = false;
            if (bIsFromFile)
                bOk = cProfileMng.DrawProfileFromFile(m_cProfile, csFilePath, cSeparatorChar,
                     cPointPlot, bInvertProfile, bModify, dScaleYPrec, nDirDisegno, m_dQuotaRifPrec);
            else
            {
                // Only the polyline path is wrapped in AnpTransactionMng. If the draw call throws,
                // the transaction is rolled back and bOk stays false, so the user sees the same
                // warning as when no data is found.
                try
                {
                    AnpTransactionMng.StartTransaction();
                    bOk = cProfileMng.DrawProfileFromPoly3dOneTr(m_cProfile, 
                        m_cProfile.PolylineId,
                        cPointPlot, bInvertProfile);
                    AnpTransactionMng.StopTransaction();
                }
                catch (System.Exception)
                {
                    AnpTransactionMng.RollbackTransaction();
                }
            }


            if (!bOk)
            {
                AnpCommon.AnpMessageWarning( AnpCustomResource.msgNoProgTrovata);
                return;
            }


            // In cloud mode the dialog stays open and the settings are left unsaved.
            if (!IsCloudProfile)
            {
                Settings.Default.Reload();
                Settings.Default.g_dSamplingRating = m_cIntCampionamento.Value;
                Settings.Default.g_dFincDistance = m_cDistMin.Value;
                Settings.Default.Save();

                this.Close();
            }
        }


        /// <summary>
        /// The size refresh runs first and may enable the width and height fields for a custom
        /// sheet. Unchecking then disables all three controls; checking enables only the combo and
        /// leaves the fields as the refresh set them.
        /// </summary>
        private void m_ckBox_CheckedChanged(object sender, EventArgs e)
        {
            m_cmbBox_SelectedIndexChanged(null, null);
            if (!m_ckBox.Checked)
            {
                m_cmbBox.Enabled        = false;
                m_numWFoglioU.Enabled   = false;
                m_numHFoglioU.Enabled   = false;
            }
            else
                m_cmbBox.Enabled        = true;
            
        }

        /// <summary>
        /// Index -1 (nothing selected) changes nothing. Indices 0 to 4 are standard sheets whose
        /// size comes from GetBoxSize with factor 1.0, and their fields are locked. Any higher
        /// index unlocks them for manual entry.
        /// </summary>
        private void m_cmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nSel = m_cmbBox.SelectedIndex;
            if (nSel == -1)
                return;
            if (nSel <= 4) // è un foglio standard
            {
                double dScala;
                double dHeight, dWidth;
                AnpCommon.GetBoxSize(m_cmbBox.SelectedIndex, 1.0, out dWidth, out dHeight, out dScala);//Mm
                m_numHFoglioU.Value = (decimal)dHeight;
                m_numWFoglioU.Value = (decimal)dWidth;
                m_numHFoglioU.Enabled = false;
                m_numWFoglioU.Enabled = false;
            }
            else
            {
                m_numHFoglioU.Enabled = true;
                m_numWFoglioU.Enabled = true;
            }
        }

        /// <summary>
        /// Handler of m_btnDrawProfile; button1 has no Click handler. It reuses the profile's
        /// stored PlotPoint and treats the origin as "not set", prompting for a point only in that
        /// case. An empty path is passed, with modify set to true.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (m_txtName.Text == "")
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return;
            }

            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                AnpCommon.AnpMessageWarning( AnpCustomResource.msgNameIncorrect);
                return;
            }
            
            Point3d cPointPlot = m_cProfile.PlotPoint;
            if (m_cProfile.PlotPoint == Point3d.Origin) // è l'origine cioè non è stato definito il punto di stampa.
            {
                if (AnpPromptMng.SelectPoint(out cPointPlot, "\n" + AnpCustomResource.msgSelPoinPlot) != 0)
                    return;
                cPointPlot = new Point3d(cPointPlot.X, cPointPlot.Y, 0);
            }
            CreateProfile(true, cPointPlot, "", m_bIsFromFile);
        }

        private void m_cLblSelPoly_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CreateProfileFromPoly3d();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            CreateProfileFromPoly3d();
        }

        /// <summary>
        /// The selection filter accepts both polyline types, but only a Polyline3d ends the loop.
        /// Any other entity, or result 1, prints a message and prompts again; result 2 leaves
        /// without drawing.
        /// </summary>
        private void CreateProfileFromPoly3d()
        {
            if (m_txtName.Text == "")
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return;
            }

            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                AnpCommon.AnpMessageWarning( AnpCustomResource.msgNameIncorrect);
                return;
            }


            Entity fo;
            int nRes;
            while (true)
            {
                nRes = AnpPromptMng.SelectEntity(out fo, "LWPOLYLINE,POLYLINE",
                    AnpCustomResource.msgSelPolyline, "");
                if (nRes == 1)
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFoundZero);
                else if (nRes == 2)
                    return;
                else if (fo is Polyline3d)
                    break;
                else
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFoundZero);
            }
            // Stored on the profile because CreateProfile reads the polyline from
            // m_cProfile.PolylineId.
            m_cProfile.PolylineId = fo.ObjectId;

            Point3d cPointPlot = m_cProfile.PlotPoint;
            if (m_cProfile.PlotPoint == Point3d.Origin) // è l'origine cioè non è stato definito il punto di stampa.
            {
                nRes = AnpPromptMng.SelectPoint(out cPointPlot, "\n" + AnpCustomResource.msgSelPoinPlot);
                if (nRes != 0)
                    return;
                cPointPlot = new Point3d(cPointPlot.X, cPointPlot.Y, 0);
            }
            // Passes modify as true even on a first draw from a polyline.
            CreateProfile(true, cPointPlot, "", false);
        }

        /// <summary>
        /// Draws nothing: it sets the cloud flag and DialogResult OK and saves the sampling values
        /// for the caller to use.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            IsCloudProfile = true;
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Settings.Default.Reload();
            Settings.Default.g_dSamplingRating = m_cIntCampionamento.Value;
            Settings.Default.g_dFincDistance = m_cDistMin.Value;
            Settings.Default.Save();
            this.Close();
        }

        public AnpModel SelectedModel { get { return m_cSelectedModel; } set { m_cSelectedModel = value; } }
        /// <summary>
        /// On a successful creation through the main palette, the list is reloaded with the new
        /// model selected by name.
        /// </summary>
        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            string cName = null;
            if (!Program.MainPalette.CreateModel(ref cName))
                return;
            LoadModels(cName);
        }

        /// <summary>
        /// If loading from the database fails, the combo is left as it was. When a name is given,
        /// the last item whose Name matches is selected; if none matches, the current selection
        /// stays.
        /// </summary>
        private void LoadModels(string csModelName)
        {
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(cModel);
                }

                if (String.IsNullOrEmpty(csModelName) && m_cModelsList.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
                else
                {
                    foreach (AnpModel cModel in m_cmbModelli.Items)
                    {
                        if (cModel.Name == csModelName)
                            m_cmbModelli.SelectedItem = cModel;
                    }
                }
            }
        }

        /// <summary>
        /// Needs a selected model, otherwise it shows a message box. It marks projection mode,
        /// clears the cloud flag, saves the settings and closes with OK so the caller can read
        /// SelectedModel.
        /// </summary>
        private void m_btnProjectionToModel_Click(object sender, EventArgs e)
        {
            if (m_cmbModelli.SelectedItem == null)
            {
                MessageBox.Show("Select a Model");
                return;
            }

            SelectedModel = (AnpModel)m_cmbModelli.SelectedItem;
            IsProjectionModel = true;
            IsCloudProfile = false;
            Settings.Default.Reload();
            Settings.Default.g_dSamplingRating = m_cIntCampionamento.Value;
            Settings.Default.g_dFincDistance = m_cDistMin.Value;
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from resources and wires the handlers: the file link goes to
        /// m_cLblSelPoly_LinkClicked and the redraw button to button1_Click. The Cancel button is a
        /// local with DialogResult Cancel. The numeric ranges set here limit what Load can assign.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpProfileFromFileDlg));
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_numHFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.m_numWFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cmbBox = new System.Windows.Forms.ComboBox();
            this.m_ckBox = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.m_numLenghtTitleFinche = new System.Windows.Forms.NumericUpDown();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.m_ckInvertProfile = new System.Windows.Forms.CheckBox();
            this.m_numProgrRif = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_NumScalaX = new System.Windows.Forms.NumericUpDown();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.m_NumScalaY = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numHeightFinche = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numQuotaRif = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_gbProfleFromFile = new System.Windows.Forms.GroupBox();
            this.m_cmbFormatFile = new System.Windows.Forms.ComboBox();
            this.m_cmbSeparetor = new System.Windows.Forms.ComboBox();
            this.m_cLblSelFile = new System.Windows.Forms.LinkLabel();
            this.label7 = new System.Windows.Forms.Label();
            this.m_cOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_btnDrawProfile = new System.Windows.Forms.Button();
            this.m_gbProfleFromPoly3d = new System.Windows.Forms.GroupBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.m_btnProjectionToModel = new System.Windows.Forms.Button();
            this.m_cDistMin = new System.Windows.Forms.NumericUpDown();
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.m_cIntCampionamento = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.button1 = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLenghtTitleFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
            this.m_gbProfleFromFile.SuspendLayout();
            this.m_gbProfleFromPoly3d.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cIntCampionamento)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.m_numHFoglioU);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.m_numWFoglioU);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.m_cmbBox);
            this.groupBox3.Controls.Add(this.m_ckBox);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_numHFoglioU
            // 
            resources.ApplyResources(this.m_numHFoglioU, "m_numHFoglioU");
            this.m_numHFoglioU.DecimalPlaces = 2;
            this.m_numHFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numHFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numHFoglioU.Name = "m_numHFoglioU";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_numWFoglioU
            // 
            resources.ApplyResources(this.m_numWFoglioU, "m_numWFoglioU");
            this.m_numWFoglioU.DecimalPlaces = 2;
            this.m_numWFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numWFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numWFoglioU.Name = "m_numWFoglioU";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_cmbBox
            // 
            resources.ApplyResources(this.m_cmbBox, "m_cmbBox");
            this.m_cmbBox.DisplayMember = "0";
            this.m_cmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbBox.FormattingEnabled = true;
            this.m_cmbBox.Items.AddRange(new object[] {
            resources.GetString("m_cmbBox.Items"),
            resources.GetString("m_cmbBox.Items1"),
            resources.GetString("m_cmbBox.Items2"),
            resources.GetString("m_cmbBox.Items3"),
            resources.GetString("m_cmbBox.Items4"),
            resources.GetString("m_cmbBox.Items5")});
            this.m_cmbBox.Name = "m_cmbBox";
            this.m_cmbBox.SelectedIndexChanged += new System.EventHandler(this.m_cmbBox_SelectedIndexChanged);
            // 
            // m_ckBox
            // 
            resources.ApplyResources(this.m_ckBox, "m_ckBox");
            this.m_ckBox.ForeColor = System.Drawing.Color.Black;
            this.m_ckBox.Name = "m_ckBox";
            this.m_ckBox.UseVisualStyleBackColor = true;
            this.m_ckBox.CheckedChanged += new System.EventHandler(this.m_ckBox_CheckedChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Name = "label10";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.m_numLenghtTitleFinche);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.m_ckInvertProfile);
            this.groupBox2.Controls.Add(this.m_numProgrRif);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.m_NumScalaX);
            this.groupBox2.Controls.Add(this.m_numFontSize);
            this.groupBox2.Controls.Add(this.m_NumScalaY);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_numHeightFinche);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.m_numQuotaRif);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // m_numLenghtTitleFinche
            // 
            resources.ApplyResources(this.m_numLenghtTitleFinche, "m_numLenghtTitleFinche");
            this.m_numLenghtTitleFinche.DecimalPlaces = 2;
            this.m_numLenghtTitleFinche.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_numLenghtTitleFinche.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numLenghtTitleFinche.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numLenghtTitleFinche.Name = "m_numLenghtTitleFinche";
            this.m_numLenghtTitleFinche.Value = new decimal(new int[] { 25, 0, 0, 0 });
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.BackColor = System.Drawing.Color.Transparent;
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // m_ckInvertProfile
            // 
            resources.ApplyResources(this.m_ckInvertProfile, "m_ckInvertProfile");
            this.m_ckInvertProfile.ForeColor = System.Drawing.Color.Black;
            this.m_ckInvertProfile.Name = "m_ckInvertProfile";
            this.m_ckInvertProfile.UseVisualStyleBackColor = true;
            // 
            // m_numProgrRif
            // 
            resources.ApplyResources(this.m_numProgrRif, "m_numProgrRif");
            this.m_numProgrRif.DecimalPlaces = 2;
            this.m_numProgrRif.ForeColor = System.Drawing.Color.Black;
            this.m_numProgrRif.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numProgrRif.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this.m_numProgrRif.Name = "m_numProgrRif";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // m_NumScalaX
            // 
            resources.ApplyResources(this.m_NumScalaX, "m_NumScalaX");
            this.m_NumScalaX.ForeColor = System.Drawing.Color.Black;
            this.m_NumScalaX.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_NumScalaX.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumScalaX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_NumScalaX.Name = "m_NumScalaX";
            this.m_NumScalaX.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // m_numFontSize
            // 
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.DecimalPlaces = 1;
            this.m_numFontSize.ForeColor = System.Drawing.Color.Black;
            this.m_numFontSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numFontSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numFontSize.Name = "m_numFontSize";
            this.m_numFontSize.Value = new decimal(new int[] { 14, 0, 0, 65536 });
            // 
            // m_NumScalaY
            // 
            resources.ApplyResources(this.m_NumScalaY, "m_NumScalaY");
            this.m_NumScalaY.ForeColor = System.Drawing.Color.Black;
            this.m_NumScalaY.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_NumScalaY.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumScalaY.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_NumScalaY.Name = "m_NumScalaY";
            this.m_NumScalaY.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_numHeightFinche
            // 
            resources.ApplyResources(this.m_numHeightFinche, "m_numHeightFinche");
            this.m_numHeightFinche.DecimalPlaces = 2;
            this.m_numHeightFinche.ForeColor = System.Drawing.Color.Black;
            this.m_numHeightFinche.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numHeightFinche.Maximum = new decimal(new int[] { 40, 0, 0, 0 });
            this.m_numHeightFinche.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.m_numHeightFinche.Name = "m_numHeightFinche";
            this.m_numHeightFinche.Value = new decimal(new int[] { 125, 0, 0, 65536 });
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_numQuotaRif
            // 
            resources.ApplyResources(this.m_numQuotaRif, "m_numQuotaRif");
            this.m_numQuotaRif.DecimalPlaces = 2;
            this.m_numQuotaRif.ForeColor = System.Drawing.Color.Black;
            this.m_numQuotaRif.Maximum = new decimal(new int[] { 200000, 0, 0, 0 });
            this.m_numQuotaRif.Minimum = new decimal(new int[] { 20000, 0, 0, -2147483648 });
            this.m_numQuotaRif.Name = "m_numQuotaRif";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_gbProfleFromFile
            // 
            resources.ApplyResources(this.m_gbProfleFromFile, "m_gbProfleFromFile");
            this.m_gbProfleFromFile.BackColor = System.Drawing.Color.Transparent;
            this.m_gbProfleFromFile.Controls.Add(this.m_cmbFormatFile);
            this.m_gbProfleFromFile.Controls.Add(this.m_cmbSeparetor);
            this.m_gbProfleFromFile.Controls.Add(this.m_cLblSelFile);
            this.m_gbProfleFromFile.Controls.Add(this.label7);
            this.m_gbProfleFromFile.ForeColor = System.Drawing.Color.DimGray;
            this.m_gbProfleFromFile.Name = "m_gbProfleFromFile";
            this.m_gbProfleFromFile.TabStop = false;
            // 
            // m_cmbFormatFile
            // 
            resources.ApplyResources(this.m_cmbFormatFile, "m_cmbFormatFile");
            this.m_cmbFormatFile.DisplayMember = "PDQ";
            this.m_cmbFormatFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFormatFile.FormattingEnabled = true;
            this.m_cmbFormatFile.Items.AddRange(new object[] {
            resources.GetString("m_cmbFormatFile.Items"),
            resources.GetString("m_cmbFormatFile.Items1"),
            resources.GetString("m_cmbFormatFile.Items2"),
            resources.GetString("m_cmbFormatFile.Items3")});
            this.m_cmbFormatFile.Name = "m_cmbFormatFile";
            // 
            // m_cmbSeparetor
            // 
            resources.ApplyResources(this.m_cmbSeparetor, "m_cmbSeparetor");
            this.m_cmbSeparetor.ForeColor = System.Drawing.Color.Black;
            this.m_cmbSeparetor.FormattingEnabled = true;
            this.m_cmbSeparetor.Items.AddRange(new object[] {
            resources.GetString("m_cmbSeparetor.Items"),
            resources.GetString("m_cmbSeparetor.Items1"),
            resources.GetString("m_cmbSeparetor.Items2"),
            resources.GetString("m_cmbSeparetor.Items3"),
            resources.GetString("m_cmbSeparetor.Items4"),
            resources.GetString("m_cmbSeparetor.Items5"),
            resources.GetString("m_cmbSeparetor.Items6"),
            resources.GetString("m_cmbSeparetor.Items7"),
            resources.GetString("m_cmbSeparetor.Items8"),
            resources.GetString("m_cmbSeparetor.Items9"),
            resources.GetString("m_cmbSeparetor.Items10"),
            resources.GetString("m_cmbSeparetor.Items11"),
            resources.GetString("m_cmbSeparetor.Items12"),
            resources.GetString("m_cmbSeparetor.Items13"),
            resources.GetString("m_cmbSeparetor.Items14"),
            resources.GetString("m_cmbSeparetor.Items15"),
            resources.GetString("m_cmbSeparetor.Items16"),
            resources.GetString("m_cmbSeparetor.Items17")});
            this.m_cmbSeparetor.Name = "m_cmbSeparetor";
            // 
            // m_cLblSelFile
            // 
            resources.ApplyResources(this.m_cLblSelFile, "m_cLblSelFile");
            this.m_cLblSelFile.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelFile.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelFile.Name = "m_cLblSelFile";
            this.m_cLblSelFile.TabStop = true;
            this.m_cLblSelFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // m_cOpenFileDialog
            // 
            this.m_cOpenFileDialog.FileName = "openFileDialog1";
            resources.ApplyResources(this.m_cOpenFileDialog, "m_cOpenFileDialog");
            // 
            // m_btnDrawProfile
            // 
            resources.ApplyResources(this.m_btnDrawProfile, "m_btnDrawProfile");
            this.m_btnDrawProfile.Name = "m_btnDrawProfile";
            this.m_btnDrawProfile.UseVisualStyleBackColor = true;
            this.m_btnDrawProfile.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_gbProfleFromPoly3d
            // 
            resources.ApplyResources(this.m_gbProfleFromPoly3d, "m_gbProfleFromPoly3d");
            this.m_gbProfleFromPoly3d.Controls.Add(this.m_cLblSelPoly);
            this.m_gbProfleFromPoly3d.Controls.Add(this.m_cBtnSelPolyLine);
            this.m_gbProfleFromPoly3d.ForeColor = System.Drawing.Color.DimGray;
            this.m_gbProfleFromPoly3d.Name = "m_gbProfleFromPoly3d";
            this.m_gbProfleFromPoly3d.TabStop = false;
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked_1);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.m_btnProjectionToModel);
            this.groupBox1.Controls.Add(this.m_cDistMin);
            this.groupBox1.Controls.Add(this.m_btnModelNew);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.m_cmbModelli);
            this.groupBox1.Controls.Add(this.m_cIntCampionamento);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // m_btnProjectionToModel
            // 
            resources.ApplyResources(this.m_btnProjectionToModel, "m_btnProjectionToModel");
            this.m_btnProjectionToModel.Name = "m_btnProjectionToModel";
            this.m_btnProjectionToModel.UseVisualStyleBackColor = true;
            this.m_btnProjectionToModel.Click += new System.EventHandler(this.m_btnProjectionToModel_Click);
            // 
            // m_cDistMin
            // 
            resources.ApplyResources(this.m_cDistMin, "m_cDistMin");
            this.m_cDistMin.DecimalPlaces = 2;
            this.m_cDistMin.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_cDistMin.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_cDistMin.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_cDistMin.Name = "m_cDistMin";
            this.m_cDistMin.Value = new decimal(new int[] { 1, 0, 0, 65536 });
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            this.m_btnModelNew.Click += new System.EventHandler(this.m_btnModelNew_Click);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // m_cIntCampionamento
            // 
            resources.ApplyResources(this.m_cIntCampionamento, "m_cIntCampionamento");
            this.m_cIntCampionamento.DecimalPlaces = 2;
            this.m_cIntCampionamento.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_cIntCampionamento.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_cIntCampionamento.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_cIntCampionamento.Name = "m_cIntCampionamento";
            this.m_cIntCampionamento.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // AnpProfileFromFileDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_gbProfleFromPoly3d);
            this.Controls.Add(this.m_btnDrawProfile);
            this.Controls.Add(this.m_gbProfleFromFile);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AnpProfileFromFileDlg";
            this.Load += new System.EventHandler(this.AnpProfileFromFileDlg_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLenghtTitleFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
            this.m_gbProfleFromFile.ResumeLayout(false);
            this.m_gbProfleFromFile.PerformLayout();
            this.m_gbProfleFromPoly3d.ResumeLayout(false);
            this.m_gbProfleFromPoly3d.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cIntCampionamento)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
