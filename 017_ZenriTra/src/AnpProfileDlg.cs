/*
 * Collects drawing options for a profile in a form, then passes them to AnpProfileMng, which has
 * the user pick a polyline in the AutoCAD editor and draws the profile. The constructor builds the
 * controls, stores the AnpProfile and fills both model lists from the document database; Load then
 * restores the last-used option values from Settings. The selection and stretch commands both run
 * VerifyData first, call AnpProfileMng inside a using block, report through AnpPromptMng and
 * refresh the main palette. Only a successful polyline selection writes the options back to
 * Settings, and either successful command closes the form with DialogResult.OK.
 */
using System;
using ZenriTra.Properties;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;

namespace ZenriTra
{
    public class AnpProfileDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Profile passed to the constructor; VerifyData loads its sections to reject a name that
        /// is already taken, and StretchPolyline hands it to the manager.
        /// </summary>
        AnpProfile m_cProfile;
        /// <summary>
        /// Column configuration sent to the drawing call; it is filled from properties on Load and
        /// can be edited or replaced by the column dialog, which receives it by ref.
        /// </summary>
        AnpProfileFinche m_cFinche = new AnpProfileFinche();
        /// <summary>
        /// Remembers which m_cFinche instance already received the seven fixed column entries, so a
        /// second attempt on the same instance does not append them again.
        /// </summary>
        AnpProfileFinche m_cFincheEnelAdded;
        /// <summary>
        /// Models read from the database by LoadModels; the projection combo is rebuilt from this
        /// list whenever the main model changes.
        /// </summary>
        List<AnpModel> m_cModelsList;

