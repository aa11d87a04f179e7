namespace Virtual
{
    partial class RensavikSurfacesUC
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikSurfacesUC));
            this.m_btnTerrainColor = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.label4 = new System.Windows.Forms.Label();
            this.m_lblDesc = new System.Windows.Forms.Label();
            this.m_cLinkColor = new System.Windows.Forms.LinkLabel();
            this.m_ptcImage = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_cmbImages = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.m_ptcDetail = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_linkDetail = new System.Windows.Forms.LinkLabel();
            this.m_cOpenFIleDlg = new System.Windows.Forms.OpenFileDialog();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.m_cLVOtherSurfaces = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_LinkCreaSurface = new System.Windows.Forms.LinkLabel();
            this.m_LblNoLayers = new System.Windows.Forms.Label();
            this.m_PnlSurfaceTarget = new System.Windows.Forms.Panel();
            this.m_LblNoLayers2 = new System.Windows.Forms.Label();
            this.m_PnlNoLayers = new System.Windows.Forms.Panel();
            this.m_LinkCreaSurface2 = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTerrainColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcDetail)).BeginInit();
            this.m_PnlSurfaceTarget.SuspendLayout();
            this.m_PnlNoLayers.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnTerrainColor
            // 
            this.m_btnTerrainColor.BackColor = System.Drawing.Color.Transparent;
            this.m_btnTerrainColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnTerrainColor.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_btnTerrainColor, "m_btnTerrainColor");
            this.m_btnTerrainColor.Name = "m_btnTerrainColor";
            this.m_btnTerrainColor.TabStop = false;
            this.m_btnTerrainColor.Click += new System.EventHandler(this.m_btnTerrainColor_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // m_lblDesc
            // 
            resources.ApplyResources(this.m_lblDesc, "m_lblDesc");
            this.m_lblDesc.Name = "m_lblDesc";
            // 
            // m_cLinkColor
            // 
            this.m_cLinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_cLinkColor, "m_cLinkColor");
            this.m_cLinkColor.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkColor.Name = "m_cLinkColor";
            this.m_cLinkColor.TabStop = true;
            this.m_cLinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // m_ptcImage
            // 
            this.m_ptcImage.Image = global::Virtual.Properties.Resources.imgPictures;
            resources.ApplyResources(this.m_ptcImage, "m_ptcImage");
            this.m_ptcImage.Name = "m_ptcImage";
            this.m_ptcImage.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            this.pictureBox4.Click += new System.EventHandler(this.m_btnTerrainColor_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel1.Controls.Add(this.pictureBox4);
            this.panel1.Controls.Add(this.m_btnTerrainColor);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.m_cLinkColor);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel2.Controls.Add(this.m_cmbImages);
            this.panel2.Controls.Add(this.m_ptcImage);
            this.panel2.Controls.Add(this.label2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // m_cmbImages
            // 
            this.m_cmbImages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbImages.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbImages, "m_cmbImages");
            this.m_cmbImages.Name = "m_cmbImages";
            this.m_cmbImages.SelectedIndexChanged += new System.EventHandler(this.m_cmbImages_SelectedIndexChanged);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel3.Controls.Add(this.m_ptcDetail);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.m_linkDetail);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // m_ptcDetail
            // 
            this.m_ptcDetail.BackColor = System.Drawing.Color.White;
            this.m_ptcDetail.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_ptcDetail, "m_ptcDetail");
            this.m_ptcDetail.Name = "m_ptcDetail";
            this.m_ptcDetail.TabStop = false;
            this.m_ptcDetail.Click += new System.EventHandler(this.m_ptcDetail_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_linkDetail
            // 
            this.m_linkDetail.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_linkDetail, "m_linkDetail");
            this.m_linkDetail.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkDetail.Name = "m_linkDetail";
            this.m_linkDetail.TabStop = true;
            this.m_linkDetail.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_linkDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDetail_LinkClicked);
            // 
            // m_cOpenFIleDlg
            // 
            resources.ApplyResources(this.m_cOpenFIleDlg, "m_cOpenFIleDlg");
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Name = "label6";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // m_cLVOtherSurfaces
            // 
            this.m_cLVOtherSurfaces.BackColor = System.Drawing.Color.White;
            this.m_cLVOtherSurfaces.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            resources.ApplyResources(this.m_cLVOtherSurfaces, "m_cLVOtherSurfaces");
            this.m_cLVOtherSurfaces.FullRowSelect = true;
            this.m_cLVOtherSurfaces.GridLines = true;
            this.m_cLVOtherSurfaces.MultiSelect = false;
            this.m_cLVOtherSurfaces.Name = "m_cLVOtherSurfaces";
            this.m_cLVOtherSurfaces.UseCompatibleStateImageBehavior = false;
            this.m_cLVOtherSurfaces.View = System.Windows.Forms.View.Details;
            this.m_cLVOtherSurfaces.DoubleClick += new System.EventHandler(this.m_cLVOtherSurfaces_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // m_LinkCreaSurface
            // 
            resources.ApplyResources(this.m_LinkCreaSurface, "m_LinkCreaSurface");
            this.m_LinkCreaSurface.Name = "m_LinkCreaSurface";
            this.m_LinkCreaSurface.TabStop = true;
            this.m_LinkCreaSurface.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkCreaSurface_LinkClicked);
            // 
            // m_LblNoLayers
            // 
            resources.ApplyResources(this.m_LblNoLayers, "m_LblNoLayers");
            this.m_LblNoLayers.Name = "m_LblNoLayers";
            // 
            // m_PnlSurfaceTarget
            // 
            this.m_PnlSurfaceTarget.Controls.Add(this.panel1);
            this.m_PnlSurfaceTarget.Controls.Add(this.panel2);
            this.m_PnlSurfaceTarget.Controls.Add(this.panel3);
            resources.ApplyResources(this.m_PnlSurfaceTarget, "m_PnlSurfaceTarget");
            this.m_PnlSurfaceTarget.Name = "m_PnlSurfaceTarget";
            // 
            // m_LblNoLayers2
            // 
            resources.ApplyResources(this.m_LblNoLayers2, "m_LblNoLayers2");
            this.m_LblNoLayers2.Name = "m_LblNoLayers2";
            // 
            // m_PnlNoLayers
            // 
            this.m_PnlNoLayers.Controls.Add(this.m_LinkCreaSurface2);
            this.m_PnlNoLayers.Controls.Add(this.m_LblNoLayers2);
            resources.ApplyResources(this.m_PnlNoLayers, "m_PnlNoLayers");
            this.m_PnlNoLayers.Name = "m_PnlNoLayers";
            // 
            // m_LinkCreaSurface2
            // 
            resources.ApplyResources(this.m_LinkCreaSurface2, "m_LinkCreaSurface2");
            this.m_LinkCreaSurface2.Name = "m_LinkCreaSurface2";
            this.m_LinkCreaSurface2.TabStop = true;
            this.m_LinkCreaSurface2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkCreaSurface_LinkClicked);
            // 
            // RensavikSurfacesUC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_PnlNoLayers);
            this.Controls.Add(this.m_PnlSurfaceTarget);
            this.Controls.Add(this.m_LinkCreaSurface);
            this.Controls.Add(this.m_LblNoLayers);
            this.Controls.Add(this.m_cLVOtherSurfaces);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.m_lblDesc);
            this.Controls.Add(this.label4);
            this.Name = "RensavikSurfacesUC";
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTerrainColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcDetail)).EndInit();
            this.m_PnlSurfaceTarget.ResumeLayout(false);
            this.m_PnlNoLayers.ResumeLayout(false);
            this.m_PnlNoLayers.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.PictureBox m_btnTerrainColor;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label m_lblDesc;
        private System.Windows.Forms.LinkLabel m_cLinkColor;
        private System.Windows.Forms.PictureBox m_ptcImage;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox m_ptcDetail;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.LinkLabel m_linkDetail;
        private System.Windows.Forms.OpenFileDialog m_cOpenFIleDlg;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.ListView m_cLVOtherSurfaces;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.LinkLabel m_LinkCreaSurface;
        private System.Windows.Forms.Label m_LblNoLayers;
        private System.Windows.Forms.Panel m_PnlSurfaceTarget;
        private System.Windows.Forms.Label m_LblNoLayers2;
        private System.Windows.Forms.Panel m_PnlNoLayers;
        private System.Windows.Forms.LinkLabel m_LinkCreaSurface2;
        private System.Windows.Forms.ComboBox m_cmbImages;
    }
}
