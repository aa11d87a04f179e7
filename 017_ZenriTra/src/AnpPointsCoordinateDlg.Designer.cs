using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra
{
    partial class AnpPointsCoordinateDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulisce le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsCoordinateDlg));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnCodiciMng = new System.Windows.Forms.Button();
            this.m_btnSave = new System.Windows.Forms.Button();
            this.m_dgPoints = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.aggiungiPuntoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aggiungiPuntiDaGraficaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modificaPuntoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.copiaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.incollaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomPuntoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
            this.eliminaPuntoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_linkDelPoint = new System.Windows.Forms.LinkLabel();
            this.m_linkAddPoint = new System.Windows.Forms.LinkLabel();
            this.m_linkModifyPoint = new System.Windows.Forms.LinkLabel();
            this.m_grProprieta = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_cmbPrint = new System.Windows.Forms.ComboBox();
            this.m_ckDrawCoord = new System.Windows.Forms.CheckBox();
            this.m_ckCommenti = new System.Windows.Forms.CheckBox();
            this.m_LblColorProj = new System.Windows.Forms.Label();
            this.m_btnColor = new System.Windows.Forms.PictureBox();
            this.m_ckNomi = new System.Windows.Forms.CheckBox();
            this.m_ckQuote = new System.Windows.Forms.CheckBox();
            this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            this.m_NumScale = new System.Windows.Forms.NumericUpDown();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_txtGroupName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_linkAddPointGrafic = new System.Windows.Forms.LinkLabel();
            this.m_txtGruppoCodici = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_btnTraslaZ = new System.Windows.Forms.Button();
            this.m_btnRinumPoints = new System.Windows.Forms.Button();
            this.m_btnPrefix = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_txtPrefix = new System.Windows.Forms.TextBox();
            this.m_numTraslaZ = new System.Windows.Forms.NumericUpDown();
            this.m_numNumPoint = new System.Windows.Forms.NumericUpDown();
            this.m_btnApplyFeature = new System.Windows.Forms.Button();
            this.btnSetAltitude = new System.Windows.Forms.Button();
            this.btnMaps = new System.Windows.Forms.Button();
            this.m_cSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.label4 = new System.Windows.Forms.Label();
            this.m_lblResult = new System.Windows.Forms.Label();
            this.m_linkModPointGrafic = new System.Windows.Forms.LinkLabel();
            this.m_linkImpGraphic = new System.Windows.Forms.LinkLabel();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.m_linkUpdateCoord = new System.Windows.Forms.LinkLabel();
            this.m_linkPointsOnTriangles = new System.Windows.Forms.LinkLabel();
            this.m_lblModel = new System.Windows.Forms.Label();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.m_linkExportQuoteDiff = new System.Windows.Forms.LinkLabel();
            this.m_btnFindMinZ = new System.Windows.Forms.LinkLabel();
            this.m_btnFindMaxZ = new System.Windows.Forms.LinkLabel();
            this.m_lnkOrderbyMatrix = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.m_OffsetAltitude = new System.Windows.Forms.NumericUpDown();
            this.m_ChkWGS = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_lblSelectedPoints = new System.Windows.Forms.Label();
            this.m_linkSelectAll = new System.Windows.Forms.LinkLabel();
            this.m_linkDeselectAll = new System.Windows.Forms.LinkLabel();
            this.m_lnkAttach = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkTransformQuote = new System.Windows.Forms.LinkLabel();
            this.linkTransformQuote2 = new System.Windows.Forms.LinkLabel();
            this.label12 = new System.Windows.Forms.Label();
            this.m_cmbActionOnPoint = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgPoints)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.m_grProprieta.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numTraslaZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNumPoint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_OffsetAltitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnOk, resources.GetString("m_btnOk.ToolTip"));
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            this.toolTip1.SetToolTip(this.m_lblTitolo, resources.GetString("m_lblTitolo.ToolTip"));
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_btnCancel.Name = "m_btnCancel";
            this.toolTip1.SetToolTip(this.m_btnCancel, resources.GetString("m_btnCancel.ToolTip"));
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnCodiciMng
            // 
            resources.ApplyResources(this.m_btnCodiciMng, "m_btnCodiciMng");
            this.m_btnCodiciMng.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_btnCodiciMng.Name = "m_btnCodiciMng";
            this.m_btnCodiciMng.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnCodiciMng, resources.GetString("m_btnCodiciMng.ToolTip"));
            this.m_btnCodiciMng.UseVisualStyleBackColor = true;
            this.m_btnCodiciMng.Click += new System.EventHandler(this.m_btnCodiciMng_Click);
            // 
            // m_btnSave
            // 
            resources.ApplyResources(this.m_btnSave, "m_btnSave");
            this.m_btnSave.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnSave.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_btnSave.Name = "m_btnSave";
            this.toolTip1.SetToolTip(this.m_btnSave, resources.GetString("m_btnSave.ToolTip"));
            this.m_btnSave.UseVisualStyleBackColor = true;
            this.m_btnSave.Click += new System.EventHandler(this.m_btnSave_Click);
            // 
            // m_dgPoints
            // 
            resources.ApplyResources(this.m_dgPoints, "m_dgPoints");
            this.m_dgPoints.AllowUserToOrderColumns = true;
            this.m_dgPoints.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.m_dgPoints.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dgPoints.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dgPoints.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_dgPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgPoints.ContextMenuStrip = this.contextMenuStrip1;
            this.m_dgPoints.GridColor = System.Drawing.Color.Gainsboro;
            this.m_dgPoints.Name = "m_dgPoints";
            this.m_dgPoints.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dgPoints.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.DimGray;
            this.m_dgPoints.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.m_dgPoints.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dgPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.toolTip1.SetToolTip(this.m_dgPoints, resources.GetString("m_dgPoints.ToolTip"));
            this.m_dgPoints.DoubleClick += new System.EventHandler(this.m_dgPoints_DoubleClick);
            this.m_dgPoints.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_dgPoints_KeyUp);
            // 
            // contextMenuStrip1
            // 
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aggiungiPuntoToolStripMenuItem,
            this.aggiungiPuntiDaGraficaToolStripMenuItem,
            this.modificaPuntoToolStripMenuItem,
            this.toolStripSeparator1,
            this.copiaToolStripMenuItem,
            this.incollaToolStripMenuItem,
            this.toolStripSeparator2,
            this.zoomPuntoToolStripMenuItem,
            this.toolStripSeparator32,
            this.eliminaPuntoToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.toolTip1.SetToolTip(this.contextMenuStrip1, resources.GetString("contextMenuStrip1.ToolTip"));
            // 
            // aggiungiPuntoToolStripMenuItem
            // 
            resources.ApplyResources(this.aggiungiPuntoToolStripMenuItem, "aggiungiPuntoToolStripMenuItem");
            this.aggiungiPuntoToolStripMenuItem.Name = "aggiungiPuntoToolStripMenuItem";
            this.aggiungiPuntoToolStripMenuItem.Click += new System.EventHandler(this.aggiungiPuntoToolStripMenuItem_Click);
            // 
            // aggiungiPuntiDaGraficaToolStripMenuItem
            // 
            resources.ApplyResources(this.aggiungiPuntiDaGraficaToolStripMenuItem, "aggiungiPuntiDaGraficaToolStripMenuItem");
            this.aggiungiPuntiDaGraficaToolStripMenuItem.Name = "aggiungiPuntiDaGraficaToolStripMenuItem";
            this.aggiungiPuntiDaGraficaToolStripMenuItem.Click += new System.EventHandler(this.aggiungiPuntiDaGraficaToolStripMenuItem_Click);
            // 
            // modificaPuntoToolStripMenuItem
            // 
            resources.ApplyResources(this.modificaPuntoToolStripMenuItem, "modificaPuntoToolStripMenuItem");
            this.modificaPuntoToolStripMenuItem.Name = "modificaPuntoToolStripMenuItem";
            this.modificaPuntoToolStripMenuItem.Click += new System.EventHandler(this.modificaPuntoToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // copiaToolStripMenuItem
            // 
            resources.ApplyResources(this.copiaToolStripMenuItem, "copiaToolStripMenuItem");
            this.copiaToolStripMenuItem.Name = "copiaToolStripMenuItem";
            this.copiaToolStripMenuItem.Click += new System.EventHandler(this.copiaToolStripMenuItem_Click);
            // 
            // incollaToolStripMenuItem
            // 
            resources.ApplyResources(this.incollaToolStripMenuItem, "incollaToolStripMenuItem");
            this.incollaToolStripMenuItem.Name = "incollaToolStripMenuItem";
            this.incollaToolStripMenuItem.Click += new System.EventHandler(this.incollaToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // zoomPuntoToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomPuntoToolStripMenuItem, "zoomPuntoToolStripMenuItem");
            this.zoomPuntoToolStripMenuItem.Name = "zoomPuntoToolStripMenuItem";
            this.zoomPuntoToolStripMenuItem.Click += new System.EventHandler(this.zoomPuntoToolStripMenuItem_Click);
            // 
            // toolStripSeparator32
            // 
            resources.ApplyResources(this.toolStripSeparator32, "toolStripSeparator32");
            this.toolStripSeparator32.Name = "toolStripSeparator32";
            // 
            // eliminaPuntoToolStripMenuItem
            // 
            resources.ApplyResources(this.eliminaPuntoToolStripMenuItem, "eliminaPuntoToolStripMenuItem");
            this.eliminaPuntoToolStripMenuItem.Name = "eliminaPuntoToolStripMenuItem";
            this.eliminaPuntoToolStripMenuItem.Click += new System.EventHandler(this.eliminaPuntoToolStripMenuItem_Click);
            // 
            // m_linkDelPoint
            // 
            resources.ApplyResources(this.m_linkDelPoint, "m_linkDelPoint");
            this.m_linkDelPoint.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkDelPoint.Name = "m_linkDelPoint";
            this.m_linkDelPoint.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkDelPoint, resources.GetString("m_linkDelPoint.ToolTip"));
            this.m_linkDelPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDelPoint_LinkClicked);
            // 
            // m_linkAddPoint
            // 
            resources.ApplyResources(this.m_linkAddPoint, "m_linkAddPoint");
            this.m_linkAddPoint.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkAddPoint.Name = "m_linkAddPoint";
            this.m_linkAddPoint.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkAddPoint, resources.GetString("m_linkAddPoint.ToolTip"));
            this.m_linkAddPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkAddPoint_LinkClicked);
            // 
            // m_linkModifyPoint
            // 
            resources.ApplyResources(this.m_linkModifyPoint, "m_linkModifyPoint");
            this.m_linkModifyPoint.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkModifyPoint.Name = "m_linkModifyPoint";
            this.m_linkModifyPoint.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkModifyPoint, resources.GetString("m_linkModifyPoint.ToolTip"));
            this.m_linkModifyPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkModifyPoint_LinkClicked);
            // 
            // m_grProprieta
            // 
            resources.ApplyResources(this.m_grProprieta, "m_grProprieta");
            this.m_grProprieta.Controls.Add(this.label8);
            this.m_grProprieta.Controls.Add(this.m_cmbPrint);
            this.m_grProprieta.Controls.Add(this.m_ckDrawCoord);
            this.m_grProprieta.Controls.Add(this.m_ckCommenti);
            this.m_grProprieta.Controls.Add(this.m_LblColorProj);
            this.m_grProprieta.Controls.Add(this.m_btnColor);
            this.m_grProprieta.Controls.Add(this.m_ckNomi);
            this.m_grProprieta.Controls.Add(this.m_ckQuote);
            this.m_grProprieta.Controls.Add(this.m_LinkColorProj);
            this.m_grProprieta.Controls.Add(this.m_NumScale);
            this.m_grProprieta.Controls.Add(this.m_numFontSize);
            this.m_grProprieta.Controls.Add(this.label6);
            this.m_grProprieta.Controls.Add(this.label7);
            this.m_grProprieta.ForeColor = System.Drawing.Color.Black;
            this.m_grProprieta.Name = "m_grProprieta";
            this.m_grProprieta.TabStop = false;
            this.toolTip1.SetToolTip(this.m_grProprieta, resources.GetString("m_grProprieta.ToolTip"));
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.toolTip1.SetToolTip(this.label8, resources.GetString("label8.ToolTip"));
            // 
            // m_cmbPrint
            // 
            resources.ApplyResources(this.m_cmbPrint, "m_cmbPrint");
            this.m_cmbPrint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbPrint.FormattingEnabled = true;
            this.m_cmbPrint.Name = "m_cmbPrint";
            this.toolTip1.SetToolTip(this.m_cmbPrint, resources.GetString("m_cmbPrint.ToolTip"));
            this.m_cmbPrint.SelectedIndexChanged += new System.EventHandler(this.m_cmbPrint_SelectedIndexChanged);
            // 
            // m_ckDrawCoord
            // 
            resources.ApplyResources(this.m_ckDrawCoord, "m_ckDrawCoord");
            this.m_ckDrawCoord.Name = "m_ckDrawCoord";
            this.toolTip1.SetToolTip(this.m_ckDrawCoord, resources.GetString("m_ckDrawCoord.ToolTip"));
            this.m_ckDrawCoord.UseVisualStyleBackColor = true;
            // 
            // m_ckCommenti
            // 
            resources.ApplyResources(this.m_ckCommenti, "m_ckCommenti");
            this.m_ckCommenti.Name = "m_ckCommenti";
            this.toolTip1.SetToolTip(this.m_ckCommenti, resources.GetString("m_ckCommenti.ToolTip"));
            this.m_ckCommenti.UseVisualStyleBackColor = true;
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            this.toolTip1.SetToolTip(this.m_LblColorProj, resources.GetString("m_LblColorProj.ToolTip"));
            // 
            // m_btnColor
            // 
            resources.ApplyResources(this.m_btnColor, "m_btnColor");
            this.m_btnColor.BackColor = System.Drawing.Color.White;
            this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnColor.Name = "m_btnColor";
            this.m_btnColor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnColor, resources.GetString("m_btnColor.ToolTip"));
            this.m_btnColor.Click += new System.EventHandler(this.m_btnColor_Click);
            // 
            // m_ckNomi
            // 
            resources.ApplyResources(this.m_ckNomi, "m_ckNomi");
            this.m_ckNomi.Name = "m_ckNomi";
            this.toolTip1.SetToolTip(this.m_ckNomi, resources.GetString("m_ckNomi.ToolTip"));
            this.m_ckNomi.UseVisualStyleBackColor = true;
            // 
            // m_ckQuote
            // 
            resources.ApplyResources(this.m_ckQuote, "m_ckQuote");
            this.m_ckQuote.Name = "m_ckQuote";
            this.toolTip1.SetToolTip(this.m_ckQuote, resources.GetString("m_ckQuote.ToolTip"));
            this.m_ckQuote.UseVisualStyleBackColor = true;
            // 
            // m_LinkColorProj
            // 
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.toolTip1.SetToolTip(this.m_LinkColorProj, resources.GetString("m_LinkColorProj.ToolTip"));
            this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // m_NumScale
            // 
            resources.ApplyResources(this.m_NumScale, "m_NumScale");
            this.m_NumScale.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_NumScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.m_NumScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumScale.Name = "m_NumScale";
            this.toolTip1.SetToolTip(this.m_NumScale, resources.GetString("m_NumScale.ToolTip"));
            this.m_NumScale.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // m_numFontSize
            // 
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.DecimalPlaces = 1;
            this.m_numFontSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numFontSize.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_numFontSize.Name = "m_numFontSize";
            this.toolTip1.SetToolTip(this.m_numFontSize, resources.GetString("m_numFontSize.ToolTip"));
            this.m_numFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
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
            // m_txtGroupName
            // 
            resources.ApplyResources(this.m_txtGroupName, "m_txtGroupName");
            this.m_txtGroupName.BackColor = System.Drawing.Color.Gainsboro;
            this.m_txtGroupName.Name = "m_txtGroupName";
            this.toolTip1.SetToolTip(this.m_txtGroupName, resources.GetString("m_txtGroupName.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // m_linkAddPointGrafic
            // 
            resources.ApplyResources(this.m_linkAddPointGrafic, "m_linkAddPointGrafic");
            this.m_linkAddPointGrafic.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkAddPointGrafic.Name = "m_linkAddPointGrafic";
            this.m_linkAddPointGrafic.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkAddPointGrafic, resources.GetString("m_linkAddPointGrafic.ToolTip"));
            this.m_linkAddPointGrafic.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // m_txtGruppoCodici
            // 
            resources.ApplyResources(this.m_txtGruppoCodici, "m_txtGruppoCodici");
            this.m_txtGruppoCodici.BackColor = System.Drawing.Color.Gainsboro;
            this.m_txtGruppoCodici.Name = "m_txtGruppoCodici";
            this.toolTip1.SetToolTip(this.m_txtGruppoCodici, resources.GetString("m_txtGruppoCodici.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // m_btnTraslaZ
            // 
            resources.ApplyResources(this.m_btnTraslaZ, "m_btnTraslaZ");
            this.m_btnTraslaZ.Name = "m_btnTraslaZ";
            this.toolTip1.SetToolTip(this.m_btnTraslaZ, resources.GetString("m_btnTraslaZ.ToolTip"));
            this.m_btnTraslaZ.UseVisualStyleBackColor = true;
            this.m_btnTraslaZ.Click += new System.EventHandler(this.m_btnTraslaZ_Click);
            // 
            // m_btnRinumPoints
            // 
            resources.ApplyResources(this.m_btnRinumPoints, "m_btnRinumPoints");
            this.m_btnRinumPoints.Name = "m_btnRinumPoints";
            this.toolTip1.SetToolTip(this.m_btnRinumPoints, resources.GetString("m_btnRinumPoints.ToolTip"));
            this.m_btnRinumPoints.UseVisualStyleBackColor = true;
            this.m_btnRinumPoints.Click += new System.EventHandler(this.m_btnRinumPoints_Click);
            // 
            // m_btnPrefix
            // 
            resources.ApplyResources(this.m_btnPrefix, "m_btnPrefix");
            this.m_btnPrefix.Name = "m_btnPrefix";
            this.toolTip1.SetToolTip(this.m_btnPrefix, resources.GetString("m_btnPrefix.ToolTip"));
            this.m_btnPrefix.UseVisualStyleBackColor = true;
            this.m_btnPrefix.Click += new System.EventHandler(this.m_btnPrefix_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_btnPrefix);
            this.groupBox1.Controls.Add(this.m_txtPrefix);
            this.groupBox1.Controls.Add(this.m_btnTraslaZ);
            this.groupBox1.Controls.Add(this.m_numTraslaZ);
            this.groupBox1.Controls.Add(this.m_btnRinumPoints);
            this.groupBox1.Controls.Add(this.m_numNumPoint);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // m_txtPrefix
            // 
            resources.ApplyResources(this.m_txtPrefix, "m_txtPrefix");
            this.m_txtPrefix.Name = "m_txtPrefix";
            this.toolTip1.SetToolTip(this.m_txtPrefix, resources.GetString("m_txtPrefix.ToolTip"));
            // 
            // m_numTraslaZ
            // 
            resources.ApplyResources(this.m_numTraslaZ, "m_numTraslaZ");
            this.m_numTraslaZ.DecimalPlaces = 3;
            this.m_numTraslaZ.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_numTraslaZ.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numTraslaZ.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numTraslaZ.Name = "m_numTraslaZ";
            this.toolTip1.SetToolTip(this.m_numTraslaZ, resources.GetString("m_numTraslaZ.ToolTip"));
            this.m_numTraslaZ.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_numNumPoint
            // 
            resources.ApplyResources(this.m_numNumPoint, "m_numNumPoint");
            this.m_numNumPoint.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_numNumPoint.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.m_numNumPoint.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numNumPoint.Name = "m_numNumPoint";
            this.toolTip1.SetToolTip(this.m_numNumPoint, resources.GetString("m_numNumPoint.ToolTip"));
            this.m_numNumPoint.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_btnApplyFeature
            // 
            resources.ApplyResources(this.m_btnApplyFeature, "m_btnApplyFeature");
            this.m_btnApplyFeature.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_btnApplyFeature.Name = "m_btnApplyFeature";
            this.m_btnApplyFeature.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnApplyFeature, resources.GetString("m_btnApplyFeature.ToolTip"));
            this.m_btnApplyFeature.UseVisualStyleBackColor = true;
            this.m_btnApplyFeature.Click += new System.EventHandler(this.m_btnApplyFeature_Click);
            // 
            // btnSetAltitude
            // 
            resources.ApplyResources(this.btnSetAltitude, "btnSetAltitude");
            this.btnSetAltitude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.btnSetAltitude.Name = "btnSetAltitude";
            this.btnSetAltitude.TabStop = false;
            this.toolTip1.SetToolTip(this.btnSetAltitude, resources.GetString("btnSetAltitude.ToolTip"));
            this.btnSetAltitude.UseVisualStyleBackColor = true;
            this.btnSetAltitude.Click += new System.EventHandler(this.btnSetAltitude_Click);
            // 
            // btnMaps
            // 
            resources.ApplyResources(this.btnMaps, "btnMaps");
            this.btnMaps.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.btnMaps.Name = "btnMaps";
            this.btnMaps.TabStop = false;
            this.toolTip1.SetToolTip(this.btnMaps, resources.GetString("btnMaps.ToolTip"));
            this.btnMaps.UseVisualStyleBackColor = true;
            this.btnMaps.Click += new System.EventHandler(this.btnMaps_Click);
            // 
            // m_cSaveFileDialog
            // 
            this.m_cSaveFileDialog.FileName = "file";
            resources.ApplyResources(this.m_cSaveFileDialog, "m_cSaveFileDialog");
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(213)))));
            this.label4.Name = "label4";
            this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            // 
            // m_lblResult
            // 
            resources.ApplyResources(this.m_lblResult, "m_lblResult");
            this.m_lblResult.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblResult.Name = "m_lblResult";
            this.toolTip1.SetToolTip(this.m_lblResult, resources.GetString("m_lblResult.ToolTip"));
            // 
            // m_linkModPointGrafic
            // 
            resources.ApplyResources(this.m_linkModPointGrafic, "m_linkModPointGrafic");
            this.m_linkModPointGrafic.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkModPointGrafic.Name = "m_linkModPointGrafic";
            this.m_linkModPointGrafic.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkModPointGrafic, resources.GetString("m_linkModPointGrafic.ToolTip"));
            this.m_linkModPointGrafic.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkModPointGrafic_LinkClicked);
            // 
            // m_linkImpGraphic
            // 
            resources.ApplyResources(this.m_linkImpGraphic, "m_linkImpGraphic");
            this.m_linkImpGraphic.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkImpGraphic.Name = "m_linkImpGraphic";
            this.m_linkImpGraphic.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkImpGraphic, resources.GetString("m_linkImpGraphic.ToolTip"));
            this.m_linkImpGraphic.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkImpGraphic_LinkClicked);
            // 
            // linkLabel3
            // 
            resources.ApplyResources(this.linkLabel3, "linkLabel3");
            this.linkLabel3.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.TabStop = true;
            this.toolTip1.SetToolTip(this.linkLabel3, resources.GetString("linkLabel3.ToolTip"));
            this.linkLabel3.Click += new System.EventHandler(this.m_btnExportXYZ_Click);
            // 
            // m_linkUpdateCoord
            // 
            resources.ApplyResources(this.m_linkUpdateCoord, "m_linkUpdateCoord");
            this.m_linkUpdateCoord.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkUpdateCoord.Name = "m_linkUpdateCoord";
            this.m_linkUpdateCoord.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkUpdateCoord, resources.GetString("m_linkUpdateCoord.ToolTip"));
            this.m_linkUpdateCoord.Click += new System.EventHandler(this.m_linkUpdateCoord_Click);
            // 
            // m_linkPointsOnTriangles
            // 
            resources.ApplyResources(this.m_linkPointsOnTriangles, "m_linkPointsOnTriangles");
            this.m_linkPointsOnTriangles.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkPointsOnTriangles.Name = "m_linkPointsOnTriangles";
            this.m_linkPointsOnTriangles.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkPointsOnTriangles, resources.GetString("m_linkPointsOnTriangles.ToolTip"));
            this.m_linkPointsOnTriangles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkPointsOnTriangles_LinkClicked);
            // 
            // m_lblModel
            // 
            resources.ApplyResources(this.m_lblModel, "m_lblModel");
            this.m_lblModel.Name = "m_lblModel";
            this.toolTip1.SetToolTip(this.m_lblModel, resources.GetString("m_lblModel.ToolTip"));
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
            // m_linkExportQuoteDiff
            // 
            resources.ApplyResources(this.m_linkExportQuoteDiff, "m_linkExportQuoteDiff");
            this.m_linkExportQuoteDiff.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkExportQuoteDiff.Name = "m_linkExportQuoteDiff";
            this.m_linkExportQuoteDiff.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkExportQuoteDiff, resources.GetString("m_linkExportQuoteDiff.ToolTip"));
            this.m_linkExportQuoteDiff.Click += new System.EventHandler(this.m_linkExportQuoteDiff_Click);
            // 
            // m_btnFindMinZ
            // 
            resources.ApplyResources(this.m_btnFindMinZ, "m_btnFindMinZ");
            this.m_btnFindMinZ.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_btnFindMinZ.Name = "m_btnFindMinZ";
            this.m_btnFindMinZ.TabStop = true;
            this.toolTip1.SetToolTip(this.m_btnFindMinZ, resources.GetString("m_btnFindMinZ.ToolTip"));
            this.m_btnFindMinZ.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_btnFindMinZ_LinkClicked);
            // 
            // m_btnFindMaxZ
            // 
            resources.ApplyResources(this.m_btnFindMaxZ, "m_btnFindMaxZ");
            this.m_btnFindMaxZ.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_btnFindMaxZ.Name = "m_btnFindMaxZ";
            this.m_btnFindMaxZ.TabStop = true;
            this.toolTip1.SetToolTip(this.m_btnFindMaxZ, resources.GetString("m_btnFindMaxZ.ToolTip"));
            this.m_btnFindMaxZ.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_btnFindMaxZ_LinkClicked);
            // 
            // m_lnkOrderbyMatrix
            // 
            resources.ApplyResources(this.m_lnkOrderbyMatrix, "m_lnkOrderbyMatrix");
            this.m_lnkOrderbyMatrix.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_lnkOrderbyMatrix.Name = "m_lnkOrderbyMatrix";
            this.m_lnkOrderbyMatrix.TabStop = true;
            this.toolTip1.SetToolTip(this.m_lnkOrderbyMatrix, resources.GetString("m_lnkOrderbyMatrix.ToolTip"));
            this.m_lnkOrderbyMatrix.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lnkOrderbyMatrix_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            // 
            // m_OffsetAltitude
            // 
            resources.ApplyResources(this.m_OffsetAltitude, "m_OffsetAltitude");
            this.m_OffsetAltitude.DecimalPlaces = 3;
            this.m_OffsetAltitude.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_OffsetAltitude.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_OffsetAltitude.Minimum = new decimal(new int[] {
            999999,
            0,
            0,
            -2147483648});
            this.m_OffsetAltitude.Name = "m_OffsetAltitude";
            this.toolTip1.SetToolTip(this.m_OffsetAltitude, resources.GetString("m_OffsetAltitude.ToolTip"));
            // 
            // m_ChkWGS
            // 
            resources.ApplyResources(this.m_ChkWGS, "m_ChkWGS");
            this.m_ChkWGS.Name = "m_ChkWGS";
            this.toolTip1.SetToolTip(this.m_ChkWGS, resources.GetString("m_ChkWGS.ToolTip"));
            this.m_ChkWGS.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(213)))));
            this.label5.Name = "label5";
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            // 
            // m_lblSelectedPoints
            // 
            resources.ApplyResources(this.m_lblSelectedPoints, "m_lblSelectedPoints");
            this.m_lblSelectedPoints.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblSelectedPoints.Name = "m_lblSelectedPoints";
            this.toolTip1.SetToolTip(this.m_lblSelectedPoints, resources.GetString("m_lblSelectedPoints.ToolTip"));
            // 
            // m_linkSelectAll
            // 
            resources.ApplyResources(this.m_linkSelectAll, "m_linkSelectAll");
            this.m_linkSelectAll.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelectAll.Name = "m_linkSelectAll";
            this.m_linkSelectAll.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkSelectAll, resources.GetString("m_linkSelectAll.ToolTip"));
            this.m_linkSelectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelectAll_LinkClicked);
            // 
            // m_linkDeselectAll
            // 
            resources.ApplyResources(this.m_linkDeselectAll, "m_linkDeselectAll");
            this.m_linkDeselectAll.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkDeselectAll.Name = "m_linkDeselectAll";
            this.m_linkDeselectAll.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkDeselectAll, resources.GetString("m_linkDeselectAll.ToolTip"));
            this.m_linkDeselectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDeselectAll_LinkClicked);
            // 
            // m_lnkAttach
            // 
            resources.ApplyResources(this.m_lnkAttach, "m_lnkAttach");
            this.m_lnkAttach.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_lnkAttach.Name = "m_lnkAttach";
            this.m_lnkAttach.TabStop = true;
            this.toolTip1.SetToolTip(this.m_lnkAttach, resources.GetString("m_lnkAttach.ToolTip"));
            this.m_lnkAttach.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lnkAttach_LinkClicked);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
            // 
            // linkTransformQuote
            // 
            resources.ApplyResources(this.linkTransformQuote, "linkTransformQuote");
            this.linkTransformQuote.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.linkTransformQuote.Name = "linkTransformQuote";
            this.linkTransformQuote.TabStop = true;
            this.toolTip1.SetToolTip(this.linkTransformQuote, resources.GetString("linkTransformQuote.ToolTip"));
            this.linkTransformQuote.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkTransformQuote_LinkClicked);
            // 
            // linkTransformQuote2
            // 
            resources.ApplyResources(this.linkTransformQuote2, "linkTransformQuote2");
            this.linkTransformQuote2.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.linkTransformQuote2.Name = "linkTransformQuote2";
            this.linkTransformQuote2.TabStop = true;
            this.toolTip1.SetToolTip(this.linkTransformQuote2, resources.GetString("linkTransformQuote2.ToolTip"));
            this.linkTransformQuote2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkTransformQuote2_LinkClicked);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.toolTip1.SetToolTip(this.label12, resources.GetString("label12.ToolTip"));
            // 
            // m_cmbActionOnPoint
            // 
            resources.ApplyResources(this.m_cmbActionOnPoint, "m_cmbActionOnPoint");
            this.m_cmbActionOnPoint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbActionOnPoint.FormattingEnabled = true;
            this.m_cmbActionOnPoint.Name = "m_cmbActionOnPoint";
            this.toolTip1.SetToolTip(this.m_cmbActionOnPoint, resources.GetString("m_cmbActionOnPoint.ToolTip"));
            this.m_cmbActionOnPoint.SelectedIndexChanged += new System.EventHandler(this.m_cmbActionOnPoint_SelectedIndexChanged);
            // 
            // AnpPointsCoordinateDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_cmbActionOnPoint);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.linkTransformQuote2);
            this.Controls.Add(this.linkTransformQuote);
            this.Controls.Add(this.btnMaps);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_lnkAttach);
            this.Controls.Add(this.m_linkDeselectAll);
            this.Controls.Add(this.m_linkSelectAll);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_lblSelectedPoints);
            this.Controls.Add(this.m_ChkWGS);
            this.Controls.Add(this.m_OffsetAltitude);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnSetAltitude);
            this.Controls.Add(this.m_lnkOrderbyMatrix);
            this.Controls.Add(this.m_btnFindMaxZ);
            this.Controls.Add(this.m_btnFindMinZ);
            this.Controls.Add(this.m_linkExportQuoteDiff);
            this.Controls.Add(this.m_btnApplyFeature);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.m_lblModel);
            this.Controls.Add(this.m_linkPointsOnTriangles);
            this.Controls.Add(this.m_btnSave);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_lblResult);
            this.Controls.Add(this.linkLabel3);
            this.Controls.Add(this.m_linkUpdateCoord);
            this.Controls.Add(this.m_linkImpGraphic);
            this.Controls.Add(this.m_linkModPointGrafic);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_txtGroupName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtGruppoCodici);
            this.Controls.Add(this.m_linkModifyPoint);
            this.Controls.Add(this.m_btnCodiciMng);
            this.Controls.Add(this.m_linkDelPoint);
            this.Controls.Add(this.m_linkAddPointGrafic);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_linkAddPoint);
            this.Controls.Add(this.m_grProprieta);
            this.Controls.Add(this.m_dgPoints);
            this.Name = "AnpPointsCoordinateDlg";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnpPointsCoordinateDlg_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpPointsLibrettoDlg_FormClosed);
            this.Load += new System.EventHandler(this.AnpLibrettoDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgPoints)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_grProprieta.ResumeLayout(false);
            this.m_grProprieta.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numTraslaZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNumPoint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_OffsetAltitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button m_btnOk;
        private Label m_lblTitolo;
        private Button m_btnCancel;
        private DataGridView m_dgPoints;
        private LinkLabel m_linkDelPoint;
        private LinkLabel m_linkAddPoint;
        private LinkLabel m_linkModifyPoint;
        private GroupBox m_grProprieta;
        private CheckBox m_ckNomi;
        private CheckBox m_ckQuote;
        private NumericUpDown m_NumScale;
        private NumericUpDown m_numFontSize;
        private Label label6;
        private Label label7;
        private TextBox m_txtGroupName;
        private Label label1;
        private Label m_LblColorProj;
        private PictureBox m_btnColor;
        private LinkLabel m_LinkColorProj;
        private CheckBox m_ckCommenti;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem aggiungiPuntoToolStripMenuItem;
        private ToolStripMenuItem modificaPuntoToolStripMenuItem;
        private ToolStripMenuItem eliminaPuntoToolStripMenuItem;
        private ToolStripMenuItem aggiungiPuntiDaGraficaToolStripMenuItem;
        private LinkLabel m_linkAddPointGrafic;
        private TextBox m_txtGruppoCodici;
        private Label label2;
        private Button m_btnCodiciMng;
        private Button m_btnSave;
        private ToolTip toolTip1;
        private GroupBox groupBox1;
        private Button m_btnRinumPoints;
        private NumericUpDown m_numNumPoint;
        private Button m_btnTraslaZ;
        private NumericUpDown m_numTraslaZ;
        private Button m_btnPrefix;
        private TextBox m_txtPrefix;
        private SaveFileDialog m_cSaveFileDialog;
        private Label label4;
        private Label m_lblResult;
        private ToolStripMenuItem zoomPuntoToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator32;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem copiaToolStripMenuItem;
        private ToolStripMenuItem incollaToolStripMenuItem;
        private LinkLabel m_linkModPointGrafic;
        private LinkLabel m_linkImpGraphic;
        private LinkLabel linkLabel3;
        private LinkLabel m_linkUpdateCoord;
        private LinkLabel m_linkPointsOnTriangles;
        private CheckBox m_ckDrawCoord;
        private Label m_lblModel;
        private ComboBox m_cmbModelli;
        private Button m_btnApplyFeature;
        private Button btnSetAltitude;
        private Button btnMaps;
        private LinkLabel m_linkExportQuoteDiff;
        private LinkLabel m_btnFindMinZ;
        private LinkLabel m_btnFindMaxZ;
        private LinkLabel m_lnkOrderbyMatrix;
        private Label label3;
        private NumericUpDown m_OffsetAltitude;
        private CheckBox m_ChkWGS;
        private Label label5;
        private Label m_lblSelectedPoints;
        private LinkLabel m_linkSelectAll;
        private LinkLabel m_linkDeselectAll;
        private LinkLabel m_lnkAttach;
        private PictureBox pictureBox1;
        private LinkLabel linkTransformQuote;
        private LinkLabel linkTransformQuote2;
        private ComboBox m_cmbPrint;
        private Label label8;
        private Label label12;
        private ComboBox m_cmbActionOnPoint;
    }
}