        #region WDForms
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_NumScalaY;
        private System.Windows.Forms.NumericUpDown m_NumScalaX;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox m_cmbModelliProj;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numFontSize;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.CheckBox m_ckAxeProj;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown m_numHeightFinche;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown m_numHFoglioU;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown m_numWFoglioU;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cmbBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox m_ckBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown m_numQuotaRif;
        private System.Windows.Forms.CheckBox m_ckNumPicchetti;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox m_ckDrawPicchPlan;
        private System.Windows.Forms.CheckBox m_ckIntCamp;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown m_numIntCamp;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown m_numProgrRif;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown m_numAltPicch;
        private System.Windows.Forms.Button m_btnModelNew;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.LinkLabel m_linkFinche;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox m_ckDrawPicchettiProj;
        private System.Windows.Forms.CheckBox m_ckDrawVerticiPlan;
        private System.Windows.Forms.Button m_btnVideo;
        private System.Windows.Forms.CheckBox m_ckProfileEnel;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.NumericUpDown m_numLenghtTitleFinche;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.LinkLabel m_lnkStrechPolyline;
        private System.Windows.Forms.Button m_cBtnStrechPolyLine;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, texts and tooltips come from the form's resources, while ranges and defaults are
        /// set here. For example, both scale boxes run from 1 to 100000 in steps of 500 and start
        /// at 1000. The decimal arrays use the scale in the high word: {7,0,0,65536} is 0.7, and
        /// {10000,0,0,-2147483648} is -10000, the minimum of the reference level and progressive
        /// boxes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_cBtnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpProfileDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckAxeProj = new System.Windows.Forms.CheckBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_NumScalaY = new System.Windows.Forms.NumericUpDown();
            this.m_NumScalaX = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_cmbModelliProj = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.m_numLenghtTitleFinche = new System.Windows.Forms.NumericUpDown();
            this.m_ckProfileEnel = new System.Windows.Forms.CheckBox();
            this.m_ckDrawVerticiPlan = new System.Windows.Forms.CheckBox();
            this.label17 = new System.Windows.Forms.Label();
            this.m_ckDrawPicchettiProj = new System.Windows.Forms.CheckBox();
            this.m_linkFinche = new System.Windows.Forms.LinkLabel();
            this.label16 = new System.Windows.Forms.Label();
            this.m_numAltPicch = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.m_numProgrRif = new System.Windows.Forms.NumericUpDown();
            this.m_ckDrawPicchPlan = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.m_ckNumPicchetti = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.m_numQuotaRif = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.m_numHeightFinche = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.m_ckIntCamp = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_numHFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.m_numWFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cmbBox = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.m_ckBox = new System.Windows.Forms.CheckBox();
            this.m_numIntCamp = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_lnkStrechPolyline = new System.Windows.Forms.LinkLabel();
            this.m_cBtnStrechPolyLine = new System.Windows.Forms.Button();
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_btnVideo = new System.Windows.Forms.Button();
            m_cBtnOk = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLenghtTitleFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAltPicch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIntCamp)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cBtnOk
            // 
            resources.ApplyResources(m_cBtnOk, "m_cBtnOk");
            m_cBtnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_cBtnOk.Name = "m_cBtnOk";
            this.toolTip1.SetToolTip(m_cBtnOk, resources.GetString("m_cBtnOk.ToolTip"));
            m_cBtnOk.UseVisualStyleBackColor = true;
            m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            this.toolTip1.SetToolTip(this.m_txtName, resources.GetString("m_txtName.ToolTip"));
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            this.toolTip1.SetToolTip(this.m_lblTitolo, resources.GetString("m_lblTitolo.ToolTip"));
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.m_ckAxeProj);
            this.groupBox1.Controls.Add(this.m_cLblSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // m_ckAxeProj
            // 
            resources.ApplyResources(this.m_ckAxeProj, "m_ckAxeProj");
            this.m_ckAxeProj.BackColor = System.Drawing.Color.Transparent;
            this.m_ckAxeProj.Name = "m_ckAxeProj";
            this.toolTip1.SetToolTip(this.m_ckAxeProj, resources.GetString("m_ckAxeProj.ToolTip"));
            this.m_ckAxeProj.UseVisualStyleBackColor = false;
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.toolTip1.SetToolTip(this.m_cLblSelPoly, resources.GetString("m_cLblSelPoly.ToolTip"));
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.toolTip1.SetToolTip(this.m_cBtnSelPolyLine, resources.GetString("m_cBtnSelPolyLine.ToolTip"));
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            this.toolTip1.SetToolTip(this.m_cmbModelli, resources.GetString("m_cmbModelli.ToolTip"));
            this.m_cmbModelli.SelectedIndexChanged += new System.EventHandler(this.m_cmbModelli_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            // 
            // m_NumScalaY
            // 
            resources.ApplyResources(this.m_NumScalaY, "m_NumScalaY");
            this.m_NumScalaY.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_NumScalaY.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumScalaY.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_NumScalaY.Name = "m_NumScalaY";
            this.toolTip1.SetToolTip(this.m_NumScalaY, resources.GetString("m_NumScalaY.ToolTip"));
            this.m_NumScalaY.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // m_NumScalaX
            // 
            resources.ApplyResources(this.m_NumScalaX, "m_NumScalaX");
            this.m_NumScalaX.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            this.m_NumScalaX.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumScalaX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_NumScalaX.Name = "m_NumScalaX";
            this.toolTip1.SetToolTip(this.m_NumScalaX, resources.GetString("m_NumScalaX.ToolTip"));
            this.m_NumScalaX.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.toolTip1.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
            // 
            // m_cmbModelliProj
            // 
            resources.ApplyResources(this.m_cmbModelliProj, "m_cmbModelliProj");
            this.m_cmbModelliProj.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelliProj.FormattingEnabled = true;
            this.m_cmbModelliProj.Name = "m_cmbModelliProj";
            this.toolTip1.SetToolTip(this.m_cmbModelliProj, resources.GetString("m_cmbModelliProj.ToolTip"));
            this.m_cmbModelliProj.SelectedIndexChanged += new System.EventHandler(this.m_cmbModelliProj_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel2.Controls.Add(this.label19);
            this.panel2.Controls.Add(this.label18);
            this.panel2.Controls.Add(this.m_numLenghtTitleFinche);
            this.panel2.Controls.Add(this.m_ckProfileEnel);
            this.panel2.Controls.Add(this.m_ckDrawVerticiPlan);
            this.panel2.Controls.Add(this.label17);
            this.panel2.Controls.Add(this.m_ckDrawPicchettiProj);
            this.panel2.Controls.Add(this.m_linkFinche);
            this.panel2.Controls.Add(this.label16);
            this.panel2.Controls.Add(this.m_numAltPicch);
            this.panel2.Controls.Add(this.label15);
            this.panel2.Controls.Add(this.m_numProgrRif);
            this.panel2.Controls.Add(this.m_ckDrawPicchPlan);
            this.panel2.Controls.Add(this.label12);
            this.panel2.Controls.Add(this.m_ckNumPicchetti);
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
            this.panel2.Name = "panel2";
            this.toolTip1.SetToolTip(this.panel2, resources.GetString("panel2.ToolTip"));
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            this.toolTip1.SetToolTip(this.label19, resources.GetString("label19.ToolTip"));
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            this.toolTip1.SetToolTip(this.label18, resources.GetString("label18.ToolTip"));
            // 
            // m_numLenghtTitleFinche
            // 
            resources.ApplyResources(this.m_numLenghtTitleFinche, "m_numLenghtTitleFinche");
            this.m_numLenghtTitleFinche.DecimalPlaces = 2;
            this.m_numLenghtTitleFinche.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numLenghtTitleFinche.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numLenghtTitleFinche.Name = "m_numLenghtTitleFinche";
            this.toolTip1.SetToolTip(this.m_numLenghtTitleFinche, resources.GetString("m_numLenghtTitleFinche.ToolTip"));
            this.m_numLenghtTitleFinche.Value = new decimal(new int[] { 25, 0, 0, 0 });
            // 
            // m_ckProfileEnel
            // 
            resources.ApplyResources(this.m_ckProfileEnel, "m_ckProfileEnel");
            this.m_ckProfileEnel.Name = "m_ckProfileEnel";
            this.toolTip1.SetToolTip(this.m_ckProfileEnel, resources.GetString("m_ckProfileEnel.ToolTip"));
            this.m_ckProfileEnel.UseVisualStyleBackColor = true;
            // 
            // m_ckDrawVerticiPlan
            // 
            resources.ApplyResources(this.m_ckDrawVerticiPlan, "m_ckDrawVerticiPlan");
            this.m_ckDrawVerticiPlan.Name = "m_ckDrawVerticiPlan";
            this.toolTip1.SetToolTip(this.m_ckDrawVerticiPlan, resources.GetString("m_ckDrawVerticiPlan.ToolTip"));
            this.m_ckDrawVerticiPlan.UseVisualStyleBackColor = true;
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.BackColor = System.Drawing.Color.Transparent;
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            this.toolTip1.SetToolTip(this.label17, resources.GetString("label17.ToolTip"));
            // 
            // m_ckDrawPicchettiProj
            // 
            resources.ApplyResources(this.m_ckDrawPicchettiProj, "m_ckDrawPicchettiProj");
            this.m_ckDrawPicchettiProj.Name = "m_ckDrawPicchettiProj";
            this.toolTip1.SetToolTip(this.m_ckDrawPicchettiProj, resources.GetString("m_ckDrawPicchettiProj.ToolTip"));
            this.m_ckDrawPicchettiProj.UseVisualStyleBackColor = true;
            // 
            // m_linkFinche
            // 
            resources.ApplyResources(this.m_linkFinche, "m_linkFinche");
            this.m_linkFinche.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkFinche.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkFinche.Name = "m_linkFinche";
            this.m_linkFinche.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkFinche, resources.GetString("m_linkFinche.ToolTip"));
            this.m_linkFinche.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkFinche_LinkClicked);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            this.toolTip1.SetToolTip(this.label16, resources.GetString("label16.ToolTip"));
            // 
            // m_numAltPicch
            // 
            resources.ApplyResources(this.m_numAltPicch, "m_numAltPicch");
            this.m_numAltPicch.DecimalPlaces = 1;
            this.m_numAltPicch.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numAltPicch.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numAltPicch.Name = "m_numAltPicch";
            this.toolTip1.SetToolTip(this.m_numAltPicch, resources.GetString("m_numAltPicch.ToolTip"));
            this.m_numAltPicch.Value = new decimal(new int[] { 7, 0, 0, 65536 });
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            this.toolTip1.SetToolTip(this.label15, resources.GetString("label15.ToolTip"));
            // 
            // m_numProgrRif
            // 
            resources.ApplyResources(this.m_numProgrRif, "m_numProgrRif");
            this.m_numProgrRif.DecimalPlaces = 2;
            this.m_numProgrRif.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numProgrRif.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
            this.m_numProgrRif.Name = "m_numProgrRif";
            this.toolTip1.SetToolTip(this.m_numProgrRif, resources.GetString("m_numProgrRif.ToolTip"));
            // 
            // m_ckDrawPicchPlan
            // 
            resources.ApplyResources(this.m_ckDrawPicchPlan, "m_ckDrawPicchPlan");
            this.m_ckDrawPicchPlan.Name = "m_ckDrawPicchPlan";
            this.toolTip1.SetToolTip(this.m_ckDrawPicchPlan, resources.GetString("m_ckDrawPicchPlan.ToolTip"));
            this.m_ckDrawPicchPlan.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            this.toolTip1.SetToolTip(this.label12, resources.GetString("label12.ToolTip"));
            // 
            // m_ckNumPicchetti
            // 
            resources.ApplyResources(this.m_ckNumPicchetti, "m_ckNumPicchetti");
            this.m_ckNumPicchetti.Name = "m_ckNumPicchetti";
            this.toolTip1.SetToolTip(this.m_ckNumPicchetti, resources.GetString("m_ckNumPicchetti.ToolTip"));
            this.m_ckNumPicchetti.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            this.toolTip1.SetToolTip(this.label11, resources.GetString("label11.ToolTip"));
            // 
            // m_numQuotaRif
            // 
            resources.ApplyResources(this.m_numQuotaRif, "m_numQuotaRif");
            this.m_numQuotaRif.DecimalPlaces = 2;
            this.m_numQuotaRif.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numQuotaRif.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
            this.m_numQuotaRif.Name = "m_numQuotaRif";
            this.toolTip1.SetToolTip(this.m_numQuotaRif, resources.GetString("m_numQuotaRif.ToolTip"));
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            this.toolTip1.SetToolTip(this.label8, resources.GetString("label8.ToolTip"));
            // 
            // m_numHeightFinche
            // 
            resources.ApplyResources(this.m_numHeightFinche, "m_numHeightFinche");
            this.m_numHeightFinche.DecimalPlaces = 2;
            this.m_numHeightFinche.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numHeightFinche.Maximum = new decimal(new int[] { 40, 0, 0, 0 });
            this.m_numHeightFinche.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.m_numHeightFinche.Name = "m_numHeightFinche";
            this.toolTip1.SetToolTip(this.m_numHeightFinche, resources.GetString("m_numHeightFinche.ToolTip"));
            this.m_numHeightFinche.Value = new decimal(new int[] { 125, 0, 0, 65536 });
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            // 
            // m_numFontSize
            // 
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.DecimalPlaces = 1;
            this.m_numFontSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numFontSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numFontSize.Name = "m_numFontSize";
            this.toolTip1.SetToolTip(this.m_numFontSize, resources.GetString("m_numFontSize.ToolTip"));
            this.m_numFontSize.Value = new decimal(new int[] { 14, 0, 0, 65536 });
            // 
            // m_ckIntCamp
            // 
            resources.ApplyResources(this.m_ckIntCamp, "m_ckIntCamp");
            this.m_ckIntCamp.Name = "m_ckIntCamp";
            this.toolTip1.SetToolTip(this.m_ckIntCamp, resources.GetString("m_ckIntCamp.ToolTip"));
            this.m_ckIntCamp.UseVisualStyleBackColor = true;
            this.m_ckIntCamp.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            this.toolTip1.SetToolTip(this.label13, resources.GetString("label13.ToolTip"));
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.panel2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox2, resources.GetString("groupBox2.ToolTip"));
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.m_numHFoglioU);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.m_numWFoglioU);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.m_cmbBox);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.m_ckBox);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox3, resources.GetString("groupBox3.ToolTip"));
            // 
            // m_numHFoglioU
            // 
            resources.ApplyResources(this.m_numHFoglioU, "m_numHFoglioU");
            this.m_numHFoglioU.DecimalPlaces = 2;
            this.m_numHFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numHFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numHFoglioU.Name = "m_numHFoglioU";
            this.toolTip1.SetToolTip(this.m_numHFoglioU, resources.GetString("m_numHFoglioU.ToolTip"));
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            this.toolTip1.SetToolTip(this.label9, resources.GetString("label9.ToolTip"));
            // 
            // m_numWFoglioU
            // 
            resources.ApplyResources(this.m_numWFoglioU, "m_numWFoglioU");
            this.m_numWFoglioU.DecimalPlaces = 2;
            this.m_numWFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numWFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numWFoglioU.Name = "m_numWFoglioU";
            this.toolTip1.SetToolTip(this.m_numWFoglioU, resources.GetString("m_numWFoglioU.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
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
            this.toolTip1.SetToolTip(this.m_cmbBox, resources.GetString("m_cmbBox.ToolTip"));
            this.m_cmbBox.SelectedIndexChanged += new System.EventHandler(this.m_cmbBox_SelectedIndexChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Name = "label10";
            this.toolTip1.SetToolTip(this.label10, resources.GetString("label10.ToolTip"));
            // 
            // m_ckBox
            // 
            resources.ApplyResources(this.m_ckBox, "m_ckBox");
            this.m_ckBox.Name = "m_ckBox";
            this.toolTip1.SetToolTip(this.m_ckBox, resources.GetString("m_ckBox.ToolTip"));
            this.m_ckBox.UseVisualStyleBackColor = true;
            this.m_ckBox.CheckedChanged += new System.EventHandler(this.m_ckBox_CheckedChanged);
            // 
            // m_numIntCamp
            // 
            resources.ApplyResources(this.m_numIntCamp, "m_numIntCamp");
            this.m_numIntCamp.DecimalPlaces = 2;
            this.m_numIntCamp.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numIntCamp.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_numIntCamp.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numIntCamp.Name = "m_numIntCamp";
            this.toolTip1.SetToolTip(this.m_numIntCamp, resources.GetString("m_numIntCamp.ToolTip"));
            this.m_numIntCamp.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            this.toolTip1.SetToolTip(this.label14, resources.GetString("label14.ToolTip"));
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.m_lnkStrechPolyline);
            this.groupBox4.Controls.Add(this.m_cBtnStrechPolyLine);
            this.groupBox4.Controls.Add(this.label14);
            this.groupBox4.Controls.Add(this.label13);
            this.groupBox4.Controls.Add(this.m_numIntCamp);
            this.groupBox4.Controls.Add(this.m_ckIntCamp);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox4, resources.GetString("groupBox4.ToolTip"));
            // 
            // m_lnkStrechPolyline
            // 
            resources.ApplyResources(this.m_lnkStrechPolyline, "m_lnkStrechPolyline");
            this.m_lnkStrechPolyline.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_lnkStrechPolyline.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_lnkStrechPolyline.Name = "m_lnkStrechPolyline";
            this.m_lnkStrechPolyline.TabStop = true;
            this.toolTip1.SetToolTip(this.m_lnkStrechPolyline, resources.GetString("m_lnkStrechPolyline.ToolTip"));
            this.m_lnkStrechPolyline.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lnkStrechPolyline_LinkClicked);
            // 
            // m_cBtnStrechPolyLine
            // 
            resources.ApplyResources(this.m_cBtnStrechPolyLine, "m_cBtnStrechPolyLine");
            this.m_cBtnStrechPolyLine.Name = "m_cBtnStrechPolyLine";
            this.toolTip1.SetToolTip(this.m_cBtnStrechPolyLine, resources.GetString("m_cBtnStrechPolyLine.ToolTip"));
            this.m_cBtnStrechPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnStrechPolyLine.Click += new System.EventHandler(this.m_cBtnStrechPolyLine_Click);
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnModelNew, resources.GetString("m_btnModelNew.ToolTip"));
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            this.m_btnModelNew.Click += new System.EventHandler(this.m_btnModelNew_Click);
            // 
            // m_btnVideo
            // 
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnVideo.Image = AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnVideo, resources.GetString("m_btnVideo.ToolTip"));
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_linkVideo_Click);
            // 
            // AnpProfileDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_cBtnOk;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.m_btnModelNew);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_cmbModelliProj);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Controls.Add(m_cBtnOk);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpProfileDlg";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.AnpProfileDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLenghtTitleFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAltPicch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIntCamp)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public AnpProfileDlg(AnpProfile cProfile)
        {
            // Controls must exist before any of them is filled below.
            InitializeComponent();
            m_cProfile = cProfile;
            m_txtName.Text = cProfile.Name;
            // Load runs after the constructor and overwrites this checkbox with the saved setting.
            m_ckNumPicchetti.Checked = cProfile.NumeraPicchetti;

            // Runs before the sheet combo is set, so the model lists are ready when the dialog is
            // first shown.
            LoadModels();

            // Setting index 0 raises m_cmbBox_SelectedIndexChanged, which fills the sheet height
            // and width from the first preset and locks both fields.
            m_cmbBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Each stored value must lie between the Minimum and Maximum of its NumericUpDown, because
        /// the Value setter throws an ArgumentOutOfRangeException otherwise.
        /// </summary>
        private void AnpProfileDlg_Load(object sender, EventArgs e)
        {
            m_NumScalaX.Value = Settings.Default.g_dProfiloScalaX;
            m_NumScalaY.Value = Settings.Default.g_dProfiloScalaY;
            m_numFontSize.Value = Settings.Default.g_dProfiloHTesto;

            m_numHeightFinche.Value = Settings.Default.g_dProfiloHFinche;

            m_ckNumPicchetti.Checked = Settings.Default.g_bProfiloNumPicchetti;
            m_ckDrawPicchPlan.Checked = Settings.Default.g_bProfiloDrawPicchPlan;
            m_numAltPicch.Value = Settings.Default.g_dProfiloHPicchetti;
            m_ckDrawVerticiPlan.Checked = Settings.Default.g_bProfiloDrawVertexPlan;
            m_ckDrawPicchettiProj.Checked = Settings.Default.g_bProfiloDrawPicchProj;

            m_ckIntCamp.Checked = Settings.Default.g_bProfiloCampiona;
            m_numIntCamp.Value = Settings.Default.g_dIntCampionatura;

            m_ckProfileEnel.Checked = Settings.Default.g_bProfiloEnel;

            m_numLenghtTitleFinche.Value = Settings.Default.g_dProfiloLenghtTitleFinche;

            // Loads the column set from properties on every Load, before the user can open the
            // column dialog or draw.
            m_cFinche.InizializeFromProperties();
        }

        #region AnpProfileDlg members
        /// <summary>
        /// When the database load fails, both combos keep their previous items. When it succeeds,
        /// both are refilled with every model, and selecting index 0 then raises
        /// m_cmbModelli_SelectedIndexChanged. That handler rebuilds the projection list without the
        /// selected model.
        /// </summary>
        void LoadModels()
        {
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                this.m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                this.m_cmbModelliProj.DisplayMember = "Name";
                m_cmbModelliProj.Items.Clear();
                foreach (AnpModel c in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(c);
                    m_cmbModelliProj.Items.Add(c);
                }
                if (m_cModelsList.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }
        }
        #endregion

        #region Handle events
        private void m_cLblSelPoly_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            SelectPolylineAndCreateProfile();
            // Refreshes the palette even when the selection failed or was cancelled.
            Program.MainPalette.InitializeControl();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPolylineAndCreateProfile();
            Program.MainPalette.InitializeControl();
        }

        /// <summary>
        /// Needs the sampling controls, which checkBox1_CheckedChanged enables only while
        /// m_ckIntCamp is checked. A failure prints the manager's LastError and leaves the dialog
        /// open. Success refreshes the profiles node and closes with OK, but saves no settings.
        /// </summary>
        void StretchPolyline()
        {
            if (!VerifyData()) return;

            AnpModel cMod = m_cmbModelli.SelectedItem as AnpModel;
            // Only the sampling interval is used here; the scale, text and column options are
            // ignored on this path.
            double dCamp = (double)m_numIntCamp.Value;

            using (AnpProfileMng c = new AnpProfileMng())
            {
                if (!c.DrawProfileByStretchPolyline(cMod, m_cProfile, dCamp))
                {
                    AnpPromptMng.EditorWriteMessage(c.LastError);
                    return;
                }
            }

            AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgProfileOk);
            Program.MainPalette.InitializeProfilesNode(0);

            this.DialogResult = DialogResult.OK;
            Close();
        }

        void SelectPolylineAndCreateProfile()
        {
            try
            {
                if (!VerifyData()) return;

                // VerifyData has already made sure SelectedItem is not null.
                AnpModel cMod = m_cmbModelli.SelectedItem as AnpModel;
                AnpModel cModProj = null;
                if (m_cmbModelliProj.SelectedItem != null)
                {
                    cModProj = m_cmbModelliProj.SelectedItem as AnpModel;
                }
                double dTextSize = (double)m_numFontSize.Value;
                double dHFinche = (double)m_numHeightFinche.Value;
                double dLenghtTitleFinche = (double)m_numLenghtTitleFinche.Value;
                bool bAxeProj = m_ckAxeProj.Checked;


                // The boxes hold a scale denominator that is divided by 1000. The default 1000
                // gives 1.0, and 500 gives 0.5.
                double dScaleX = ((double)m_NumScalaX.Value / 1000.0);
                double dScaleY = ((double)m_NumScalaY.Value / 1000.0);
                bool bSizeBox = m_ckBox.Checked;
                int nTypeBox = m_cmbBox.SelectedIndex;
                double dHFoglioU = (double)m_numHFoglioU.Value;
                double dWFoglioU = (double)m_numWFoglioU.Value;
                double dQuotaRif = (double)m_numQuotaRif.Value;
                bool bNumPicchetti = m_ckNumPicchetti.Checked;
                bool bDrawPicchPlan = m_ckDrawPicchPlan.Checked;
                bool bDrawVerticiPlan = m_ckDrawVerticiPlan.Checked;
                bool bIntCamp = m_ckIntCamp.Checked;
                double dIntCamp = (double)m_numIntCamp.Value;
                double dProgr = (double)m_numProgrRif.Value;
                double dAltPicch = (double)m_numAltPicch.Value;
                bool bPicchProj = m_ckDrawPicchettiProj.Checked;
                bool bFincheEnel = m_ckProfileEnel.Checked;
                // When the flag just read is set, seven fixed entries are appended to
                // m_cFinche.FincheNuove. They are added only once per instance, so pressing select
                // again after a cancelled pick does not duplicate them. If the column dialog
                // replaces m_cFinche, the new instance gets them too.
                if (bFincheEnel && m_cFincheEnelAdded != m_cFinche)
                {
                    m_cFincheEnelAdded = m_cFinche;
                    m_cFinche.FincheNuove.Add("N. SOSTEGNI@Orizzontale");
                    m_cFinche.FincheNuove.Add("CAMPATE (DISLIVELLO)@Orizzontale");
                    m_cFinche.FincheNuove.Add("TIPO SOSTEGNI / FONDAZIONI@Orizzontale");
                    m_cFinche.FincheNuove.Add("SUPPORTI@Orizzontale");
                    m_cFinche.FincheNuove.Add("MORSE@Orizzontale");
                    m_cFinche.FincheNuove.Add("CAMPATE EQUIVALENTI@Orizzontale");
                    m_cFinche.FincheNuove.Add("COLTURE@Orizzontale");
                }

                List<string> aProfileNames = new List<string>();
                // The form is made fully transparent while the manager runs the polyline
                // selection. A result other than 2, or an exception, makes it visible again, and
                // the dialog then stays open for another attempt.
                this.Opacity = 0;
                int r;
                using (AnpProfileMng cSectionMng = new AnpProfileMng())
                {
                    r = cSectionMng.SelectPolylineAndCreateProfile(m_txtName.Text, cMod, cModProj, dScaleX, dScaleY,
                    dTextSize, dHFinche, bAxeProj, bSizeBox, nTypeBox, dHFoglioU, dWFoglioU, dQuotaRif, bNumPicchetti, bDrawPicchPlan, bDrawVerticiPlan,
                    bIntCamp, dIntCamp, dProgr, dAltPicch, m_cFinche, bPicchProj, false, bFincheEnel, dLenghtTitleFinche, ref aProfileNames);
                }
                // SelectPolylineAndCreateProfile returns 1 on success (0 when cancelled). Only that case
                // saves the settings below and closes the dialog with OK.
                switch (r)
                {
                    case 1:
                        AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgProfileOk);
                        Program.MainPalette.InitializeProfilesNode(0);
                        break;
                    default:
                        // Form.Opacity is clamped to 1.0, so this makes the form fully opaque
                        // again.
                        this.Opacity = 100;
                        return;
                }

                // Saved only after the manager reports success, so a cancelled or failed attempt
                // leaves the stored defaults unchanged.
                Settings.Default.g_dProfiloScalaX = m_NumScalaX.Value;
                Settings.Default.g_dProfiloScalaY = m_NumScalaY.Value;
                Settings.Default.g_dProfiloHTesto = m_numFontSize.Value;
                Settings.Default.g_dProfiloHFinche = m_numHeightFinche.Value;
                Settings.Default.g_bProfiloNumPicchetti = m_ckNumPicchetti.Checked;
                Settings.Default.g_bProfiloDrawPicchPlan = m_ckDrawPicchPlan.Checked;
                Settings.Default.g_dProfiloHPicchetti = m_numAltPicch.Value;
                Settings.Default.g_bProfiloDrawVertexPlan = m_ckDrawVerticiPlan.Checked;
                Settings.Default.g_bProfiloDrawPicchProj = m_ckDrawPicchettiProj.Checked;
                Settings.Default.g_bProfiloCampiona = m_ckIntCamp.Checked;
                Settings.Default.g_dIntCampionatura = m_numIntCamp.Value;
                Settings.Default.g_bProfiloEnel = m_ckProfileEnel.Checked;
                Settings.Default.g_dProfiloLenghtTitleFinche = m_numLenghtTitleFinche.Value;
                Settings.Default.Save();

                this.DialogResult = DialogResult.OK;
                Close();
            }
            catch (System.Exception e)
            {
                this.Opacity = 100;
                AnpPromptMng.WriteMessage(e.Message);
            }

        }

        /// <summary>
        /// The checks run in this order, and the first one that fails shows a warning and returns
        /// false. They require a selected model, a non-empty name that AnpUtil.IsCorrectName
        /// accepts, and a name no section of m_cProfile already uses. The duplicate test is an
        /// exact, case-sensitive string comparison.
        /// </summary>
        bool VerifyData()
        {
            if (m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorModelSel);
                return false;
            }

            if (m_txtName.Text == "")
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return false;
            }

            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameIncorrect);
                return false;
            }

            List<AnpSection> aPros;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out aPros);
            foreach (AnpSection cPro in aPros)
            {
                if (m_txtName.Text == cPro.Name)
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgProfileExist);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This button is a local in InitializeComponent, with DialogResult Cancel and set as the
        /// form's CancelButton. Closing through it, or with Escape, therefore reports Cancel.
        /// </summary>
        private void m_cBtnOk_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Rebuilds the projection list so that it never offers the model chosen as the main one.
        /// Clearing it also drops any projection choice made earlier.
        /// </summary>
        private void m_cmbModelli_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_cmbModelli.SelectedItem == null) return;

            AnpModel c = m_cmbModelli.SelectedItem as AnpModel;
            m_cmbModelliProj.Items.Clear();
            foreach (AnpModel n in m_cModelsList)
            {
                if (c != n)
                {
                    m_cmbModelliProj.Items.Add(n);
                }
            }

        }

        private void m_LinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            SelectColor();
        }

        void SelectColor()
        {
            if (m_ColorDlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return;

            System.Drawing.Color cColor = m_ColorDlg.Color;
        }

        /// <summary>
        /// A projection model and the axis-projection option exclude each other. Choosing a
        /// projection model unchecks and locks m_ckAxeProj, and clearing the choice (index -1)
        /// unlocks it.
        /// </summary>
        private void m_cmbModelliProj_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nSel = m_cmbModelliProj.SelectedIndex;

            if (nSel == -1)
            {
                m_ckAxeProj.Enabled = true;
                return;
            }
            m_ckAxeProj.Checked = false;
            m_ckAxeProj.Enabled = false;


        }

        /// <summary>
        /// Indices 0 to 4 take a fixed size from AnpCommon.GetBoxSize and lock both fields. Index
        /// 5, the last of the six items, leaves them editable for a custom size.
        /// </summary>
        private void m_cmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nCombo = m_cmbBox.SelectedIndex;
            if (nCombo == -1) return;

            if (nCombo <= 4)
            {
                double dHeight, dWidth, dScale;
                AnpCommon.GetBoxSize(m_cmbBox.SelectedIndex, 1, out dWidth, out dHeight, out dScale);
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

        private void m_ckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Runs the sheet-combo logic first so the size fields get their preset or custom
            // state. If the box is unchecked, everything is then locked.
            m_cmbBox_SelectedIndexChanged(null, null);
            if (!m_ckBox.Checked)
            {
                m_cmbBox.Enabled = false;
                m_numWFoglioU.Enabled = false;
                m_numHFoglioU.Enabled = false;
            }
            else
            {
                m_cmbBox.Enabled = true;
            }
        }

        /// <summary>
        /// The sampling interval and both stretch controls are usable only while m_ckIntCamp is
        /// checked.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            m_numIntCamp.Enabled = m_ckIntCamp.Checked;
            m_cBtnStrechPolyLine.Enabled = m_ckIntCamp.Checked;
            m_lnkStrechPolyline.Enabled = m_ckIntCamp.Checked;
        }


        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            string sName = null;
            if (!Program.MainPalette.CreateModel(ref sName))
                return;

            // Reloading resets the main model selection to the first entry, not to the newly
            // created model.
            LoadModels();
        }

        private void m_linkFinche_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passes m_cFinche by ref, so the dialog can change or replace the instance used by
            // the next drawing call.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpProfileGestFincheDlg(ref m_cFinche));
        }

        private void m_linkVideo_Click(object sender, EventArgs e)
        {
            AnpUtil.OpenLinkWeb("http://video.example/profile-help");
        }

        private void m_cBtnStrechPolyLine_Click(object sender, EventArgs e)
        {
            StretchPolyline();
        }

        private void m_lnkStrechPolyline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            StretchPolyline();
        }

        #endregion


    }
}
