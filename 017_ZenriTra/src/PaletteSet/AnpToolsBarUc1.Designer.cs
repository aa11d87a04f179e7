namespace ZenriTra.PaletteSet
{
    public class AnpToolsBarUc1 : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// System.Windows 设计器需要提供一个默认构造函数
		/// </summary>
		public AnpToolsBarUc1()
			: base()
		{
			//该调用是 Windows 窗体设计器所必需的。 
			InitializeComponent();
		}

        private void m_btnAnalistFor_Click(object sender, System.EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_norrimex ");
        }

        private void m_btnReMap_Click(object sender, System.EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_remap ");
                
        }

        private void m_btnTracker_Click(object sender, System.EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_tracker ");

        }

        private void m_btnMasterMap_Click(object sender, System.EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_mastermap ");

        }

        private void m_btnHelp_Click(object sender, System.EventArgs e)
        {
            ZenriTra.Program.CmdGuida();

        }

        private void m_btnInfo_Click(object sender, System.EventArgs e)
        {
            ZenriTra.Program.CmdInfo();

        }

        private void m_btnAnpPalette_Click(object sender, System.EventArgs e)
        {
            ZenriTra.Program.CmdPalette();

        }

        private void toolTip1_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
        {

        }

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region UC Designer generated code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox m_btnMasterMap;
		private System.Windows.Forms.PictureBox m_btnReMap;
		private System.Windows.Forms.PictureBox m_btnAnalistFor;
		private System.Windows.Forms.PictureBox m_btnInfo;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox m_btnTracker;
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpToolsBarUc1));
            this.m_btnMasterMap = new System.Windows.Forms.PictureBox();
            this.m_btnReMap = new System.Windows.Forms.PictureBox();
            this.m_btnAnalistFor = new System.Windows.Forms.PictureBox();
            this.m_btnInfo = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_btnTracker = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMasterMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnalistFor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnMasterMap
            // 
            resources.ApplyResources(this.m_btnMasterMap, "m_btnMasterMap");
            this.m_btnMasterMap.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnMasterMap.Name = "m_btnMasterMap";
            this.m_btnMasterMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnMasterMap, resources.GetString("m_btnMasterMap.ToolTip"));
            this.m_btnMasterMap.Click += new System.EventHandler(this.m_btnMasterMap_Click);
            // 
            // m_btnReMap
            // 
            resources.ApplyResources(this.m_btnReMap, "m_btnReMap");
            this.m_btnReMap.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnReMap.Name = "m_btnReMap";
            this.m_btnReMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnReMap, resources.GetString("m_btnReMap.ToolTip"));
            this.m_btnReMap.Click += new System.EventHandler(this.m_btnReMap_Click);
            // 
            // m_btnAnalistFor
            // 
            resources.ApplyResources(this.m_btnAnalistFor, "m_btnAnalistFor");
            this.m_btnAnalistFor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnAnalistFor.Name = "m_btnAnalistFor";
            this.m_btnAnalistFor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnAnalistFor, resources.GetString("m_btnAnalistFor.ToolTip"));
            this.m_btnAnalistFor.Click += new System.EventHandler(this.m_btnAnalistFor_Click);
            // 
            // m_btnInfo
            // 
            resources.ApplyResources(this.m_btnInfo, "m_btnInfo");
            this.m_btnInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnInfo.Name = "m_btnInfo";
            this.m_btnInfo.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnInfo, resources.GetString("m_btnInfo.ToolTip"));
            this.m_btnInfo.Click += new System.EventHandler(this.m_btnInfo_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // m_btnTracker
            // 
            resources.ApplyResources(this.m_btnTracker, "m_btnTracker");
            this.m_btnTracker.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnTracker.Name = "m_btnTracker";
            this.m_btnTracker.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnTracker, resources.GetString("m_btnTracker.ToolTip"));
            this.m_btnTracker.Click += new System.EventHandler(this.m_btnTracker_Click);
            // 
            // AnpToolsBarUc1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Controls.Add(this.m_btnTracker);
            this.Controls.Add(this.m_btnMasterMap);
            this.Controls.Add(this.m_btnReMap);
            this.Controls.Add(this.m_btnAnalistFor);
            this.Controls.Add(this.m_btnInfo);
            this.Name = "AnpToolsBarUc";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMasterMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnalistFor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
