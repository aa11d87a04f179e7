namespace ZenriTra.Dialogs.GeoMap
{
    partial class AnpGeoChoiseDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGeoChoiseDlg));
            this.PicDetail = new System.Windows.Forms.PictureBox();
            this.btnOrig = new System.Windows.Forms.Button();
            this.btnOrient = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PicDetail)).BeginInit();
            this.SuspendLayout();
            // 
            // PicDetail
            // 
            resources.ApplyResources(this.PicDetail, "PicDetail");
            this.PicDetail.Name = "PicDetail";
            this.PicDetail.TabStop = false;
            // 
            // btnOrig
            // 
            resources.ApplyResources(this.btnOrig, "btnOrig");
            this.btnOrig.Name = "btnOrig";
            this.btnOrig.UseVisualStyleBackColor = true;
            this.btnOrig.Click += new System.EventHandler(this.btnOrig_Click);
            // 
            // btnOrient
            // 
            resources.ApplyResources(this.btnOrient, "btnOrient");
            this.btnOrient.Name = "btnOrient";
            this.btnOrient.UseVisualStyleBackColor = true;
            this.btnOrient.Click += new System.EventHandler(this.btnOrient_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // AnpGeoChoiseDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOrient);
            this.Controls.Add(this.btnOrig);
            this.Controls.Add(this.PicDetail);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpGeoChoiseDlg";
            ((System.ComponentModel.ISupportInitialize)(this.PicDetail)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox PicDetail;
        private System.Windows.Forms.Button btnOrig;
        private System.Windows.Forms.Button btnOrient;
        private System.Windows.Forms.Button btnClose;
    }
}
