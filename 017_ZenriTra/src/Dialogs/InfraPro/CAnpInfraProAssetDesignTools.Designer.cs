namespace ZenriTra.Dialogs.InfraPro
{
    partial class CAnpInfraProAssetDesignTools
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Dispose
        /// </summary>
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
            this.m_txtFolder = new System.Windows.Forms.TextBox();
            this.m_btnFolder = new System.Windows.Forms.Button();
            this.m_btnImport = new System.Windows.Forms.Button();
            this.m_btnZone = new System.Windows.Forms.Button();
            this.m_btnProcessZone = new System.Windows.Forms.Button();
            this.m_btnProcessAll = new System.Windows.Forms.Button();
            this.m_btnProfile = new System.Windows.Forms.Button();
            this.m_btnPhotos = new System.Windows.Forms.Button();
            this.m_btnZonePhotos = new System.Windows.Forms.Button();
            this.m_btnAllPhotos = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_txtFolder
            // 
            this.m_txtFolder.Location = new System.Drawing.Point(4, 6);
            this.m_txtFolder.Name = "m_txtFolder";
            this.m_txtFolder.Size = new System.Drawing.Size(96, 20);
            this.m_txtFolder.TabIndex = 0;
            // 
            // m_btnFolder
            // 
            this.m_btnFolder.Location = new System.Drawing.Point(104, 5);
            this.m_btnFolder.Name = "m_btnFolder";
            this.m_btnFolder.Size = new System.Drawing.Size(26, 22);
            this.m_btnFolder.TabIndex = 1;
            this.m_btnFolder.Text = "...";
            this.m_btnFolder.UseVisualStyleBackColor = true;
            this.m_btnFolder.Click += new System.EventHandler(this.m_btnFolder_Click);
            // 
            // m_btnImport
            // 
            this.m_btnImport.Location = new System.Drawing.Point(4, 32);
            this.m_btnImport.Name = "m_btnImport";
            this.m_btnImport.Size = new System.Drawing.Size(126, 26);
            this.m_btnImport.TabIndex = 2;
            this.m_btnImport.Text = "Import images";
            this.m_btnImport.UseVisualStyleBackColor = true;
            this.m_btnImport.Click += new System.EventHandler(this.m_btnImport_Click);
            // 
            // m_btnZone
            // 
            this.m_btnZone.Location = new System.Drawing.Point(4, 62);
            this.m_btnZone.Name = "m_btnZone";
            this.m_btnZone.Size = new System.Drawing.Size(126, 26);
            this.m_btnZone.TabIndex = 3;
            this.m_btnZone.Text = "New zone";
            this.m_btnZone.UseVisualStyleBackColor = true;
            this.m_btnZone.Click += new System.EventHandler(this.m_btnZone_Click);
            // 
            // m_btnProcessZone
            // 
            this.m_btnProcessZone.Location = new System.Drawing.Point(4, 92);
            this.m_btnProcessZone.Name = "m_btnProcessZone";
            this.m_btnProcessZone.Size = new System.Drawing.Size(126, 26);
            this.m_btnProcessZone.TabIndex = 4;
            this.m_btnProcessZone.Text = "Process zone";
            this.m_btnProcessZone.UseVisualStyleBackColor = true;
            this.m_btnProcessZone.Click += new System.EventHandler(this.m_btnProcessZone_Click);
            // 
            // m_btnProcessAll
            // 
            this.m_btnProcessAll.Location = new System.Drawing.Point(4, 122);
            this.m_btnProcessAll.Name = "m_btnProcessAll";
            this.m_btnProcessAll.Size = new System.Drawing.Size(126, 26);
            this.m_btnProcessAll.TabIndex = 5;
            this.m_btnProcessAll.Text = "Process all zones";
            this.m_btnProcessAll.UseVisualStyleBackColor = true;
            this.m_btnProcessAll.Click += new System.EventHandler(this.m_btnProcessAll_Click);
            // 
            // m_btnProfile
            // 
            this.m_btnProfile.Location = new System.Drawing.Point(4, 152);
            this.m_btnProfile.Name = "m_btnProfile";
            this.m_btnProfile.Size = new System.Drawing.Size(126, 26);
            this.m_btnProfile.TabIndex = 6;
            this.m_btnProfile.Text = "Temperature profile";
            this.m_btnProfile.UseVisualStyleBackColor = true;
            this.m_btnProfile.Click += new System.EventHandler(this.m_btnProfile_Click);
            // 
            // m_btnPhotos
            // 
            this.m_btnPhotos.Location = new System.Drawing.Point(4, 182);
            this.m_btnPhotos.Name = "m_btnPhotos";
            this.m_btnPhotos.Size = new System.Drawing.Size(126, 26);
            this.m_btnPhotos.TabIndex = 7;
            this.m_btnPhotos.Text = "Hot spot photos";
            this.m_btnPhotos.UseVisualStyleBackColor = true;
            this.m_btnPhotos.Click += new System.EventHandler(this.m_btnPhotos_Click);
            // 
            // m_btnZonePhotos
            // 
            this.m_btnZonePhotos.Location = new System.Drawing.Point(4, 212);
            this.m_btnZonePhotos.Name = "m_btnZonePhotos";
            this.m_btnZonePhotos.Size = new System.Drawing.Size(126, 26);
            this.m_btnZonePhotos.TabIndex = 8;
            this.m_btnZonePhotos.Text = "Zone photos";
            this.m_btnZonePhotos.UseVisualStyleBackColor = true;
            this.m_btnZonePhotos.Click += new System.EventHandler(this.m_btnZonePhotos_Click);
            // 
            // m_btnAllPhotos
            // 
            this.m_btnAllPhotos.Location = new System.Drawing.Point(4, 242);
            this.m_btnAllPhotos.Name = "m_btnAllPhotos";
            this.m_btnAllPhotos.Size = new System.Drawing.Size(126, 26);
            this.m_btnAllPhotos.TabIndex = 9;
            this.m_btnAllPhotos.Text = "All photos";
            this.m_btnAllPhotos.UseVisualStyleBackColor = true;
            this.m_btnAllPhotos.Click += new System.EventHandler(this.m_btnAllPhotos_Click);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.Location = new System.Drawing.Point(4, 272);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(126, 26);
            this.m_buttonCancel.TabIndex = 10;
            this.m_buttonCancel.Text = "Close";
            this.m_buttonCancel.UseVisualStyleBackColor = true;
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // CAnpInfraProAssetDesignTools
            // 
            this.ClientSize = new System.Drawing.Size(134, 304);
            this.Controls.Add(this.m_txtFolder);
            this.Controls.Add(this.m_btnFolder);
            this.Controls.Add(this.m_btnImport);
            this.Controls.Add(this.m_btnZone);
            this.Controls.Add(this.m_btnProcessZone);
            this.Controls.Add(this.m_btnProcessAll);
            this.Controls.Add(this.m_btnProfile);
            this.Controls.Add(this.m_btnPhotos);
            this.Controls.Add(this.m_btnZonePhotos);
            this.Controls.Add(this.m_btnAllPhotos);
            this.Controls.Add(this.m_buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProAssetDesignTools";
            this.ShowInTaskbar = false;
            this.Text = "Infra-Asset";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CAnpInfraProAssetDesignTools_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox m_txtFolder;
        private System.Windows.Forms.Button m_btnFolder;
        private System.Windows.Forms.Button m_btnImport;
        private System.Windows.Forms.Button m_btnZone;
        private System.Windows.Forms.Button m_btnProcessZone;
        private System.Windows.Forms.Button m_btnProcessAll;
        private System.Windows.Forms.Button m_btnProfile;
        private System.Windows.Forms.Button m_btnPhotos;
        private System.Windows.Forms.Button m_btnZonePhotos;
        private System.Windows.Forms.Button m_btnAllPhotos;
        private System.Windows.Forms.Button m_buttonCancel;
    }
}
