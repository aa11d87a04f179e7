namespace Virtual
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Colors;
	using Autodesk.Land;
	using Autodesk.Land.DatabaseServices;
    using Autodesk.AutoCAD.Interop;
    using Autodesk.AutoCAD.Interop.Common;
    using Autodesk.AutoCAD.ApplicationServices;

	public partial class RensavikBuildLayerDlg
    {
       
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikBuildLayerDlg));
            this.m_cLVLayers = new System.Windows.Forms.ListView();
            this.m_cColName = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cTxtName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_cBtnCreate = new System.Windows.Forms.Button();
            this.m_cNumHeight = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.m_btnBuildColor = new System.Windows.Forms.PictureBox();
            this.m_cLinkColor = new System.Windows.Forms.LinkLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnBuildColor)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cLVLayers
            // 
            this.m_cLVLayers.BackColor = System.Drawing.Color.White;
            this.m_cLVLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColName});
            resources.ApplyResources(this.m_cLVLayers, "m_cLVLayers");
            this.m_cLVLayers.FullRowSelect = true;
            this.m_cLVLayers.GridLines = true;
            this.m_cLVLayers.MultiSelect = false;
            this.m_cLVLayers.Name = "m_cLVLayers";
            this.m_cLVLayers.UseCompatibleStateImageBehavior = false;
            this.m_cLVLayers.View = System.Windows.Forms.View.Details;
            this.m_cLVLayers.DoubleClick += new System.EventHandler(this.m_cLVLayers_DoubleClick);
            // 
            // m_cColName
            // 
            resources.ApplyResources(this.m_cColName, "m_cColName");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_cBtnOk
            // 
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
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
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // m_cTxtName
            // 
            this.m_cTxtName.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cTxtName, "m_cTxtName");
            this.m_cTxtName.Name = "m_cTxtName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_cBtnCreate
            // 
            this.m_cBtnCreate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnCreate, "m_cBtnCreate");
            this.m_cBtnCreate.Name = "m_cBtnCreate";
            this.m_cBtnCreate.UseVisualStyleBackColor = true;
            this.m_cBtnCreate.Click += new System.EventHandler(this.m_cBtnCreate_Click);
            // 
            // m_cNumHeight
            // 
            this.m_cNumHeight.DecimalPlaces = 2;
            this.m_cNumHeight.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cNumHeight, "m_cNumHeight");
            this.m_cNumHeight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_cNumHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_cNumHeight.Name = "m_cNumHeight";
            this.m_cNumHeight.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            this.label6.Tag = " ";
            // 
            // m_btnBuildColor
            // 
            this.m_btnBuildColor.BackColor = System.Drawing.Color.White;
            this.m_btnBuildColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnBuildColor.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_btnBuildColor, "m_btnBuildColor");
            this.m_btnBuildColor.Name = "m_btnBuildColor";
            this.m_btnBuildColor.TabStop = false;
            // 
            // m_cLinkColor
            // 
            this.m_cLinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_cLinkColor, "m_cLinkColor");
            this.m_cLinkColor.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkColor.Name = "m_cLinkColor";
            this.m_cLinkColor.TabStop = true;
            this.m_cLinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkColor_LinkClicked);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_cLinkColor);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.m_btnBuildColor);
            this.groupBox1.Controls.Add(this.m_cTxtName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_cNumHeight);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // RensavikBuildLayerDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_cBtnCreate);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.m_cLVLayers);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikBuildLayerDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.RensavikBuildingDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikBuildingDlg_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnBuildColor)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
	}
}
