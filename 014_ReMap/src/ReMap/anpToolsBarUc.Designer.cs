namespace ReMap
{
    partial class AnpToolsBarUc
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.PictureBox m_btnHelp;
        private System.Windows.Forms.PictureBox m_btnMasterMap;
        private System.Windows.Forms.PictureBox m_btnReMap;
        private System.Windows.Forms.PictureBox m_btnMelbelixFor;
        private System.Windows.Forms.PictureBox m_btnTracker;
        private System.Windows.Forms.PictureBox m_btnAnpPalette;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpToolsBarUc));
            this.m_btnHelp = new System.Windows.Forms.PictureBox();
            this.m_btnMasterMap = new System.Windows.Forms.PictureBox();
            this.m_btnReMap = new System.Windows.Forms.PictureBox();
            this.m_btnMelbelixFor = new System.Windows.Forms.PictureBox();
            this.m_btnTracker = new System.Windows.Forms.PictureBox();
            this.m_btnAnpPalette = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_btnHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMasterMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMelbelixFor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnpPalette)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnHelp
            // 
            this.m_btnHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
            this.m_btnHelp.Name = "m_btnHelp";
            this.m_btnHelp.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnHelp, resources.GetString("m_btnHelp.ToolTip"));
            this.m_btnHelp.Click += new System.EventHandler(this.m_btnHelp_Click);
            // 
            // m_btnMasterMap
            // 
            this.m_btnMasterMap.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnMasterMap, "m_btnMasterMap");
            this.m_btnMasterMap.Name = "m_btnMasterMap";
            this.m_btnMasterMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnMasterMap, resources.GetString("m_btnMasterMap.ToolTip"));
            this.m_btnMasterMap.Click += new System.EventHandler(this.m_btnMasterMap_Click);
            // 
            // m_btnReMap
            // 
            this.m_btnReMap.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnReMap, "m_btnReMap");
            this.m_btnReMap.Name = "m_btnReMap";
            this.m_btnReMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnReMap, resources.GetString("m_btnReMap.ToolTip"));
            this.m_btnReMap.Click += new System.EventHandler(this.m_btnReMap_Click);
            // 
            // m_btnMelbelixFor
            // 
            this.m_btnMelbelixFor.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnMelbelixFor, "m_btnMelbelixFor");
            this.m_btnMelbelixFor.Name = "m_btnMelbelixFor";
            this.m_btnMelbelixFor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnMelbelixFor, resources.GetString("m_btnMelbelixFor.ToolTip"));
            this.m_btnMelbelixFor.Click += new System.EventHandler(this.m_btnMelbelixFor_Click);
            // 
            // m_btnTracker
            // 
            this.m_btnTracker.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnTracker, "m_btnTracker");
            this.m_btnTracker.Name = "m_btnTracker";
            this.m_btnTracker.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnTracker, resources.GetString("m_btnTracker.ToolTip"));
            this.m_btnTracker.Click += new System.EventHandler(this.m_btnInfo_Click);
            // 
            // m_btnAnpPalette
            // 
            this.m_btnAnpPalette.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnAnpPalette, "m_btnAnpPalette");
            this.m_btnAnpPalette.Name = "m_btnAnpPalette";
            this.m_btnAnpPalette.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnAnpPalette, resources.GetString("m_btnAnpPalette.ToolTip"));
            this.m_btnAnpPalette.Click += new System.EventHandler(this.m_btnAnpPalette_Click);
            // 
            // AnpToolsBarUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_btnAnpPalette);
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.m_btnMasterMap);
            this.Controls.Add(this.m_btnReMap);
            this.Controls.Add(this.m_btnMelbelixFor);
            this.Controls.Add(this.m_btnTracker);
            this.Name = "AnpToolsBarUc";
            ((System.ComponentModel.ISupportInitialize)(this.m_btnHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMasterMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMelbelixFor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnpPalette)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
