/*
 * Draws a group of sections along a profile's polyline and adds them to that profile. On load it
 * fills its controls from the profile's stored section settings, measures the polyline length
 * without elevation to bound the start and end progressives, and reads the profile's existing
 * sections from the database so numbering carries on after them. The OK button runs
 * DrawSectionsTr. That method checks the inputs, collects the polyline points for the chosen range
 * inside a transaction, has AnpSectionsMng draw the group and AnpProfileMng draw the sections in
 * the profile, then refreshes the palette node. OK closes the dialog only when that run sets
 * DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;


namespace ZenriTra
{
    /// <summary>
    /// Modal form bound to one AnpProfile for its whole life; the sections list and the intersect
    /// polyline id are filled during use and read at draw time.
    /// </summary>
    public class AnpSectionsGroupDlg : AnpBaseDlg
    {
        //Controlli profilo
        AnpProfile m_cProfile = null;
        //put all sections in this list, before start drawing
        List<AnpSection> m_cSections = null;
        
        /// <summary>
        /// Polyline picked through SelectPolyline; it stays Null until a pick succeeds and is
        /// required only when the intersect checkbox is ticked.
        /// </summary>
        ObjectId m_cPolyId = ObjectId.Null;

        #region Istances

        /// <summary>
        /// Only stores the profile; the controls are filled later in the Load handler, once the
        /// form exists.
        /// </summary>
        public AnpSectionsGroupDlg(AnpProfile cProfile)
        {
            //load controls
            InitializeComponent();
            //save profile
            m_cProfile = cProfile;
        }

        #endregion
        #region Events
        private void AnpSectionGroupDlg_Load(object sender, EventArgs e)
        {
            if (!InitializeControls())
            {
                Close();
            }
        } 



        /// <summary>
        /// Polyline length in plan, set in InitializeControls and compared with the end progressive
        /// to decide whether the whole polyline is used.
        /// </summary>
        double m_dPolyLenght = 0.0;
        private bool InitializeControls()
        {
            m_txtName.Text = m_cProfile.Name;

            m_NumDist.Value = (decimal)m_cProfile.Sections.DistanceTracce;
            m_NumProfSin.Value = (decimal)m_cProfile.Sections.ProfSin;
            m_NumProfDex.Value = (decimal)m_cProfile.Sections.ProfDex;
            m_btnColor.BackColor = AnpUtil.GetColor(m_cProfile.Sections.ColorIndex);
            //-----------
            m_dPolyLenght = AnpPolylineMng.GetPolylineLengthNoElevation(m_cProfile.PolylineId); //Length without elevation (metres)
            // Maximum is set before Value because NumericUpDown rejects a Value above its Maximum.
            // When this assignment changes the end value, it also fires
            // m_NumProgrEnd_ValueChanged, which caps the start and spacing fields to the same
            // length.
            m_NumProgrStart.Maximum = (decimal)m_dPolyLenght;
            m_NumProgrEnd.Maximum = (decimal)m_dPolyLenght;
            m_NumProgrEnd.Value = (decimal)m_dPolyLenght;
            //read all sections from db
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out m_cSections);
            // Proposes the next free number. For example, 3 sections already stored make the new
            // group start at 4.
            int SectNum = m_cSections.Count + 1;
            m_numSection.Value = SectNum;
            return true;
        }
        /// <summary>
        /// If validation or the transaction failed, DialogResult is not OK and the form stays open
        /// so the user can correct the values.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DrawSectionsTr();
            Cursor = Cursors.Arrow; //Set cursor as default arrow
            if (DialogResult != DialogResult.OK) return;
            Close();
        }

        /// <summary>
        /// Same steps as DrawSectionsTr, but without a transaction and using the non-Tr helpers; on
        /// every path past the checks it sets OK and closes the form itself.
        /// </summary>
        void DrawSections()
        {
            Cursor = Cursors.WaitCursor; //Set cursor status

            //Get info from controls
            double dProfDex = (double)m_NumProfDex.Value;
            double dProfSin = (double)m_NumProfSin.Value;
            double dDistTr = (double)m_NumDist.Value;
            // Colour comes from the profile rather than a control, because SelectColor writes the
            // pick straight into m_cProfile.Sections.
            short sColor = m_cProfile.Sections.ColorIndex;
            // Scale field is divided by 1000. For example, 1000 gives 1.0 and 500 gives 0.5.
            double adScale = (double)m_NumScale.Value / 1000;
            double dHeightPress = (double)m_numFontSize.Value;
            bool bDrawVertex = m_ckDrawVertex.Checked;
            bool bIntersPoly = m_ckIntersPoly.Checked;

            //----- Checks
            { 
                if (dDistTr <= 0)
                { 
                    Cursor = Cursors.Arrow; //Set cursor as default arrow
                    AnpCommon.AnpMessageWarning("Warning.Distance between section is 0"); // Give a warn
                    m_NumDist.Focus();
                    return;
                }
                if(bIntersPoly)
                { 
                    if (m_cPolyId.IsNull || !m_cPolyId.IsValid || m_cPolyId.IsErased)
                    { 
                        Cursor = Cursors.Arrow; //Set cursor as default arrow
                        AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoPolySel);
                        return;
                    }
                }

                if (m_cProfile.PolylineId.IsErased || !m_cProfile.PolylineId.IsValid || m_cProfile.PolylineId.IsNull)
                {
                    Cursor = Cursors.Arrow; //Set cursor as default arrow
                    AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgAttNoPoliTrovata);
                    return;
                }
            }

            double dStartProgr = (double)m_NumProgrStart.Value;
            double dEndProgr = (double)m_NumProgrEnd.Value;
            List<Autodesk.AutoCAD.Geometry.Point3d> PolyPoints; // This will contain polyline points
            // Start 0 with an end that matches the length to two decimals counts as the whole
            // polyline. For example, length 152.347 and end 152.35 both round to 152.35.
            if (dStartProgr == 0 && Math.Round(dEndProgr,2) == Math.Round(m_dPolyLenght,2))
                PolyPoints = AnpPolylineMng.GetPoints3DFromPolyline(m_cProfile.PolylineId);
            else
            { 
                AnpPolylineMng.GetPolylinePointsFromProgressive(m_cProfile.PolylineId, dStartProgr, dEndProgr, out PolyPoints);
            }

            string Prefix = m_txtPrefix.Text;
            int SectNum = (int)m_numSection.Value;

            List<string> TrNotDrawed = new List<string>();

            AnpSectionsMng SectionsMng = new AnpSectionsMng();
            AnpProfileMng ProfileMng = new AnpProfileMng();
            if (SectionsMng.DrawSectionsGroupLine(bIntersPoly, m_cPolyId, AnpCommon.LayerSezioni, m_cProfile, PolyPoints, dDistTr, dProfSin, dProfDex, sColor, Prefix, SectNum, m_cSections, adScale, dHeightPress, bDrawVertex, ref TrNotDrawed))
            {
                List<AnpPoint> Points;
                ProfileMng.DrawSectiosInProfile(m_cProfile, out Points, ref TrNotDrawed);
                Program.MainPalette.InitializeProfilesNode(m_cProfile.Handle); 
            }
            Cursor = Cursors.Arrow; //Set cursor as default arrow

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Transactional drawing path used by the OK button. Any exception rolls the transaction
        /// back and shows its message, and the finally block stops the transaction on every exit,
        /// including the early returns from the checks.
        /// </summary>
        private void DrawSectionsTr()
        {
            try
            {
                Cursor = Cursors.WaitCursor; //Set cursor status
                
                //Start transaction
                AnpTransactionMng.StartTransaction();

                //Get info from controls
                double dProfDex = (double)m_NumProfDex.Value;
                double dProfSin = (double)m_NumProfSin.Value;
                double dDistTr = (double)m_NumDist.Value;
                short sColor = m_cProfile.Sections.ColorIndex;
                // Scale field is divided by 1000. For example, 1000 gives 1.0 and 500 gives 0.5.
                double adScale = (double)m_NumScale.Value / 1000;
                double dHeightPress = (double)m_numFontSize.Value;
                bool bDrawVertex = m_ckDrawVertex.Checked;
                bool bIntersPoly = m_ckIntersPoly.Checked;

                //----- Checks
                {
                    // Zero spacing is rejected and focus goes back to the spacing field; its
                    // minimum of 0 keeps negative values out.
                    if (dDistTr <= 0)
                    {
                        Cursor = Cursors.Arrow; //Set cursor as default arrow
                        AnpCommon.AnpMessageWarning("Warning.Distance between section is 0"); // Give a warn
                        m_NumDist.Focus();
                        return;
                    }
                    // With the intersect option on, a polyline must have been picked and must
                    // still exist in the drawing.
                    if (bIntersPoly)
                    {
                        if (m_cPolyId.IsNull || !m_cPolyId.IsValid || m_cPolyId.IsErased)
                        {
                            Cursor = Cursors.Arrow; //Set cursor as default arrow
                            AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoPolySel);
                            return;
                        }
                    }

                    // The profile's own polyline may have been erased since the profile was
                    // created, so it is rechecked before reading points.
                    if (m_cProfile.PolylineId.IsErased || !m_cProfile.PolylineId.IsValid || m_cProfile.PolylineId.IsNull)
                    {
                        Cursor = Cursors.Arrow; //Set cursor as default arrow
                        AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgAttNoPoliTrovata);
                        return;
                    }
                }

                double dStartProgr = (double)m_NumProgrStart.Value;
                double dEndProgr = (double)m_NumProgrEnd.Value;
                List<Point3d> PolyPoints; // This will contain polyline points
                // Whole polyline: points are read through the transaction opened above. Any other
                // range goes to the progressive-based reader, which cuts points between the start
                // and end distances.
                if (dStartProgr == 0 && Math.Round(dEndProgr, 2) == Math.Round(m_dPolyLenght, 2))
                    PolyPoints = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, m_cProfile.PolylineId);
                else
                {
                    AnpPolylineMng.GetPolylinePointsFromProgressiveTr(m_cProfile.PolylineId, dStartProgr, dEndProgr, out PolyPoints);
                }

                string Prefix = m_txtPrefix.Text;
                // User-chosen first number, which defaults to existing count plus one.
                int SectNum = (int)m_numSection.Value;
                
                // Same list is passed by ref to both drawing calls, so both work on one collection
                // of not-drawn entries.
                List<string> TrNotDrawed = new List<string>();

                AnpSectionsMng SectionsMng = new AnpSectionsMng();
                AnpProfileMng ProfileMng = new AnpProfileMng();
                // Existing sections loaded at startup are passed along with the new parameters. A
                // false result skips the profile update and the palette refresh.
                if (SectionsMng.DrawSectionsGroupLineTr(bIntersPoly, m_cPolyId, AnpCommon.LayerSezioni, m_cProfile, PolyPoints, dDistTr, dProfSin, dProfDex, sColor, Prefix, SectNum, m_cSections, adScale, dHeightPress, bDrawVertex, ref TrNotDrawed))
                {
                    List<AnpPoint> Points;
                    ProfileMng.DrawSectiosInProfileTr(m_cProfile, out Points, ref TrNotDrawed);
                    Program.MainPalette.InitializeProfilesNode(m_cProfile.Handle); 
                }
                // Reached whenever no check returned and nothing threw, whether or not the group
                // call returned true; m_btnOk_Click then closes the form.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Undoes any partial drawing before the finally block stops the transaction.
                AnpTransactionMng.RollbackTransaction();
                AnpCommon.AnpMessageWarning(ex.Message);
            }
            finally
            { 
                AnpTransactionMng.StopTransaction();
            }
        }

        /// <summary>
        /// Keeps the start progressive and the section spacing from exceeding the chosen end
        /// progressive.
        /// </summary>
        private void m_NumProgrEnd_ValueChanged(object sender, EventArgs e)
        {
            decimal dEnd = m_NumProgrEnd.Value;
            m_NumProgrStart.Maximum = dEnd;
            m_NumDist.Maximum = dEnd;
        }

        private void m_LinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            SelectColor();
        }
        /// <summary>
        /// Writes the chosen index into the profile at once, not at OK, and repaints the swatch to
        /// match.
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog cDlgColor = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (cDlgColor.ShowDialog() == DialogResult.OK)
            {
                m_cProfile.Sections.ColorIndex = cDlgColor.Color.ColorIndex;
                m_btnColor.BackColor = AnpUtil.GetColor(cDlgColor.Color.ColorIndex);
            }
        }

        #endregion

        /// <summary>
        /// Intersecting with a polyline replaces the fixed left and right widths, so those fields
        /// are disabled and the polyline pick controls enabled. The width values are still read and
        /// passed when drawing.
        /// </summary>
        private void m_ckIntersPoly_CheckedChanged(object sender, EventArgs e)
        { 
            m_NumProfDex.Enabled = !m_ckIntersPoly.Checked;
            m_NumProfSin.Enabled = !m_ckIntersPoly.Checked;
            m_cLblSelPoly.Enabled = m_ckIntersPoly.Checked;
            m_cbtnSelPolyLine.Enabled = m_ckIntersPoly.Checked;
        }
        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPolyline();
        }

        private void m_cbtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPolyline();
        }

        /// <summary>
        /// Filters the pick to LWPOLYLINE and POLYLINE entities. Result 1 shows an error, result 2
        /// returns silently, and any other result stores the entity's id.
        /// </summary>
        private void SelectPolyline()
        { 
            Entity cEnt = null;//get Out param
            int Flag = AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline, "");
            if (Flag == 1){ AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorPolySel); return; }
            else if (Flag == 2) return;
            m_cPolyId = cEnt.ObjectId;
        }

        /// <summary>
        /// Opens the help video registered under the key SECTIONSDRAW.
        /// </summary>
        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            AnpDownloadVideoMng.ShowVideo("SECTIONSDRAW");
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.NumericUpDown m_NumProfDex;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_NumProfSin;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_NumProgrEnd;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown m_NumProgrStart;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox m_cPtcColor;
        private System.Windows.Forms.PictureBox m_btnColor;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.LinkLabel m_LinkColor;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.NumericUpDown m_NumDist;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown m_numSection;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox m_txtPrefix;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown m_NumScale;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox m_ckDrawVertex;
        private System.Windows.Forms.CheckBox m_ckIntersPoly;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cbtnSelPolyLine;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown m_numFontSize;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button m_btnVideo;

        /// <summary>
        /// Releases designer components before the base form disposes its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, default values and event wiring. Cancel and OK are locals, not
        /// fields; Cancel carries DialogResult.Cancel and is the form's CancelButton, while OK has
        /// only its Click handler, so it never closes the form by itself.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsGroupDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_NumProfDex = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_NumProfSin = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_NumProgrEnd = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_NumProgrStart = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_cPtcColor = new System.Windows.Forms.PictureBox();
            this.m_btnColor = new System.Windows.Forms.PictureBox();
            this.label10 = new System.Windows.Forms.Label();
            this.m_LinkColor = new System.Windows.Forms.LinkLabel();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.m_NumDist = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.m_NumScale = new System.Windows.Forms.NumericUpDown();
            this.m_numSection = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_txtPrefix = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_ckDrawVertex = new System.Windows.Forms.CheckBox();
            this.m_ckIntersPoly = new System.Windows.Forms.CheckBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cbtnSelPolyLine = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_btnVideo = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfDex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfSin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProgrEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProgrStart)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSection)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.panel2.SuspendLayout();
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
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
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
            // m_NumProfDex
            // 
            this.m_NumProfDex.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumProfDex, "m_NumProfDex");
            this.m_NumProfDex.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumProfDex.Name = "m_NumProfDex";
            this.m_NumProfDex.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_NumProfSin
            // 
            this.m_NumProfSin.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumProfSin, "m_NumProfSin");
            this.m_NumProfSin.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumProfSin.Name = "m_NumProfSin";
            this.m_NumProfSin.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_NumProgrEnd
            // 
            this.m_NumProgrEnd.DecimalPlaces = 2;
            resources.ApplyResources(this.m_NumProgrEnd, "m_NumProgrEnd");
            this.m_NumProgrEnd.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumProgrEnd.Name = "m_NumProgrEnd";
            this.m_NumProgrEnd.Value = new decimal(new int[] { 20, 0, 0, 0 });
            this.m_NumProgrEnd.ValueChanged += new System.EventHandler(this.m_NumProgrEnd_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_NumProgrStart
            // 
            this.m_NumProgrStart.DecimalPlaces = 2;
            resources.ApplyResources(this.m_NumProgrStart, "m_NumProgrStart");
            this.m_NumProgrStart.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumProgrStart.Name = "m_NumProgrStart";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel1.Controls.Add(this.m_cPtcColor);
            this.panel1.Controls.Add(this.m_btnColor);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.m_LinkColor);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_cPtcColor
            // 
            this.m_cPtcColor.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cPtcColor, "m_cPtcColor");
            this.m_cPtcColor.Name = "m_cPtcColor";
            this.m_cPtcColor.TabStop = false;
            // 
            // m_btnColor
            // 
            this.m_btnColor.BackColor = System.Drawing.Color.Transparent;
            this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_btnColor, "m_btnColor");
            this.m_btnColor.Name = "m_btnColor";
            this.m_btnColor.TabStop = false;
            this.m_btnColor.Click += new System.EventHandler(this.m_btnColor_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.DimGray;
            this.label10.Name = "label10";
            // 
            // m_LinkColor
            // 
            this.m_LinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            resources.ApplyResources(this.m_LinkColor, "m_LinkColor");
            this.m_LinkColor.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColor.Name = "m_LinkColor";
            this.m_LinkColor.TabStop = true;
            this.m_LinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColor_LinkClicked);
            // 
            // m_NumDist
            // 
            this.m_NumDist.DecimalPlaces = 2;
            resources.ApplyResources(this.m_NumDist, "m_NumDist");
            this.m_NumDist.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumDist.Name = "m_NumDist";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.m_numFontSize);
            this.groupBox2.Controls.Add(this.m_NumScale);
            this.groupBox2.Controls.Add(this.m_numSection);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.m_txtPrefix);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // m_numFontSize
            // 
            this.m_numFontSize.DecimalPlaces = 1;
            this.m_numFontSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numFontSize.Name = "m_numFontSize";
            this.m_numFontSize.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // m_NumScale
            // 
            this.m_NumScale.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            resources.ApplyResources(this.m_NumScale, "m_NumScale");
            this.m_NumScale.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumScale.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_NumScale.Name = "m_NumScale";
            this.m_NumScale.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // m_numSection
            // 
            resources.ApplyResources(this.m_numSection, "m_numSection");
            this.m_numSection.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_numSection.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numSection.Name = "m_numSection";
            this.m_numSection.Value = new decimal(new int[] { 14, 0, 0, 65536 });
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // m_txtPrefix
            // 
            resources.ApplyResources(this.m_txtPrefix, "m_txtPrefix");
            this.m_txtPrefix.Name = "m_txtPrefix";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // m_ckDrawVertex
            // 
            resources.ApplyResources(this.m_ckDrawVertex, "m_ckDrawVertex");
            this.m_ckDrawVertex.Name = "m_ckDrawVertex";
            this.m_ckDrawVertex.UseVisualStyleBackColor = true;
            // 
            // m_ckIntersPoly
            // 
            resources.ApplyResources(this.m_ckIntersPoly, "m_ckIntersPoly");
            this.m_ckIntersPoly.ForeColor = System.Drawing.Color.Black;
            this.m_ckIntersPoly.Name = "m_ckIntersPoly";
            this.m_ckIntersPoly.UseVisualStyleBackColor = true;
            this.m_ckIntersPoly.CheckedChanged += new System.EventHandler(this.m_ckIntersPoly_CheckedChanged);
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_cbtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cbtnSelPolyLine, "m_cbtnSelPolyLine");
            this.m_cbtnSelPolyLine.Name = "m_cbtnSelPolyLine";
            this.m_cbtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cbtnSelPolyLine.Click += new System.EventHandler(this.m_cbtnSelPolyLine_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panel2);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.m_NumProfSin);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.m_NumProfDex);
            this.groupBox3.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel2.Controls.Add(this.m_ckIntersPoly);
            this.panel2.Controls.Add(this.m_cLblSelPoly);
            this.panel2.Controls.Add(this.m_cbtnSelPolyLine);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // m_btnVideo
            // 
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Image = ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // AnpSectionsGroupDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.m_ckDrawVertex);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_NumDist);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_NumProgrEnd);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_NumProgrStart);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsGroupDlg";
            this.Load += new System.EventHandler(this.AnpSectionGroupDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfDex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfSin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProgrEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProgrStart)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSection)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
