namespace EvroTec.UI.UserControlsUI
{
    partial class PBUCLevels
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.LinkLabel PbLinkLevelBelow;
        private System.Windows.Forms.Label PBLblInfo;
        private System.Windows.Forms.LinkLabel PbLinkLevel;
        private System.Windows.Forms.Button PBAddLevelButton;
        private System.Windows.Forms.ComboBox PBCmbLevel;
        private System.Windows.Forms.ComboBox PBCmbSubLevel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label PBLblInfoValue;

        #region Component Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBUCLevels));
            this.PbLinkLevelBelow = new System.Windows.Forms.LinkLabel();
            this.PBLblInfo = new System.Windows.Forms.Label();
            this.PbLinkLevel = new System.Windows.Forms.LinkLabel();
            this.PBCmbLevel = new System.Windows.Forms.ComboBox();
            this.PBCmbSubLevel = new System.Windows.Forms.ComboBox();
            this.PBAddLevelButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.PBLblInfoValue = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PbLinkLevelBelow
            // 
            resources.ApplyResources(this.PbLinkLevelBelow, "PbLinkLevelBelow");
            this.PbLinkLevelBelow.LinkColor = System.Drawing.Color.SteelBlue;
            this.PbLinkLevelBelow.Name = "PbLinkLevelBelow";
            this.PbLinkLevelBelow.TabStop = true;
            this.PbLinkLevelBelow.Click += new System.EventHandler(this.PbLinkLevelBelow_Click);
            // 
            // PBLblInfo
            // 
            resources.ApplyResources(this.PBLblInfo, "PBLblInfo");
            this.PBLblInfo.Name = "PBLblInfo";
            // 
            // PbLinkLevel
            // 
            resources.ApplyResources(this.PbLinkLevel, "PbLinkLevel");
            this.PbLinkLevel.LinkColor = System.Drawing.Color.SteelBlue;
            this.PbLinkLevel.Name = "PbLinkLevel";
            this.PbLinkLevel.TabStop = true;
            this.PbLinkLevel.Click += new System.EventHandler(this.PbLinkLevel_Click);
            // 
            // PBCmbLevel
            // 
            resources.ApplyResources(this.PBCmbLevel, "PBCmbLevel");
            this.PBCmbLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PBCmbLevel.Name = "PBCmbLevel";
            this.PBCmbLevel.SelectionChangeCommitted += new System.EventHandler(this.PBCmbLevel_SelectionChangeCommitted);
            // 
            // PBCmbSubLevel
            // 
            resources.ApplyResources(this.PBCmbSubLevel, "PBCmbSubLevel");
            this.PBCmbSubLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PBCmbSubLevel.DropDownWidth = 165;
            this.PBCmbSubLevel.Name = "PBCmbSubLevel";
            this.PBCmbSubLevel.SelectionChangeCommitted += new System.EventHandler(this.PBCmbSubLevel_SelectionChangeCommitted);
            // 
            // PBAddLevelButton
            // 
            this.PBAddLevelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            resources.ApplyResources(this.PBAddLevelButton, "PBAddLevelButton");
            this.PBAddLevelButton.ForeColor = System.Drawing.Color.White;
            this.PBAddLevelButton.Name = "PBAddLevelButton";
            this.PBAddLevelButton.UseVisualStyleBackColor = false;
            this.PBAddLevelButton.Click += new System.EventHandler(this.PBAddLevelButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.PBLblInfoValue);
            this.groupBox1.Controls.Add(this.PbLinkLevelBelow);
            this.groupBox1.Controls.Add(this.PBCmbLevel);
            this.groupBox1.Controls.Add(this.PbLinkLevel);
            this.groupBox1.Controls.Add(this.PBAddLevelButton);
            this.groupBox1.Controls.Add(this.PBCmbSubLevel);
            this.groupBox1.Controls.Add(this.PBLblInfo);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // PBLblInfoValue
            // 
            resources.ApplyResources(this.PBLblInfoValue, "PBLblInfoValue");
            this.PBLblInfoValue.Name = "PBLblInfoValue";
            // 
            // PBUCLevels
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PBUCLevels";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
