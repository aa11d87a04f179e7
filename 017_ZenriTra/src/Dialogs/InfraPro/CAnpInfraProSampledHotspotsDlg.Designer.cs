namespace ZenriTra.Dialogs.InfraPro
{
  partial class CAnpInfraProSampledHotspotsDlg
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAnpInfraProSampledHotspotsDlg));
      this.m_lblTitolo = new System.Windows.Forms.Label();
      this.m_dataGridHotSpot = new System.Windows.Forms.DataGridView();
      this.m_btnClose = new System.Windows.Forms.Button();
      this.m_buttonReport = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.m_dataGridHotSpot)).BeginInit();
      this.SuspendLayout();
      // 
      // m_lblTitolo
      // 
      this.m_lblTitolo.AutoSize = true;
      this.m_lblTitolo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F);
      this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
      this.m_lblTitolo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_lblTitolo.Location = new System.Drawing.Point(12, 9);
      this.m_lblTitolo.Name = "m_lblTitolo";
      this.m_lblTitolo.Size = new System.Drawing.Size(138, 20);
      this.m_lblTitolo.TabIndex = 215;
      this.m_lblTitolo.Text = "Sampled Hotspot";
      // 
      // m_dataGridHotSpot
      // 
      this.m_dataGridHotSpot.BackgroundColor = System.Drawing.SystemColors.Control;
      this.m_dataGridHotSpot.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_dataGridHotSpot.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.m_dataGridHotSpot.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.m_dataGridHotSpot.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dataGridHotSpot.Location = new System.Drawing.Point(16, 32);
      this.m_dataGridHotSpot.MultiSelect = false;
      this.m_dataGridHotSpot.Name = "m_dataGridHotSpot";
      this.m_dataGridHotSpot.RowHeadersVisible = false;
      this.m_dataGridHotSpot.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.m_dataGridHotSpot.Size = new System.Drawing.Size(863, 144);
      this.m_dataGridHotSpot.TabIndex = 216;
      this.m_dataGridHotSpot.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dataGridHotSpot_CellDoubleClick);
      // 
      // m_btnClose
      // 
      this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_btnClose.Location = new System.Drawing.Point(804, 403);
      this.m_btnClose.Name = "m_btnClose";
      this.m_btnClose.Size = new System.Drawing.Size(75, 35);
      this.m_btnClose.TabIndex = 218;
      this.m_btnClose.Text = "Close";
      this.m_btnClose.UseVisualStyleBackColor = true;
      // 
      // m_buttonReport
      // 
      this.m_buttonReport.BackColor = System.Drawing.SystemColors.Control;
      this.m_buttonReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_buttonReport.ForeColor = System.Drawing.SystemColors.ControlText;
      this.m_buttonReport.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonReport.Image")));
      this.m_buttonReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_buttonReport.Location = new System.Drawing.Point(649, 403);
      this.m_buttonReport.Name = "m_buttonReport";
      this.m_buttonReport.Size = new System.Drawing.Size(149, 35);
      this.m_buttonReport.TabIndex = 219;
      this.m_buttonReport.Text = "Hotspot Report";
      this.m_buttonReport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.m_buttonReport.UseVisualStyleBackColor = true;
      this.m_buttonReport.Click += new System.EventHandler(this.m_buttonReport_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.ForeColor = System.Drawing.Color.DimGray;
      this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.label1.Location = new System.Drawing.Point(156, 12);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(169, 15);
      this.label1.TabIndex = 220;
      this.label1.Text = "double click on row for editing";
      // 
      // CAnpInfraProSampledHotspotsDlg
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.CancelButton = this.m_btnClose;
      this.ClientSize = new System.Drawing.Size(887, 448);
      this.ControlBox = false;
      this.Controls.Add(this.label1);
      this.Controls.Add(this.m_buttonReport);
      this.Controls.Add(this.m_btnClose);
      this.Controls.Add(this.m_dataGridHotSpot);
      this.Controls.Add(this.m_lblTitolo);
      this.MaximizeBox = false;
      this.Name = "CAnpInfraProSampledHotspotsDlg";
      this.ShowIcon = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "InfraPro - Sampled Hotspot";
      ((System.ComponentModel.ISupportInitialize)(this.m_dataGridHotSpot)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label m_lblTitolo;
    private System.Windows.Forms.DataGridView m_dataGridHotSpot;
    private System.Windows.Forms.Button m_btnClose;
    private System.Windows.Forms.Button m_buttonReport;
    private System.Windows.Forms.Label label1;
  }
}
