namespace ZenriTra
{
    partial class AnpModelDlg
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
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpModelDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cLVLayers = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            this.m_linkSelLayers = new System.Windows.Forms.LinkLabel();
            this.m_cLVLayersSel = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.label3 = new System.Windows.Forms.Label();
            this.m_ckSelectAll = new System.Windows.Forms.CheckBox();
            this.m_btnVideo = new System.Windows.Forms.Button();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_cLVLayers
            // 
            resources.ApplyResources(this.m_cLVLayers, "m_cLVLayers");
            this.m_cLVLayers.BackColor = System.Drawing.Color.White;
            this.m_cLVLayers.CheckBoxes = true;
            this.m_cLVLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
            this.m_cLVLayers.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVLayers.FullRowSelect = true;
            this.m_cLVLayers.GridLines = true;
            this.m_cLVLayers.MultiSelect = false;
            this.m_cLVLayers.Name = "m_cLVLayers";
            this.m_cLVLayers.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVLayers.UseCompatibleStateImageBehavior = false;
            this.m_cLVLayers.View = System.Windows.Forms.View.Details;
            this.m_cLVLayers.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_cLVLayers_ItemChecked);
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // m_linkSelLayers
            // 
            resources.ApplyResources(this.m_linkSelLayers, "m_linkSelLayers");
            this.m_linkSelLayers.Name = "m_linkSelLayers";
            this.m_linkSelLayers.TabStop = true;
            this.m_linkSelLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayers_LinkClicked);
            // 
            // m_cLVLayersSel
            // 
            resources.ApplyResources(this.m_cLVLayersSel, "m_cLVLayersSel");
            this.m_cLVLayersSel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_cLVLayersSel.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_cLVLayersSel.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_cLVLayersSel.Name = "m_cLVLayersSel";
            this.m_cLVLayersSel.UseCompatibleStateImageBehavior = false;
            this.m_cLVLayersSel.View = System.Windows.Forms.View.Details;
            this.m_cLVLayersSel.DoubleClick += new System.EventHandler(this.m_cLVLayersSel_DoubleClick);
            this.m_cLVLayersSel.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_cLVLayersSel_KeyUp);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_ckSelectAll
            // 
            resources.ApplyResources(this.m_ckSelectAll, "m_ckSelectAll");
            this.m_ckSelectAll.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_ckSelectAll.Name = "m_ckSelectAll";
            this.m_ckSelectAll.UseVisualStyleBackColor = true;
            this.m_ckSelectAll.CheckedChanged += new System.EventHandler(this.m_ckSelectAll_CheckedChanged);
            // 
            // m_btnVideo
            // 
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnVideo.Image = ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // AnpModelDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.m_ckSelectAll);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cLVLayersSel);
            this.Controls.Add(this.m_linkSelLayers);
            this.Controls.Add(this.m_cLVLayers);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnpModelDlg";
            this.Load += new System.EventHandler(this.AnpModelloDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView m_cLVLayers;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.LinkLabel m_linkSelLayers;
        private System.Windows.Forms.ListView m_cLVLayersSel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.CheckBox m_ckSelectAll;
        private System.Windows.Forms.Button m_btnVideo;
    }
}
