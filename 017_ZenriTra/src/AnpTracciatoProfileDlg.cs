/*
 * Runs a WinForms dialog inside AutoCAD that edits an AnpProfile and its Sections settings, then
 * redraws the profile. On Load it copies the profile's values into the controls, with scale fields
 * shown multiplied by 1000. It also reads the profile's existing sections from the document
 * database, and that result decides whether the trace option starts checked. On OK it copies the
 * controls back, derives the drawing sizes and asks before replacing existing sections. It then
 * calls DrawProfiloTracciato and regenerates the drawing. The finche sub-dialog writes into the
 * profile as soon as it is confirmed, not on OK.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop.Common;
using Color = Autodesk.AutoCAD.Colors.Color;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using ZenriTra.Properties;

namespace ZenriTra
{
    /// <summary>
    /// Holds the profile by reference, so every change made here lands on the caller's AnpProfile
    /// object.
    /// </summary>
    public class AnpTracciatoProfileDlg : AnpBaseDlg
    {
        private AnpProfile m_cProfile = null;
        private AnpTracciato m_cTracciato = null;
        /// <summary>
        /// Filled on Load by LoadSectionsProfileFromDb; its count decides the trace checkbox and
        /// the delete-confirmation prompt on OK.
        /// </summary>
        private List<AnpSection> m_cSectionsList = null;
        private IContainer components;
        private Button m_btnOk;
        private System.Windows.Forms.Label label1;
        private TextBox m_txtName;
        private System.Windows.Forms.Label m_lblTitolo;
        private GroupBox groupBox2;
        private LinkLabel m_linkFinche;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private NumericUpDown m_numProgrRif;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label6;
        private NumericUpDown m_NumScalaX;
        private NumericUpDown m_numFontSize;
        private NumericUpDown m_NumScalaY;
        private System.Windows.Forms.Label label5;
        private NumericUpDown m_numHeightFinche;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label2;
        private NumericUpDown m_numQuotaRif;
        private GroupBox m_gbPicchetti;
        private Panel panel1;
        private PictureBox m_cPtcColor;
        private PictureBox m_btnColor;
        private System.Windows.Forms.Label label13;
        private LinkLabel m_LinkColor;
        private GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private NumericUpDown m_NumProfSin;
        private System.Windows.Forms.Label label7;
        private NumericUpDown m_NumProfDex;
        private GroupBox groupBox4;
        private System.Windows.Forms.Label label8;
        private NumericUpDown m_numSectHText;
        private NumericUpDown m_NumScale;
        private NumericUpDown m_numSection;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private TextBox m_txtPrefix;
        private System.Windows.Forms.Label label12;
        private NumericUpDown m_NumDist;
        private System.Windows.Forms.Label label14;
        private CheckBox m_ckDrawTrace;
        private System.Windows.Forms.Label label15;
        private NumericUpDown m_NumDistCurve;
        private System.Windows.Forms.Label label18;
        private CheckBox m_ckDrawProfSections;
        /// <summary>
        /// The profile is not reassigned, so the ref only passes the same object; the tracciato is
        /// taken from the profile.
        /// </summary>
        public AnpTracciatoProfileDlg(ref AnpProfile cProfile)
        {
            InitializeComponent();

            m_cTracciato = cProfile.Tracciato;
            m_cProfile = cProfile;
        }
        private void AnpTracciatoProfileDlg_Load(object sender, EventArgs e)
        {
            AnpProfile cProfile = m_cProfile;
            m_txtName.Text = cProfile.Name;
            // A value above a control's Maximum is skipped, and the control keeps its designer
            // default. For example, ScaleX 0.5 shows as 500, while ScaleX 200 gives 200000, which
            // exceeds 100000, so 1000 stays.
            if (m_NumScalaX.Maximum >= (decimal)cProfile.ScaleX * 1000)
                m_NumScalaX.Value = (decimal)cProfile.ScaleX * 1000;
            if (m_NumScalaY.Maximum >= (decimal)cProfile.ScaleY * 1000)
                m_NumScalaY.Value = (decimal)cProfile.ScaleY * 1000;
            if (m_numFontSize.Maximum >= (decimal)cProfile.FontSize)
                m_numFontSize.Value = (decimal)cProfile.FontSize;
            if (m_numHeightFinche.Maximum >= (decimal)cProfile.HeightFinche)
                m_numHeightFinche.Value = (decimal)cProfile.HeightFinche;
            if (m_numQuotaRif.Maximum >= (decimal)cProfile.QuotaRif)
                m_numQuotaRif.Value = (decimal)cProfile.QuotaRif;
            if (m_numProgrRif.Maximum >= (decimal)cProfile.ProgrRif)
                m_numProgrRif.Value = (decimal)cProfile.ProgrRif;

            // With no stored sections, drawing the trace is forced on and locked. Otherwise it
            // starts unchecked, and CheckedChanged then disables the section group box.
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out m_cSectionsList);
            if (m_cSectionsList.Count == 0)
            {
                m_ckDrawTrace.Enabled = false;
                m_ckDrawTrace.Checked = true;
            }
            else
                m_ckDrawTrace.Checked = false;

            m_NumDist.Value = (decimal)cProfile.Sections.DistanceTracce;
            m_NumDistCurve.Value = (decimal)cProfile.Sections.DistanceTracceCurve;
            m_NumProfSin.Value = (decimal)cProfile.Sections.ProfSin;
            m_NumProfDex.Value = (decimal)cProfile.Sections.ProfDex;
            m_NumProfDex.Value = (decimal)cProfile.Sections.ProfDex;
            m_txtPrefix.Text = cProfile.Sections.Prefix;
            m_numSection.Value = (decimal)cProfile.Sections.IndexStart;
            if (m_NumScale.Maximum >= (decimal)cProfile.Sections.ScalePlanimetria * 1000)
                m_NumScale.Value = (decimal)cProfile.Sections.ScalePlanimetria * 1000;
            m_numSectHText.Value = (decimal)cProfile.Sections.FontHeightTracce;
            m_ckDrawProfSections.Checked = cProfile.DrawProfileSections;
            // The picture box BackColor is the only place the chosen colour is kept until OK
            // converts it back to an index.
            m_btnColor.BackColor = AnpUtil.GetColor(cProfile.Sections.ColorIndex);
        }
        /// <summary>
        /// Reads every control first, then writes Sections and profile fields, so the profile is
        /// already updated before the confirmation prompt below.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            double dProfDx = (double)m_NumProfDex.Value;
            double dProfSx = (double)m_NumProfSin.Value;
            double dDist = (double)m_NumDist.Value;
            double dDistCurve = (double)m_NumDistCurve.Value;
            string sPrefix = m_txtPrefix.Text;
            int iSectStart = (int)m_numSection.Value;
            // Planimetry scale is stored as the control value divided by 1000; 2000 becomes 2.0.
            double dScale = ((double)m_NumScale.Value) / 1000;
            double dFontH = (double)m_numSectHText.Value;
            Int16 sIndexColor = AnpUtil.GetColorIndex(m_btnColor.BackColor);

            m_cProfile.Sections.ProfDex = dProfDx;
            m_cProfile.Sections.ProfSin = dProfSx;
            m_cProfile.Sections.DistanceTracce = dDist;
            m_cProfile.Sections.DistanceTracceCurve = dDistCurve;
            m_cProfile.Sections.ScalePlanimetria = dScale;
            m_cProfile.Sections.FontHeightTracce = dFontH;
            m_cProfile.Sections.ColorIndex = sIndexColor;
            m_cProfile.Sections.Prefix = sPrefix;
            m_cProfile.Sections.IndexStart = iSectStart;

            double dScaleX = ((double)m_NumScalaX.Value) / 1000;
            double dScaleY = ((double)m_NumScalaY.Value) / 1000;
        
            m_cProfile.Name = m_txtName.Text; 
            m_cProfile.ScaleX = dScaleX;
            m_cProfile.ScaleY = dScaleY;
            // Vertical drawing scale is relative to the horizontal one: ScaleX 1.0 and ScaleY 10.0
            // give 10.
            m_cProfile.ScaleYDraw = dScaleY / dScaleX;

            m_cProfile.FontSize = (double)m_numFontSize.Value;
            // Text and finche heights are multiplied by ScaleX for drawing; font 1.4 at ScaleX 0.5
            // draws at 0.7.
            m_cProfile.FontSizeDraw = m_cProfile.FontSize* dScaleX;
            m_cProfile.HeightFinche = (double)m_numHeightFinche.Value;
            m_cProfile.HeightFincheDraw = m_cProfile.HeightFinche * dScaleX;
            m_cProfile.IsProfileDraw = true;
            m_cProfile.QuotaRif = (double)m_numQuotaRif.Value;
            m_cProfile.ProgrRif = (double)m_numProgrRif.Value;
            m_cProfile.DrawProfileSections = m_ckDrawProfSections.Checked;
            // The two section flags are always stored as opposites.
            m_cProfile.DrawFincheSections = !m_cProfile.DrawProfileSections;

            // The prompt appears only when the trace is to be drawn and sections already exist.
            // Answering No leaves the dialog open, with the profile fields already overwritten
            // above.
            if (m_ckDrawTrace.Checked && m_cSectionsList.Count > 0 &&
                MessageBox.Show(AnpCustomResource.msgDelAllSections, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return ;

            List<string> pLayerNames = new List<string>();
            // The layer name list is filled by reference but not used afterwards in this method.
            m_cProfile.DrawProfiloTracciato(m_ckDrawTrace.Checked, ref pLayerNames);
            // Regenerates the drawing before setting DialogResult OK and closing.
            AnpPromptMng.Regen();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The copy is written back only when the nested dialog is not cancelled. Cancelling this
        /// dialog afterwards does not undo it.
        /// </summary>
        private void m_linkFinche_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AnpProfileFinche fin = m_cProfile.Finche;
            if (AcAp.ShowModalDialog(new AnpProfileGestFincheDlg(ref fin)) == DialogResult.Cancel)
                return;
            m_cProfile.Finche = fin;
        }
        /// <summary>
        /// The section settings group is editable only while the trace is to be drawn.
        /// </summary>
        private void m_ckDrawTrace_CheckedChanged(object sender, EventArgs e)
        {
            m_gbPicchetti.Enabled = m_ckDrawTrace.Checked;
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
        /// Shared by the link and the colour box. Only the ColorIndex of the AutoCAD choice is
        /// kept, mapped through AnpUtil.GetColor; a cancelled dialog leaves the previous colour.
        /// </summary>
        private void SelectColor()
        {
            var colorDialog = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (colorDialog.ShowDialog() == DialogResult.OK)
                m_btnColor.BackColor = AnpUtil.GetColor(colorDialog.Color.ColorIndex);
        }
        /// <summary>
        /// Disposes the designer component container, when one exists, before the base form
        /// cleanup.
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
        /// Builds the layout, ranges and defaults of the controls. The Cancel button exists only as
        /// a local; it is set as the form's CancelButton with DialogResult Cancel, so it closes the
        /// dialog without running the OK handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpTracciatoProfileDlg));
            this.m_btnOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_ckDrawProfSections = new System.Windows.Forms.CheckBox();
            this.m_linkFinche = new System.Windows.Forms.LinkLabel();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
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
            this.m_gbPicchetti = new System.Windows.Forms.GroupBox();
            this.m_NumDistCurve = new System.Windows.Forms.NumericUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_cPtcColor = new System.Windows.Forms.PictureBox();
            this.m_btnColor = new System.Windows.Forms.PictureBox();
            this.label13 = new System.Windows.Forms.Label();
            this.m_LinkColor = new System.Windows.Forms.LinkLabel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_NumProfSin = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_NumProfDex = new System.Windows.Forms.NumericUpDown();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_numSectHText = new System.Windows.Forms.NumericUpDown();
            this.m_NumScale = new System.Windows.Forms.NumericUpDown();
            this.m_numSection = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.m_txtPrefix = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.m_NumDist = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.m_ckDrawTrace = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnCancel;
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
            this.m_gbPicchetti.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDistCurve)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfSin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfDex)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSectHText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.Name = "m_txtName";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_ckDrawProfSections);
            this.groupBox2.Controls.Add(this.m_linkFinche);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.label16);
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
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_ckDrawProfSections
            // 
            resources.ApplyResources(this.m_ckDrawProfSections, "m_ckDrawProfSections");
            this.m_ckDrawProfSections.ForeColor = System.Drawing.Color.Black;
            this.m_ckDrawProfSections.Name = "m_ckDrawProfSections";
            this.m_ckDrawProfSections.UseVisualStyleBackColor = true;
            // 
            // m_linkFinche
            // 
            resources.ApplyResources(this.m_linkFinche, "m_linkFinche");
            this.m_linkFinche.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkFinche.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkFinche.Name = "m_linkFinche";
            this.m_linkFinche.TabStop = true;
            this.m_linkFinche.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkFinche_LinkClicked);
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
            // m_numProgrRif
            // 
            this.m_numProgrRif.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numProgrRif, "m_numProgrRif");
            this.m_numProgrRif.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numProgrRif.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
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
            1000,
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
            1000,
            0,
            0,
            0});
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
            5,
            0,
            0,
            0});
            this.m_numHeightFinche.Name = "m_numHeightFinche";
            this.m_numHeightFinche.Value = new decimal(new int[] {
            125,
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
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_numQuotaRif
            // 
            this.m_numQuotaRif.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numQuotaRif, "m_numQuotaRif");
            this.m_numQuotaRif.Maximum = new decimal(new int[] {
            200000,
            0,
            0,
            0});
            this.m_numQuotaRif.Minimum = new decimal(new int[] {
            20000,
            0,
            0,
            -2147483648});
            this.m_numQuotaRif.Name = "m_numQuotaRif";
            // 
            // m_gbPicchetti
            // 
            this.m_gbPicchetti.Controls.Add(this.m_NumDistCurve);
            this.m_gbPicchetti.Controls.Add(this.label18);
            this.m_gbPicchetti.Controls.Add(this.panel1);
            this.m_gbPicchetti.Controls.Add(this.groupBox3);
            this.m_gbPicchetti.Controls.Add(this.groupBox4);
            this.m_gbPicchetti.Controls.Add(this.m_NumDist);
            this.m_gbPicchetti.Controls.Add(this.label14);
            this.m_gbPicchetti.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_gbPicchetti, "m_gbPicchetti");
            this.m_gbPicchetti.Name = "m_gbPicchetti";
            this.m_gbPicchetti.TabStop = false;
            // 
            // m_NumDistCurve
            // 
            this.m_NumDistCurve.DecimalPlaces = 2;
            this.m_NumDistCurve.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumDistCurve, "m_NumDistCurve");
            this.m_NumDistCurve.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumDistCurve.Name = "m_NumDistCurve";
            this.m_NumDistCurve.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel1.Controls.Add(this.m_cPtcColor);
            this.panel1.Controls.Add(this.m_btnColor);
            this.panel1.Controls.Add(this.label13);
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
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.DimGray;
            this.label13.Name = "label13";
            // 
            // m_LinkColor
            // 
            resources.ApplyResources(this.m_LinkColor, "m_LinkColor");
            this.m_LinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColor.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColor.Name = "m_LinkColor";
            this.m_LinkColor.TabStop = true;
            this.m_LinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColor_LinkClicked);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.m_NumProfSin);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.m_NumProfDex);
            this.groupBox3.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // m_NumProfSin
            // 
            this.m_NumProfSin.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumProfSin, "m_NumProfSin");
            this.m_NumProfSin.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumProfSin.Name = "m_NumProfSin";
            this.m_NumProfSin.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // m_NumProfDex
            // 
            this.m_NumProfDex.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumProfDex, "m_NumProfDex");
            this.m_NumProfDex.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumProfDex.Name = "m_NumProfDex";
            this.m_NumProfDex.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.m_numSectHText);
            this.groupBox4.Controls.Add(this.m_NumScale);
            this.groupBox4.Controls.Add(this.m_numSection);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.m_txtPrefix);
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // m_numSectHText
            // 
            this.m_numSectHText.DecimalPlaces = 1;
            this.m_numSectHText.ForeColor = System.Drawing.Color.Black;
            this.m_numSectHText.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numSectHText, "m_numSectHText");
            this.m_numSectHText.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_numSectHText.Name = "m_numSectHText";
            this.m_numSectHText.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // m_NumScale
            // 
            this.m_NumScale.ForeColor = System.Drawing.Color.Black;
            this.m_NumScale.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            resources.ApplyResources(this.m_NumScale, "m_NumScale");
            this.m_NumScale.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumScale.Name = "m_NumScale";
            this.m_NumScale.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // m_numSection
            // 
            this.m_numSection.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_numSection, "m_numSection");
            this.m_numSection.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_numSection.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numSection.Name = "m_numSection";
            this.m_numSection.Value = new decimal(new int[] {
            14,
            0,
            0,
            65536});
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // m_txtPrefix
            // 
            this.m_txtPrefix.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_txtPrefix, "m_txtPrefix");
            this.m_txtPrefix.Name = "m_txtPrefix";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // m_NumDist
            // 
            this.m_NumDist.DecimalPlaces = 2;
            this.m_NumDist.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumDist, "m_NumDist");
            this.m_NumDist.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumDist.Name = "m_NumDist";
            this.m_NumDist.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // m_ckDrawTrace
            // 
            resources.ApplyResources(this.m_ckDrawTrace, "m_ckDrawTrace");
            this.m_ckDrawTrace.Checked = true;
            this.m_ckDrawTrace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawTrace.ForeColor = System.Drawing.Color.Black;
            this.m_ckDrawTrace.Name = "m_ckDrawTrace";
            this.m_ckDrawTrace.UseVisualStyleBackColor = true;
            this.m_ckDrawTrace.CheckedChanged += new System.EventHandler(this.m_ckDrawTrace_CheckedChanged);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // AnpTracciatoProfileDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.label15);
            this.Controls.Add(this.m_ckDrawTrace);
            this.Controls.Add(this.m_gbPicchetti);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Name = "AnpTracciatoProfileDlg";
            this.Load += new System.EventHandler(this.AnpTracciatoProfileDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
            this.m_gbPicchetti.ResumeLayout(false);
            this.m_gbPicchetti.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDistCurve)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfSin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfDex)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSectHText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
