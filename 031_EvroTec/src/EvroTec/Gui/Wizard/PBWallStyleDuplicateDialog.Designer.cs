namespace EvroTec.Gui.Wizard
{
    partial class PBWallStyleDuplicateDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvroTec.Gui.Wizard.PBWallStyleDuplicateDialog));
            this.PBWallStyleDuplicateGrpBx = new System.Windows.Forms.GroupBox();
            this.LblSuggest = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.PBLblNameWallStyleDplName = new System.Windows.Forms.Label();
            this.PBLblNameWallStyleDplNameValue = new System.Windows.Forms.TextBox();
            this.PBDuplicateWallStyleOK = new System.Windows.Forms.Button();
            this.PBDuplicateWallStyleCancel = new System.Windows.Forms.Button();
            this.PBWallStyleDuplOK = new System.Windows.Forms.Button();
            this.PBWallStyleDuplCancel = new System.Windows.Forms.Button();
            this.PBWallStyleDuplicateGrpBx.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PBWallStyleDuplicateGrpBx
            // 
            this.PBWallStyleDuplicateGrpBx.Controls.Add(this.LblSuggest);
            this.PBWallStyleDuplicateGrpBx.Controls.Add(this.tableLayoutPanel1);
            this.PBWallStyleDuplicateGrpBx.Controls.Add(this.PBDuplicateWallStyleOK);
            this.PBWallStyleDuplicateGrpBx.Controls.Add(this.PBDuplicateWallStyleCancel);
            resources.ApplyResources(this.PBWallStyleDuplicateGrpBx, "PBWallStyleDuplicateGrpBx");
            this.PBWallStyleDuplicateGrpBx.Name = "PBWallStyleDuplicateGrpBx";
            this.PBWallStyleDuplicateGrpBx.TabStop = false;
            // 
            // LblSuggest
            // 
            resources.ApplyResources(this.LblSuggest, "LblSuggest");
            this.LblSuggest.BackColor = System.Drawing.Color.Transparent;
            this.LblSuggest.ForeColor = System.Drawing.Color.Gray;
            this.LblSuggest.Name = "LblSuggest";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.PBLblNameWallStyleDplName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.PBLblNameWallStyleDplNameValue, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // PBLblNameWallStyleDplName
            // 
            resources.ApplyResources(this.PBLblNameWallStyleDplName, "PBLblNameWallStyleDplName");
            this.PBLblNameWallStyleDplName.Name = "PBLblNameWallStyleDplName";
            // 
            // PBLblNameWallStyleDplNameValue
            // 
            resources.ApplyResources(this.PBLblNameWallStyleDplNameValue, "PBLblNameWallStyleDplNameValue");
            this.PBLblNameWallStyleDplNameValue.Name = "PBLblNameWallStyleDplNameValue";
            this.PBLblNameWallStyleDplNameValue.Enter += new System.EventHandler(this.PBLblNameWallStyleDplNameValue_Enter);
            // 
            // PBDuplicateWallStyleOK
            // 
            resources.ApplyResources(this.PBDuplicateWallStyleOK, "PBDuplicateWallStyleOK");
            this.PBDuplicateWallStyleOK.Name = "PBDuplicateWallStyleOK";
            this.PBDuplicateWallStyleOK.UseVisualStyleBackColor = true;
            this.PBDuplicateWallStyleOK.Click += new System.EventHandler(this.PBDuplicateWallStyleOK_Click);
            // 
            // PBDuplicateWallStyleCancel
            // 
            resources.ApplyResources(this.PBDuplicateWallStyleCancel, "PBDuplicateWallStyleCancel");
            this.PBDuplicateWallStyleCancel.Name = "PBDuplicateWallStyleCancel";
            this.PBDuplicateWallStyleCancel.UseVisualStyleBackColor = true;
            this.PBDuplicateWallStyleCancel.Click += new System.EventHandler(this.PBDuplicateWallStyleCancel_Click);
            // 
            // PBWallStyleDuplOK
            // 
            resources.ApplyResources(this.PBWallStyleDuplOK, "PBWallStyleDuplOK");
            this.PBWallStyleDuplOK.Name = "PBWallStyleDuplOK";
            this.PBWallStyleDuplOK.UseVisualStyleBackColor = true;
            this.PBWallStyleDuplOK.Click += new System.EventHandler(this.PBDuplicateWallStyleOK_Click);
            // 
            // PBWallStyleDuplCancel
            // 
            resources.ApplyResources(this.PBWallStyleDuplCancel, "PBWallStyleDuplCancel");
            this.PBWallStyleDuplCancel.Name = "PBWallStyleDuplCancel";
            this.PBWallStyleDuplCancel.UseVisualStyleBackColor = true;
            this.PBWallStyleDuplCancel.Click += new System.EventHandler(this.PBDuplicateWallStyleCancel_Click);
            // 
            // PBWallStyleDuplicateDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PBWallStyleDuplCancel);
            this.Controls.Add(this.PBWallStyleDuplOK);
            this.Controls.Add(this.PBWallStyleDuplicateGrpBx);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PBWallStyleDuplicateDialog";
            this.PBWallStyleDuplicateGrpBx.ResumeLayout(false);
            this.PBWallStyleDuplicateGrpBx.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.GroupBox PBWallStyleDuplicateGrpBx;
        private System.Windows.Forms.Button PBDuplicateWallStyleOK;
        private System.Windows.Forms.Button PBDuplicateWallStyleCancel;
        private System.Windows.Forms.Button PBWallStyleDuplOK;
        private System.Windows.Forms.Button PBWallStyleDuplCancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label PBLblNameWallStyleDplName;
        private System.Windows.Forms.TextBox PBLblNameWallStyleDplNameValue;
        private System.Windows.Forms.Label LblSuggest;
    }
}
