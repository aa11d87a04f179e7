namespace ZenriTra.Dialogs.Matterport
{
    partial class CAnMtToolsDlg
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAnMtToolsDlg));
            this.m_btnSvg = new System.Windows.Forms.Button();
            this.m_buttonClassify = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_btnClear = new System.Windows.Forms.Button();
            this.m_buttonHelp = new System.Windows.Forms.Button();
            this.m_btnSettings = new System.Windows.Forms.Button();
            this.m_btnLayerRestore = new System.Windows.Forms.Button();
            this.m_btnPolySum = new System.Windows.Forms.Button();
            this.BtnViewer = new System.Windows.Forms.Button();
            this.BtnPanoImage = new System.Windows.Forms.Button();
            this.BtnImportSvg = new System.Windows.Forms.Button();
            this.m_btnGeoRef = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnSvg
            // 
            this.m_btnSvg.BackColor = System.Drawing.Color.Purple;
            resources.ApplyResources(this.m_btnSvg, "m_btnSvg");
            this.m_btnSvg.ForeColor = System.Drawing.Color.White;
            this.m_btnSvg.Image = global::ZenriTra.Properties.AnpCustomResource.svg_imp1;
            this.m_btnSvg.Name = "m_btnSvg";
            this.m_btnSvg.UseVisualStyleBackColor = false;
            this.m_btnSvg.Click += new System.EventHandler(this.m_btnSvg_Click);
            // 
            // m_buttonClassify
            // 
            this.m_buttonClassify.BackColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.m_buttonClassify, "m_buttonClassify");
            this.m_buttonClassify.ForeColor = System.Drawing.Color.White;
            this.m_buttonClassify.Image = global::ZenriTra.Properties.AnpCustomResource.icons8_pdf_261;
            this.m_buttonClassify.Name = "m_buttonClassify";
            this.m_buttonClassify.UseVisualStyleBackColor = false;
            this.m_buttonClassify.Click += new System.EventHandler(this.m_buttonClassify_Click);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.BackColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            this.m_buttonCancel.ForeColor = System.Drawing.Color.White;
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.UseVisualStyleBackColor = false;
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // m_btnClear
            // 
            this.m_btnClear.BackColor = System.Drawing.Color.Orange;
            resources.ApplyResources(this.m_btnClear, "m_btnClear");
            this.m_btnClear.ForeColor = System.Drawing.Color.White;
            this.m_btnClear.Name = "m_btnClear";
            this.m_btnClear.UseVisualStyleBackColor = false;
            this.m_btnClear.Click += new System.EventHandler(this.m_btnClear_Click);
            // 
            // m_buttonHelp
            // 
            this.m_buttonHelp.BackColor = System.Drawing.SystemColors.MenuHighlight;
            resources.ApplyResources(this.m_buttonHelp, "m_buttonHelp");
            this.m_buttonHelp.ForeColor = System.Drawing.Color.White;
            this.m_buttonHelp.Name = "m_buttonHelp";
            this.m_buttonHelp.UseVisualStyleBackColor = false;
            this.m_buttonHelp.Click += new System.EventHandler(this.m_buttonHelp_Click);
            // 
            // m_btnSettings
            // 
            this.m_btnSettings.BackColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_btnSettings, "m_btnSettings");
            this.m_btnSettings.ForeColor = System.Drawing.Color.White;
            this.m_btnSettings.Image = global::ZenriTra.Properties.AnpCustomResource.settingsW1;
            this.m_btnSettings.Name = "m_btnSettings";
            this.m_btnSettings.UseVisualStyleBackColor = false;
            this.m_btnSettings.Click += new System.EventHandler(this.m_btnSettings_Click);
            // 
            // m_btnLayerRestore
            // 
            this.m_btnLayerRestore.BackColor = System.Drawing.Color.Orange;
            resources.ApplyResources(this.m_btnLayerRestore, "m_btnLayerRestore");
            this.m_btnLayerRestore.ForeColor = System.Drawing.Color.White;
            this.m_btnLayerRestore.Name = "m_btnLayerRestore";
            this.m_btnLayerRestore.UseVisualStyleBackColor = false;
            this.m_btnLayerRestore.Click += new System.EventHandler(this.m_btnLayerRestore_Click);
            // 
            // m_btnPolySum
            // 
            this.m_btnPolySum.BackColor = System.Drawing.Color.Orange;
            resources.ApplyResources(this.m_btnPolySum, "m_btnPolySum");
            this.m_btnPolySum.ForeColor = System.Drawing.Color.White;
            this.m_btnPolySum.Name = "m_btnPolySum";
            this.m_btnPolySum.UseVisualStyleBackColor = false;
            this.m_btnPolySum.Click += new System.EventHandler(this.m_btnPolySum_Click);
            // 
            // BtnViewer
            // 
            this.BtnViewer.BackColor = System.Drawing.Color.Green;
            resources.ApplyResources(this.BtnViewer, "BtnViewer");
            this.BtnViewer.ForeColor = System.Drawing.Color.White;
            this.BtnViewer.Name = "BtnViewer";
            this.BtnViewer.UseVisualStyleBackColor = false;
            this.BtnViewer.Click += new System.EventHandler(this.BtnViewer_Click);
            // 
            // BtnPanoImage
            // 
            this.BtnPanoImage.BackColor = System.Drawing.Color.Green;
            resources.ApplyResources(this.BtnPanoImage, "BtnPanoImage");
            this.BtnPanoImage.ForeColor = System.Drawing.Color.White;
            this.BtnPanoImage.Name = "BtnPanoImage";
            this.BtnPanoImage.UseVisualStyleBackColor = false;
            this.BtnPanoImage.Click += new System.EventHandler(this.BtnPanoImage_Click);
            // 
            // BtnImportSvg
            // 
            this.BtnImportSvg.BackColor = System.Drawing.Color.Purple;
            resources.ApplyResources(this.BtnImportSvg, "BtnImportSvg");
            this.BtnImportSvg.ForeColor = System.Drawing.Color.White;
            this.BtnImportSvg.Name = "BtnImportSvg";
            this.BtnImportSvg.UseVisualStyleBackColor = false;
            this.BtnImportSvg.Click += new System.EventHandler(this.BtnImportSvg_Click);
            // 
            // m_btnGeoRef
            // 
            resources.ApplyResources(this.m_btnGeoRef, "m_btnGeoRef");
            this.m_btnGeoRef.Name = "m_btnGeoRef";
            this.m_btnGeoRef.UseVisualStyleBackColor = true;
            this.m_btnGeoRef.Click += new System.EventHandler(this.m_btnGeoRef_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.m_btnGeoRef);
            this.Controls.Add(this.BtnImportSvg);
            this.Controls.Add(this.BtnPanoImage);
            this.Controls.Add(this.BtnViewer);
            this.Controls.Add(this.m_btnPolySum);
            this.Controls.Add(this.m_btnLayerRestore);
            this.Controls.Add(this.m_btnSettings);
            this.Controls.Add(this.m_buttonHelp);
            this.Controls.Add(this.m_btnClear);
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.m_buttonClassify);
            this.Controls.Add(this.m_btnSvg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnMtToolsDlg";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CAnMtToolsDlg_FormClosing);
            this.MouseLeave += new System.EventHandler(this.CAnMtToolsDlg_MouseLeave);
            this.ResumeLayout(false);
        }

        #endregion

        
    }
}
