namespace EvroTec.Gui.Wizard
{
    partial class PBReassignBase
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBReassignBase));
            this.groupReassignBase = new System.Windows.Forms.GroupBox();
            this.PBTblLytPanProperties = new System.Windows.Forms.TableLayoutPanel();
            this.PBLblCurrBaseValue = new System.Windows.Forms.Label();
            this.PBLblCurrBase = new System.Windows.Forms.Label();
            this.PBLblNewBase = new System.Windows.Forms.Label();
            this.PBNmrUpDwnNewBase = new System.Windows.Forms.NumericUpDown();
            this.PBCheckRecalculateAllBase = new System.Windows.Forms.CheckBox();
            this.Annullabutton = new System.Windows.Forms.Button();
            this.OKbutton = new System.Windows.Forms.Button();
            this.groupReassignBase.SuspendLayout();
            this.PBTblLytPanProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrUpDwnNewBase)).BeginInit();
            this.SuspendLayout();
            // 
            // groupReassignBase
            // 
            this.groupReassignBase.Controls.Add(this.PBTblLytPanProperties);
            this.groupReassignBase.Controls.Add(this.PBCheckRecalculateAllBase);
            resources.ApplyResources(this.groupReassignBase, "groupReassignBase");
            this.groupReassignBase.Name = "groupReassignBase";
            this.groupReassignBase.TabStop = false;
            // 
            // PBTblLytPanProperties
            // 
            this.PBTblLytPanProperties.Controls.Add(this.PBLblCurrBaseValue, 1, 0);
            this.PBTblLytPanProperties.Controls.Add(this.PBLblCurrBase, 0, 0);
            this.PBTblLytPanProperties.Controls.Add(this.PBLblNewBase, 0, 1);
            this.PBTblLytPanProperties.Controls.Add(this.PBNmrUpDwnNewBase, 1, 1);
            resources.ApplyResources(this.PBTblLytPanProperties, "PBTblLytPanProperties");
            this.PBTblLytPanProperties.Name = "PBTblLytPanProperties";
            // 
            // PBLblCurrBaseValue
            // 
            resources.ApplyResources(this.PBLblCurrBaseValue, "PBLblCurrBaseValue");
            this.PBLblCurrBaseValue.Name = "PBLblCurrBaseValue";
            // 
            // PBLblCurrBase
            // 
            resources.ApplyResources(this.PBLblCurrBase, "PBLblCurrBase");
            this.PBLblCurrBase.Name = "PBLblCurrBase";
            // 
            // PBLblNewBase
            // 
            resources.ApplyResources(this.PBLblNewBase, "PBLblNewBase");
            this.PBLblNewBase.Name = "PBLblNewBase";
            // 
            // PBNmrUpDwnNewBase
            // 
            resources.ApplyResources(this.PBNmrUpDwnNewBase, "PBNmrUpDwnNewBase");
            this.PBNmrUpDwnNewBase.DecimalPlaces = 2;
            this.PBNmrUpDwnNewBase.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.PBNmrUpDwnNewBase.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.PBNmrUpDwnNewBase.Name = "PBNmrUpDwnNewBase";
            this.PBNmrUpDwnNewBase.Enter += new System.EventHandler(this.PBNmrUpDwnNewBase_Enter);
            // 
            // PBCheckRecalculateAllBase
            // 
            resources.ApplyResources(this.PBCheckRecalculateAllBase, "PBCheckRecalculateAllBase");
            this.PBCheckRecalculateAllBase.Name = "PBCheckRecalculateAllBase";
            this.PBCheckRecalculateAllBase.UseVisualStyleBackColor = true;
            // 
            // Annullabutton
            // 
            this.Annullabutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Annullabutton, "Annullabutton");
            this.Annullabutton.Name = "Annullabutton";
            this.Annullabutton.UseVisualStyleBackColor = true;
            this.Annullabutton.Click += new System.EventHandler(this.Annullabutton_Click);
            // 
            // OKbutton
            // 
            this.OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.OKbutton, "OKbutton");
            this.OKbutton.Name = "OKbutton";
            this.OKbutton.UseVisualStyleBackColor = true;
            this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
            // 
            // PBReassignBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Annullabutton);
            this.Controls.Add(this.OKbutton);
            this.Controls.Add(this.groupReassignBase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "PBReassignBase";
            this.groupReassignBase.ResumeLayout(false);
            this.groupReassignBase.PerformLayout();
            this.PBTblLytPanProperties.ResumeLayout(false);
            this.PBTblLytPanProperties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrUpDwnNewBase)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupReassignBase;
        private System.Windows.Forms.TableLayoutPanel PBTblLytPanProperties;
        private System.Windows.Forms.NumericUpDown PBNmrUpDwnNewBase;
        private System.Windows.Forms.Button Annullabutton;
        private System.Windows.Forms.Button OKbutton;
        private System.Windows.Forms.Label PBLblNewBase;
        private System.Windows.Forms.Label PBLblCurrBaseValue;
        private System.Windows.Forms.Label PBLblCurrBase;
        private System.Windows.Forms.CheckBox PBCheckRecalculateAllBase;
    }
}
