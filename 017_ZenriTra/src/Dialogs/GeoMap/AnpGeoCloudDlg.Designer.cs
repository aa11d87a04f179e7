namespace ZenriTra.Dialogs.GeoMap
{
    partial class AnpGeoCloudDlg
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGeoCloudDlg));
            this.WebMngr = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnMobile = new System.Windows.Forms.Button();
            this.check3D = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnElev = new System.Windows.Forms.Button();
            this.btnZoom = new System.Windows.Forms.Button();
            this.btnGeoRef = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.WebMngr)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // WebMngr
            // 
            resources.ApplyResources(this.WebMngr, "WebMngr");
            this.WebMngr.AllowExternalDrop = true;
            this.WebMngr.CreationProperties = null;
            this.WebMngr.DefaultBackgroundColor = System.Drawing.Color.White;
            this.WebMngr.Name = "WebMngr";
            this.WebMngr.ZoomFactor = 1D;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.WebMngr, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Controls.Add(this.btnMobile);
            this.panel1.Controls.Add(this.check3D);
            this.panel1.Controls.Add(this.btnHelp);
            this.panel1.Controls.Add(this.btnElev);
            this.panel1.Controls.Add(this.btnZoom);
            this.panel1.Controls.Add(this.btnGeoRef);
            this.panel1.Name = "panel1";
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnMobile
            // 
            resources.ApplyResources(this.btnMobile, "btnMobile");
            this.btnMobile.Name = "btnMobile";
            this.btnMobile.UseVisualStyleBackColor = true;
            this.btnMobile.Click += new System.EventHandler(this.btnMobile_Click);
            // 
            // check3D
            // 
            resources.ApplyResources(this.check3D, "check3D");
            this.check3D.Name = "check3D";
            this.check3D.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnElev
            // 
            resources.ApplyResources(this.btnElev, "btnElev");
            this.btnElev.Name = "btnElev";
            this.btnElev.UseVisualStyleBackColor = true;
            // 
            // btnZoom
            // 
            resources.ApplyResources(this.btnZoom, "btnZoom");
            this.btnZoom.Name = "btnZoom";
            this.btnZoom.UseVisualStyleBackColor = true;
            this.btnZoom.Click += new System.EventHandler(this.btnZoom_Click);
            // 
            // btnGeoRef
            // 
            resources.ApplyResources(this.btnGeoRef, "btnGeoRef");
            this.btnGeoRef.Name = "btnGeoRef";
            this.btnGeoRef.UseVisualStyleBackColor = true;
            this.btnGeoRef.Click += new System.EventHandler(this.btnGeoRef_Click);
            // 
            // AnpGeoCloudDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimizeBox = false;
            this.Name = "AnpGeoCloudDlg";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnpGeoCloudDlg_FormClosing);
            this.Load += new System.EventHandler(this.AnpGeoCloudDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.WebMngr)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Microsoft.Web.WebView2.WinForms.WebView2 WebMngr;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnGeoRef;
        private System.Windows.Forms.Button btnZoom;
        private System.Windows.Forms.Button btnElev;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.CheckBox check3D;
        private System.Windows.Forms.Button btnMobile;
        private System.Windows.Forms.Button btnPrint;
    }
}
