using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra
{
  partial class AnpTracciatoCurveDlg
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpTracciatoCurveDlg));
      this.m_btnCancel = new System.Windows.Forms.Button();
      this.m_NumRaggio = new System.Windows.Forms.NumericUpDown();
      this.label1 = new System.Windows.Forms.Label();
      this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
      this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.m_dgCurve = new System.Windows.Forms.DataGridView();
      this.m_linkCreaCurveAuto = new System.Windows.Forms.LinkLabel();
      ((System.ComponentModel.ISupportInitialize)(this.m_NumRaggio)).BeginInit();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgCurve)).BeginInit();
      this.SuspendLayout();
      // 
      // m_btnCancel
      // 
      resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
      this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_btnCancel.Name = "m_btnCancel";
      this.m_btnCancel.UseVisualStyleBackColor = true;
      this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
      // 
      // m_NumRaggio
      // 
      this.m_NumRaggio.DecimalPlaces = 2;
      this.m_NumRaggio.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
      resources.ApplyResources(this.m_NumRaggio, "m_NumRaggio");
      this.m_NumRaggio.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
      this.m_NumRaggio.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.m_NumRaggio.Name = "m_NumRaggio";
      this.m_NumRaggio.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // m_cLblSelPoly
      // 
      resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
      this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      this.m_cLblSelPoly.Name = "m_cLblSelPoly";
      this.m_cLblSelPoly.TabStop = true;
      this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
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
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.m_cLblSelPoly);
      this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
      this.groupBox1.Controls.Add(this.m_NumRaggio);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // m_dgCurve
      // 
      this.m_dgCurve.BackgroundColor = System.Drawing.Color.White;
      this.m_dgCurve.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_dgCurve.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
      this.m_dgCurve.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      resources.ApplyResources(this.m_dgCurve, "m_dgCurve");
      this.m_dgCurve.MultiSelect = false;
      this.m_dgCurve.Name = "m_dgCurve";
      this.m_dgCurve.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
      this.m_dgCurve.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dgCurve_CellClick);
      // 
      // m_linkCreaCurveAuto
      // 
      resources.ApplyResources(this.m_linkCreaCurveAuto, "m_linkCreaCurveAuto");
      this.m_linkCreaCurveAuto.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      this.m_linkCreaCurveAuto.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      this.m_linkCreaCurveAuto.Name = "m_linkCreaCurveAuto";
      this.m_linkCreaCurveAuto.TabStop = true;
      this.m_linkCreaCurveAuto.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkCreaCurveAuto_LinkClicked);
      // 
      // AnpTracciatoCurveDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_btnCancel;      
      this.Controls.Add(this.m_linkCreaCurveAuto);
      this.Controls.Add(this.m_dgCurve);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.m_btnCancel);      
      this.Name = "AnpTracciatoCurveDlg";
      this.Load += new System.EventHandler(this.AnpTracciatoCurveDlg_Load);
      ((System.ComponentModel.ISupportInitialize)(this.m_NumRaggio)).EndInit();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_dgCurve)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private Autodesk.AutoCAD.DatabaseServices.Entity m_cPolyline = null;
    private System.Windows.Forms.Button m_btnCancel;
    private System.Windows.Forms.NumericUpDown m_NumRaggio;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.LinkLabel m_cLblSelPoly;
    private System.Windows.Forms.Button m_cBtnSelPolyLine;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.DataGridView m_dgCurve;
    private long m_nHandleTracciato = 0;
    private System.Collections.Generic.List<AnpCurve> m_cCurve = null;
    private string m_csTracciatoName = string.Empty;
    
    private short m_nColorCurveIndex = 0;

    private AnpTracciato m_cTracciato = null;
    private System.Windows.Forms.LinkLabel m_linkCreaCurveAuto;
  }
}
