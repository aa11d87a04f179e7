namespace Virtual
{
    partial class RensavikSurfacesCreateAcadDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikSurfacesCreateAcadDlg));
            this.m_ckNavigate3D = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cLVOtherSurface = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_cPtcSurfaces = new System.Windows.Forms.PictureBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_cLblSelTargetSurface = new System.Windows.Forms.Label();
            this.m_cBtnAnnulla = new System.Windows.Forms.Button();
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.m_cCmbSurface = new System.Windows.Forms.ComboBox();
            this.m_cLblSelCorridors = new System.Windows.Forms.Label();
            this.m_linkSelLayer = new System.Windows.Forms.LinkLabel();
            this.m_linkSelLayers = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcSurfaces)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ckNavigate3D
            // 
            resources.ApplyResources(this.m_ckNavigate3D, "m_ckNavigate3D");
            this.m_ckNavigate3D.Checked = true;
            this.m_ckNavigate3D.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckNavigate3D.ForeColor = System.Drawing.Color.DimGray;
            this.m_ckNavigate3D.Name = "m_ckNavigate3D";
            this.m_ckNavigate3D.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // m_cLVOtherSurface
            // 
            this.m_cLVOtherSurface.BackColor = System.Drawing.Color.White;
            this.m_cLVOtherSurface.CheckBoxes = true;
            this.m_cLVOtherSurface.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            resources.ApplyResources(this.m_cLVOtherSurface, "m_cLVOtherSurface");
            this.m_cLVOtherSurface.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVOtherSurface.FullRowSelect = true;
            this.m_cLVOtherSurface.GridLines = true;
            this.m_cLVOtherSurface.HideSelection = false;
            this.m_cLVOtherSurface.MultiSelect = false;
            this.m_cLVOtherSurface.Name = "m_cLVOtherSurface";
            this.m_cLVOtherSurface.UseCompatibleStateImageBehavior = false;
            this.m_cLVOtherSurface.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_cPtcSurfaces
            // 
            this.m_cPtcSurfaces.BackColor = System.Drawing.Color.Gray;
            this.m_cPtcSurfaces.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_cPtcSurfaces, "m_cPtcSurfaces");
            this.m_cPtcSurfaces.Name = "m_cPtcSurfaces";
            this.m_cPtcSurfaces.TabStop = false;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cLblSelTargetSurface
            // 
            resources.ApplyResources(this.m_cLblSelTargetSurface, "m_cLblSelTargetSurface");
            this.m_cLblSelTargetSurface.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.m_cLblSelTargetSurface.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLblSelTargetSurface.Name = "m_cLblSelTargetSurface";
            // 
            // m_cBtnAnnulla
            // 
            this.m_cBtnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cBtnAnnulla.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnAnnulla, "m_cBtnAnnulla");
            this.m_cBtnAnnulla.Name = "m_cBtnAnnulla";
            this.m_cBtnAnnulla.UseVisualStyleBackColor = true;
            // 
            // m_cBtnOk
            // 
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // m_cCmbSurface
            // 
            this.m_cCmbSurface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cCmbSurface.FormattingEnabled = true;
            resources.ApplyResources(this.m_cCmbSurface, "m_cCmbSurface");
            this.m_cCmbSurface.Name = "m_cCmbSurface";
            this.m_cCmbSurface.SelectedIndexChanged += new System.EventHandler(this.m_cCmbSurface_SelectedIndexChanged);
            // 
            // m_cLblSelCorridors
            // 
            resources.ApplyResources(this.m_cLblSelCorridors, "m_cLblSelCorridors");
            this.m_cLblSelCorridors.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLblSelCorridors.Name = "m_cLblSelCorridors";
            // 
            // m_linkSelLayer
            // 
            resources.ApplyResources(this.m_linkSelLayer, "m_linkSelLayer");
            this.m_linkSelLayer.Name = "m_linkSelLayer";
            this.m_linkSelLayer.TabStop = true;
            this.m_linkSelLayer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayer_LinkClicked);
            // 
            // m_linkSelLayers
            // 
            resources.ApplyResources(this.m_linkSelLayers, "m_linkSelLayers");
            this.m_linkSelLayers.Name = "m_linkSelLayers";
            this.m_linkSelLayers.TabStop = true;
            this.m_linkSelLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayers_LinkClicked);
            // 
            // RensavikSurfacesCreateAcadDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_linkSelLayers);
            this.Controls.Add(this.m_linkSelLayer);
            this.Controls.Add(this.m_ckNavigate3D);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cLVOtherSurface);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_cPtcSurfaces);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cLblSelTargetSurface);
            this.Controls.Add(this.m_cBtnAnnulla);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.m_cCmbSurface);
            this.Controls.Add(this.m_cLblSelCorridors);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikSurfacesCreateAcadDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.RensavikSurfacesCreateAcadDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikSurfacesCreateAcadDlg_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcSurfaces)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.CheckBox m_ckNavigate3D;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView m_cLVOtherSurface;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox m_cPtcSurfaces;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Label m_cLblSelTargetSurface;
        private System.Windows.Forms.Button m_cBtnAnnulla;
        private System.Windows.Forms.Button m_cBtnOk;
        private System.Windows.Forms.ComboBox m_cCmbSurface;
        private System.Windows.Forms.Label m_cLblSelCorridors;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.LinkLabel m_linkSelLayer;
        private System.Windows.Forms.LinkLabel m_linkSelLayers;
    }
}
