/*
 * Collects the drawing parameters for a profile's sections, saves them to the application
 * settings, and then has AnpSectionsMng draw and lay out the sections in the active AutoCAD
 * document. The constructor stores the profile and the section list. The Load event fills the
 * controls from the saved settings. The OK button runs DrawSectionsTr, which copies the values
 * into the profile's Sections object, finds where already drawn sections end, asks whether to
 * redraw everything, and draws inside an undo mark and transactions. It then refreshes the
 * palette's profile node and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Beyond its controls, the form holds only the profile and the section list it works on, both
    /// set once in the constructor.
    /// </summary>
    public class AnpSectionsDrawDlg : AnpBaseDlg
    {
        #region Private Constant
        #endregion
        #region Private Constructor
        #endregion
        #region Private Methods
        #endregion
        #region Private Events Methods
        #endregion
        #region Private Fields

        /// <summary>
        /// Its Sections settings are overwritten by the draw methods, and its Handle selects the
        /// palette node to refresh afterwards.
        /// </summary>
        private AnpProfile m_cProfile;
        /// <summary>
        /// This is the caller's list, used directly: every entry gets QuotaRif set, and entries
        /// whose PointRef equals Point3d.Origin are treated as not yet drawn.
        /// </summary>
        private List<AnpSection> m_cSections;
        #endregion

        private IContainer components = null;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// The box is read-only and filled from the profile name, so the name-required check fails
        /// only when the profile itself has an empty name.
        /// </summary>
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblTitolo;
        private ColorDialog m_ColorDlg;
        private GroupBox groupBox2;
        private Panel panel2;
        private Label label8;
        private NumericUpDown m_numHeightFinche;
        private Label label5;
        private NumericUpDown m_NumScalaY;
        private NumericUpDown m_numFontSize;
        private NumericUpDown m_NumScalaX;
        private Label label6;
        private Label label7;
        private Label label11;
        private NumericUpDown m_numQuotaRif;
        private Label label16;
        private CheckBox m_ckDrawPicchPlan;
        private NumericUpDown m_numAltPicch;
        private System.Windows.Forms.Button m_btnVideo;




        #region Constuructors

        /// <summary>
        /// InitializeComponent must run first so the controls exist; their values are set later, in
        /// the Load handler.
        /// </summary>
        public AnpSectionsDrawDlg(AnpProfile cProfile, List<AnpSection> cSections)
        {
            // Initialize Windows Form component
            InitializeComponent();

            // set field values
            m_cProfile = cProfile;
            m_cSections = cSections;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Load fires before the form is first shown, so the saved settings replace the designer
        /// defaults.
        /// </summary>
        private void AnpSectionsDrawDlg_Load(System.Object sender, System.EventArgs e)
        {
            // Initialize controls
            InitializeControls();
        }
        /// <summary>
        /// Each saved value must lie within its control's Minimum..Maximum, because the
        /// NumericUpDown Value setter throws otherwise. Reference level, stake height and the
        /// checkbox are not restored and keep their designer values.
        /// </summary>
        private void InitializeControls()
        {
            // Title
            m_txtName.Text = m_cProfile.Name;

            // Scala X
            m_NumScalaX.Value = Settings.Default.g_dScalaX;

            // Scala Y
            m_NumScalaY.Value = Settings.Default.g_dScalaY;

            // Altezza caratteri
            m_numFontSize.Value = Settings.Default.g_dAltezzaTesto;

            // Altezza finche
            m_numHeightFinche.Value = Settings.Default.g_dAltezzaFinche;
        }
        /// <summary>
        /// The link and the button both route to SelectColor, so the color picker opens the same
        /// way from either.
        /// </summary>
        private void m_LinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void m_btnColor_Click(object sender, System.EventArgs e)
        {
            SelectColor();
        }
        private void SelectColor()
        {
            // Visualizzo la dlg per la seleizoned el colore
            m_ColorDlg.ShowDialog();
        }

        /// <summary>
        /// OK runs the transactional path; DrawSections holds the same steps without the outer
        /// try/catch and calls the non-Tr manager methods.
        /// </summary>
        private void m_btnOk_Click(object sender, System.EventArgs e)
        {
            DrawSectionsTr();
        }
        /// <summary>
        /// Same sequence as DrawSectionsTr, but it opens no transaction itself; only the layout
        /// step stops or rolls back one.
        /// </summary>
        private void DrawSections()
        {
            Settings.Default.g_dScalaX = m_NumScalaX.Value;
            Settings.Default.g_dScalaY = m_NumScalaY.Value;
            Settings.Default.g_dAltezzaTesto = m_numFontSize.Value;
            Settings.Default.g_dAltezzaFinche = m_numHeightFinche.Value;
            // Settings are saved before validation, so the values entered are kept even when
            // drawing stops at the name check.
            Settings.Default.Save();

            Focus();

            // check fields
            if (m_txtName.Text == "")
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameRequired, "",
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The early return leaves the dialog visible so the user can still cancel it.
                return;
            }

            Visible = false;

            // Scale X
            double dScalaX = Convert.ToDouble(m_NumScalaX.Value) / 1000.0;
            // Scale Y
            double dScalaY = Convert.ToDouble(m_NumScalaY.Value) / 1000.0;

            // Altezza caratteri
            double dAltezzaTesto = Convert.ToDouble(m_numFontSize.Value);
            // Altezza finche
            double dAltezzaFinche = Convert.ToDouble(m_numHeightFinche.Value);

            // Draw picchetti
            bool bDrawPicchPlan = m_ckDrawPicchPlan.Checked;
            // Alezza picchetti
            double dHeightPicchetti = Convert.ToDouble(m_numAltPicch.Value);

            bool bClearLayer = true;

            // start undo mark
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            // Set new Scale
            m_cProfile.Sections.ScaleX = dScalaX;
            m_cProfile.Sections.ScaleY = dScalaY;
            // Vertical scale relative to horizontal: X 1000 and Y 100 give 1.0 and 0.1, so
            // ScaleYDraw is 0.1. The X control's minimum of 1 keeps dScalaX at 0.001 or more, so
            // the division never has a zero divisor.
            m_cProfile.Sections.ScaleYDraw = (dScalaY / dScalaX);
            // Set Font Size
            m_cProfile.Sections.FontSize = dAltezzaTesto;
            // Text height is multiplied by the X scale: font 1.4 at X 500 gives FontSizeDraw 0.7.
            m_cProfile.Sections.FontSizeDraw = (dAltezzaTesto * dScalaX);
            // Set Height Finche
            m_cProfile.Sections.HeightFinche = dAltezzaFinche;
            m_cProfile.Sections.HeightFincheDraw = (dAltezzaFinche * dScalaX);
            // Set Draw Picchetti
            m_cProfile.Sections.DrawPicchettiPlan = bDrawPicchPlan;
            m_cProfile.Sections.HeightPicchetti = dHeightPicchetti;

            // Draw Sections
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();

            // Insertion Point
            Point3d pInsPt = Point3d.Origin;
            double dQuotaRif = Convert.ToDouble(m_numQuotaRif.Value);
            // These sentinels stay unchanged only when no section has been drawn before, which the
            // check after the loop relies on.
            double dMaxY = -9999999999.0;
            double dMaxX = -9999999999.0;
            // check if draw selected sections
            bool bAllSections = false;
            // QuotaRif is set on every section, drawn or not. Only drawn sections count toward the
            // rightmost left edge and the highest bottom edge.
            for (int i = 0; i < m_cSections.Count; i++)
            {
                // Get section
                AnpSection cSection = m_cSections[i];

                // assign quota rif
                cSection.QuotaRif = dQuotaRif;

                // check if exists the section
                if (cSection.PointRef != Point3d.Origin)
                {
                    if (cSection.BordoRightBottom.Y > dMaxY)
                        dMaxY = cSection.BordoRightBottom.Y;
                    if (cSection.BordoLeftTop.X > dMaxX)
                        dMaxX = cSection.BordoLeftTop.X;

                    bAllSections = true;
                }
            }
            // Example: left edges at X 100 and 250, bottom edges at Y -40 and -10, and WidthCol 80
            // give the insertion point (330, -10). With no drawn section, pInsPt stays at the
            // origin.
            if (dMaxX != -9999999999.0 && dMaxY != -9999999999.0)
            {
                dMaxX += m_cProfile.Sections.WidthCol;
                pInsPt = new Point3d(dMaxX, dMaxY, 0.0);
            }

            // check if delete all sections
            bool bDeleteAll = true;
            // The question is asked only when some section is already drawn; otherwise bDeleteAll
            // stays true and the whole list is drawn.
            if (bAllSections)
            {
                if (MessageBox.Show(Properties.AnpCustomResource.msgRedrawSections, "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    bDeleteAll = false;
            }

            List<string> lstWarningsHandle = new List<string>();

            // Answering No keeps the drawn sections and adds only those still at the origin,
            // starting from pInsPt, which RebuildSections receives by ref.
            if (!bDeleteAll)
            {
                // List of section to draw
                List<AnpSection> lstSections = new List<AnpSection>();
                foreach (AnpSection cSection in m_cSections)
                {
                    if (cSection.PointRef == Point3d.Origin)
                        lstSections.Add(cSection);
                }
                // draw sections
                if (lstSections.Count > 0)
                    cSectionsMng.RebuildSections(lstSections, m_cProfile, false, bClearLayer, ref pInsPt, ref lstWarningsHandle);
            }
            else {
                // Yes, or no earlier drawing: every section is drawn and pInsPt comes back through
                // out. Layout runs only when DrawSections returns true.
                if (cSectionsMng.DrawSections(m_cProfile, m_cSections, true, bClearLayer, out pInsPt, ref lstWarningsHandle))
                {
                    // Print sections
                    // Read sections from DB
                    List<AnpSection> lstSectionsAll;
                    // The layout works on all sections stored for the profile in the database, not
                    // only on the list passed to the dialog.
                    Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out lstSectionsAll);

                    // Calcolo le misure
                    double dMaxHeight = 0.0;
                    double dMaxWidth = 0.0;
                    // These are the largest height and width over the loaded sections; an empty
                    // list leaves both at 0 and gives iRows 0.
                    foreach (AnpSection cSection in lstSectionsAll)
                    {
                        // Calcolo il min max
                        double dHeight = (cSection.BordoLeftTop.Y - cSection.BordoRightBottom.Y);
                        if (dMaxHeight < dHeight)
                            dMaxHeight = dHeight;

                        double dWidth = (cSection.BordoRightBottom.X - cSection.BordoLeftTop.X);
                        if (dMaxWidth < dWidth)
                            dMaxWidth = dWidth;
                    }

                    // Sections in Square layout
                    int iRows = (int)Math.Sqrt(lstSectionsAll.Count);
                    // Scala X
                    double dScala = m_cProfile.Sections.ScaleX;
                    // The grid is roughly square: 10 sections give (int)Math.Sqrt(10) = 3 rows.
                    // The two integer arguments are dMaxWidth plus 60 and plus 120 times the X
                    // scale, truncated, so width 20 at scale 0.5 gives 50 and 80.
                    try
                    {
                        cSectionsMng.PrintOrderSections(m_cProfile, lstSectionsAll, iRows, (int)(dMaxWidth + (60.0 * dScala)), (int)(dMaxWidth + (120.0 * dScala)),
                                                        false, 1, 1, false, 100.0, 100.0, 5.0, 0.0, false, true);

                        AnpTransactionMng.StopTransaction();
                    }
                    catch (System.Exception)
                    {
                        // A layout failure is rolled back here, and the method still ends the undo
                        // mark, refreshes the palette and closes.
                        AnpTransactionMng.RollbackTransaction();
                    }
                }
            }

            // End undo mark
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            // initialize profiles node
            Program.MainPalette.InitializeProfilesNode(m_cProfile.Handle);

            Close();
        }
        /// <summary>
        /// Wired to OK. bUndoStarted records whether StartUndoMark ran, so the catch ends the mark
        /// only when it was opened. The outer finally calls StopTransaction on every exit,
        /// including the early return for an empty name.
        /// </summary>
        private void DrawSectionsTr()
        {
            bool bUndoStarted = false;
            try
            {
                // As in DrawSections, the settings persist before the name check, so values
                // entered are kept even when drawing is refused.
                Settings.Default.g_dScalaX = m_NumScalaX.Value;
                Settings.Default.g_dScalaY = m_NumScalaY.Value;
                Settings.Default.g_dAltezzaTesto = m_numFontSize.Value;
                Settings.Default.g_dAltezzaFinche = m_numHeightFinche.Value;
                Settings.Default.Save();

                Focus();

                // check fields
                if (m_txtName.Text == "")
                {
                    MessageBox.Show(Properties.AnpCustomResource.msgNameRequired, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The form is hidden before drawing starts. It is closed after the steps below, or in
                // the catch when one of them throws.
                Visible = false;

                // Scale X
                double dScalaX = Convert.ToDouble(m_NumScalaX.Value) / 1000.0;
                // Scale Y
                double dScalaY = Convert.ToDouble(m_NumScalaY.Value) / 1000.0;

                // Altezza caratteri
                double dAltezzaTesto = Convert.ToDouble(m_numFontSize.Value);
                // Altezza finche
                double dAltezzaFinche = Convert.ToDouble(m_numHeightFinche.Value);

                // Draw picchetti
                bool bDrawPicchPlan = m_ckDrawPicchPlan.Checked;
                // Alezza picchetti
                double dHeightPicchetti = Convert.ToDouble(m_numAltPicch.Value);

                bool bClearLayer = true;

                // start undo mark
                Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                bUndoStarted = true;

                // Set new Scale
                m_cProfile.Sections.ScaleX = dScalaX;
                m_cProfile.Sections.ScaleY = dScalaY;
                m_cProfile.Sections.ScaleYDraw = (dScalaY / dScalaX);
                // Set Font Size
                m_cProfile.Sections.FontSize = dAltezzaTesto;
                m_cProfile.Sections.FontSizeDraw = (dAltezzaTesto * dScalaX);
                // Set Height Finche
                m_cProfile.Sections.HeightFinche = dAltezzaFinche;
                // The header height follows the same rule: 1.25 at X scale 0.5 gives
                // HeightFincheDraw 0.625.
                m_cProfile.Sections.HeightFincheDraw = (dAltezzaFinche * dScalaX);
                // Set Draw Picchetti
                m_cProfile.Sections.DrawPicchettiPlan = bDrawPicchPlan;
                m_cProfile.Sections.HeightPicchetti = dHeightPicchetti;

                // Draw Sections
                AnpSectionsMng cSectionsMng = new AnpSectionsMng();

                // Insertion Point
                Point3d pInsPt = Point3d.Origin;
                // m_numQuotaRif is never loaded from settings, so this is the designer value or
                // whatever the user entered.
                double dQuotaRif = Convert.ToDouble(m_numQuotaRif.Value);
                double dMaxY = -9999999999.0;
                double dMaxX = -9999999999.0;
                // check if draw selected sections
                bool bAllSections = false;
                for (int i = 0; i < m_cSections.Count; i++)
                {
                    // Get section
                    AnpSection cSection = m_cSections[i];

                    // assign quota rif
                    cSection.QuotaRif = dQuotaRif;

                    // check if exists the section
                    if (cSection.PointRef != Point3d.Origin)
                    {
                        if (cSection.BordoRightBottom.Y > dMaxY)
                            dMaxY = cSection.BordoRightBottom.Y;
                        if (cSection.BordoLeftTop.X > dMaxX)
                            dMaxX = cSection.BordoLeftTop.X;

                        bAllSections = true;
                    }
                }
                if (dMaxX != -9999999999.0 && dMaxY != -9999999999.0)
                {
                    dMaxX += m_cProfile.Sections.WidthCol;
                    pInsPt = new Point3d(dMaxX, dMaxY, 0.0);
                }

                // check if delete all sections
                bool bDeleteAll = true;
                if (bAllSections)
                {
                    if (MessageBox.Show(Properties.AnpCustomResource.msgRedrawSections, "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        bDeleteAll = false;
                }

                // The transaction opens only after the Yes/No question, so none is held while the
                // message box waits.
                AnpTransactionMng.StartTransaction();

                List<string> lstWarningsHandle = new List<string>();

                if (!bDeleteAll)
                {
                    // List of section to draw
                    List<AnpSection> lstSections = new List<AnpSection>();
                    foreach (AnpSection cSection in m_cSections)
                    {
                        if (cSection.PointRef == Point3d.Origin)
                            lstSections.Add(cSection);
                    }
                    // draw sections
                    if (lstSections.Count > 0)
                        cSectionsMng.RebuildSectionsTr(lstSections, m_cProfile, false, bClearLayer, ref pInsPt, ref lstWarningsHandle);

                    // The rebuild transaction is stopped whether or not any section needed
                    // drawing.
                    AnpTransactionMng.StopTransaction();
                }
                else {
                    // When this returns false, the transaction opened above stays open until the
                    // outer finally stops it.
                    if (cSectionsMng.DrawSectionsTr(m_cProfile, m_cSections, true, bClearLayer, out pInsPt, ref lstWarningsHandle))
                    {
                        // Print sections
                        // Read sections from DB
                        List<AnpSection> lstSectionsAll;
                        // The reload runs inside the same transaction as the drawing, before that
                        // transaction is stopped.
                        Program.AnpDocument.Database.LoadSectionsProfileFromDbTr(m_cProfile, out lstSectionsAll);

                        // Calcolo le misure
                        double dMaxHeight = 0.0;
                        double dMaxWidth = 0.0;
                        foreach (AnpSection cSection in lstSectionsAll)
                        {
                            // Calcolo il min max
                            double dHeight = (cSection.BordoLeftTop.Y - cSection.BordoRightBottom.Y);
                            if (dMaxHeight < dHeight)
                                dMaxHeight = dHeight;

                            double dWidth = (cSection.BordoRightBottom.X - cSection.BordoLeftTop.X);
                            if (dMaxWidth < dWidth)
                                dMaxWidth = dWidth;
                        }
                        // The drawing transaction is stopped once the measurements are read. The
                        // layout then runs in a new transaction, so the rollback below applies
                        // only to the layout step.
                        AnpTransactionMng.StopTransaction();

                        // Sections in Square layout
                        int iRows = (int)Math.Sqrt(lstSectionsAll.Count);
                        // Scala X
                        double dScala = m_cProfile.Sections.ScaleX;
                        try
                        {
                            AnpTransactionMng.StartTransaction();

                            cSectionsMng.PrintOrderSectionsTr(m_cProfile, lstSectionsAll, iRows, (int)(dMaxWidth + (60.0 * dScala)), (int)(dMaxWidth + (120.0 * dScala)),
                                                              false, 1, 1, false, 100.0, 100.0, 5.0, 0.0, false, true);
                        }
                        catch (System.Exception)
                        {
                            // Layout exceptions are absorbed here and do not reach the outer
                            // catch, so no error message is shown for them.
                            AnpTransactionMng.RollbackTransaction();
                        }
                        finally
                        {
                            AnpTransactionMng.StopTransaction();
                        }
                    }
                }

                // End undo mark
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

                // initialize profiles node
                Program.MainPalette.InitializeProfilesNode(m_cProfile.Handle);

                // Reached only when every step succeeded; on an exception, the catch closes the
                // dialog instead.
                Close();
            }
            catch (System.Exception ex)
            {
                // Any failure in the steps above ends here. The undo mark is ended if it was
                // started, the error is shown and the dialog is closed.
                AnpTransactionMng.RollbackTransaction();
                if (bUndoStarted)
                    Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                AnpCommon.AnpMessageError(ex.Message);
                Close();
            }
            finally {
                AnpTransactionMng.StopTransaction();
            }
        }

        #endregion

        /// <summary>
        /// m_numAltPicch is enabled only while m_ckDrawPicchPlan is checked. The state changes only
        /// when the checkbox toggles, so the state at load comes from the designer resources.
        /// </summary>
        private void m_ckDrawPicchPlan_CheckedChanged(object sender, EventArgs e)
        {
            m_numAltPicch.Enabled = m_ckDrawPicchPlan.Checked;
        }

        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            // The key string selects which help video the manager shows for this dialog.
            AnpDownloadVideoMng.ShowVideo("SECTIONSDRAW");
        }




        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only for an explicit Dispose call, so the component container is
            // released only then and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsDrawDlg));
            System.Windows.Forms.Button m_btnCancel;
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label16 = new System.Windows.Forms.Label();
            this.m_ckDrawPicchPlan = new System.Windows.Forms.CheckBox();
            this.m_numAltPicch = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.m_numQuotaRif = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.m_numHeightFinche = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_NumScalaY = new System.Windows.Forms.NumericUpDown();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.m_NumScalaX = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_btnVideo = new System.Windows.Forms.Button();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAltPicch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.ReadOnly = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panel2);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel2.Controls.Add(this.label16);
            this.panel2.Controls.Add(this.m_ckDrawPicchPlan);
            this.panel2.Controls.Add(this.m_numAltPicch);
            this.panel2.Controls.Add(this.label11);
            this.panel2.Controls.Add(this.m_numQuotaRif);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.m_numHeightFinche);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.m_NumScalaY);
            this.panel2.Controls.Add(this.m_numFontSize);
            this.panel2.Controls.Add(this.m_NumScalaX);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.label7);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // m_ckDrawPicchPlan
            // 
            resources.ApplyResources(this.m_ckDrawPicchPlan, "m_ckDrawPicchPlan");
            this.m_ckDrawPicchPlan.Name = "m_ckDrawPicchPlan";
            this.m_ckDrawPicchPlan.UseVisualStyleBackColor = true;
            this.m_ckDrawPicchPlan.CheckedChanged += new System.EventHandler(this.m_ckDrawPicchPlan_CheckedChanged);
            // 
            // m_numAltPicch
            // 
            this.m_numAltPicch.DecimalPlaces = 1;
            this.m_numAltPicch.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numAltPicch, "m_numAltPicch");
            this.m_numAltPicch.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_numAltPicch.Name = "m_numAltPicch";
            this.m_numAltPicch.Value = new decimal(new int[] {
            7,
            0,
            0,
            65536});
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // m_numQuotaRif
            // 
            this.m_numQuotaRif.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numQuotaRif, "m_numQuotaRif");
            this.m_numQuotaRif.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numQuotaRif.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.m_numQuotaRif.Name = "m_numQuotaRif";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // m_numHeightFinche
            // 
            this.m_numHeightFinche.DecimalPlaces = 2;
            this.m_numHeightFinche.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numHeightFinche, "m_numHeightFinche");
            this.m_numHeightFinche.Maximum = new decimal(new int[] {
            40,
            0,
            0,
            0});
            this.m_numHeightFinche.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_numHeightFinche.Name = "m_numHeightFinche";
            this.m_numHeightFinche.Value = new decimal(new int[] {
            125,
            0,
            0,
            65536});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_NumScalaY
            // 
            this.m_NumScalaY.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            resources.ApplyResources(this.m_NumScalaY, "m_NumScalaY");
            this.m_NumScalaY.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumScalaY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumScalaY.Name = "m_NumScalaY";
            this.m_NumScalaY.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // m_numFontSize
            // 
            this.m_numFontSize.DecimalPlaces = 1;
            this.m_numFontSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_numFontSize.Name = "m_numFontSize";
            this.m_numFontSize.Value = new decimal(new int[] {
            14,
            0,
            0,
            65536});
            // 
            // m_NumScalaX
            // 
            this.m_NumScalaX.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            resources.ApplyResources(this.m_NumScalaX, "m_NumScalaX");
            this.m_NumScalaX.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumScalaX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumScalaX.Name = "m_NumScalaX";
            this.m_NumScalaX.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_btnVideo
            // 
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // AnpSectionsDrawDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsDrawDlg";
            this.Load += new System.EventHandler(this.AnpSectionsDrawDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAltPicch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion



    }
}
