namespace ZenriTra.Dialogs.Matterport
{
    partial class AnMtClassifyParamDlg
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnMtClassifyParamDlg));
            this.CtrlSimp = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.CtrlMaxZ = new System.Windows.Forms.NumericUpDown();
            this.lblTextSize = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.CtrlMinZ = new System.Windows.Forms.NumericUpDown();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.CtrlMaxNode = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.btnParams = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtGLBFolder = new System.Windows.Forms.TextBox();
            this.btnSelFolder = new System.Windows.Forms.Button();
            this.btnFlat = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlSimp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlMaxZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlMinZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlMaxNode)).BeginInit();
            this.SuspendLayout();
            // 
            // CtrlSimp
            // 
            resources.ApplyResources(this.CtrlSimp, "CtrlSimp");
            this.CtrlSimp.Name = "CtrlSimp";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // CtrlMaxZ
            // 
            this.CtrlMaxZ.DecimalPlaces = 2;
            this.CtrlMaxZ.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.CtrlMaxZ, "CtrlMaxZ");
            this.CtrlMaxZ.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.CtrlMaxZ.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.CtrlMaxZ.Name = "CtrlMaxZ";
            this.CtrlMaxZ.Value = new decimal(new int[] {
            29,
            0,
            0,
            65536});
            // 
            // lblTextSize
            // 
            resources.ApplyResources(this.lblTextSize, "lblTextSize");
            this.lblTextSize.Name = "lblTextSize";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // CtrlMinZ
            // 
            this.CtrlMinZ.DecimalPlaces = 2;
            this.CtrlMinZ.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.CtrlMinZ, "CtrlMinZ");
            this.CtrlMinZ.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.CtrlMinZ.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.CtrlMinZ.Name = "CtrlMinZ";
            this.CtrlMinZ.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // CtrlMaxNode
            // 
            resources.ApplyResources(this.CtrlMaxNode, "CtrlMaxNode");
            this.CtrlMaxNode.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.CtrlMaxNode.Name = "CtrlMaxNode";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnParams
            // 
            resources.ApplyResources(this.btnParams, "btnParams");
            this.btnParams.Name = "btnParams";
            this.btnParams.UseVisualStyleBackColor = true;
            this.btnParams.Click += new System.EventHandler(this.btnParams_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtGLBFolder
            // 
            resources.ApplyResources(this.txtGLBFolder, "txtGLBFolder");
            this.txtGLBFolder.Name = "txtGLBFolder";
            this.txtGLBFolder.ReadOnly = true;
            // 
            // btnSelFolder
            // 
            resources.ApplyResources(this.btnSelFolder, "btnSelFolder");
            this.btnSelFolder.Name = "btnSelFolder";
            this.btnSelFolder.UseVisualStyleBackColor = true;
            this.btnSelFolder.Click += new System.EventHandler(this.btnSelFolder_Click);
            // 
            // btnFlat
            // 
            resources.ApplyResources(this.btnFlat, "btnFlat");
            this.btnFlat.Name = "btnFlat";
            this.btnFlat.UseVisualStyleBackColor = true;
            this.btnFlat.Click += new System.EventHandler(this.btnFlat_Click);
            // 
            // btnDefault
            // 
            resources.ApplyResources(this.btnDefault, "btnDefault");
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // AnMtClassifyParamDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.btnFlat);
            this.Controls.Add(this.btnSelFolder);
            this.Controls.Add(this.txtGLBFolder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnParams);
            this.Controls.Add(this.CtrlMaxNode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.CtrlSimp);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.CtrlMaxZ);
            this.Controls.Add(this.lblTextSize);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.CtrlMinZ);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnMtClassifyParamDlg";
            this.Load += new System.EventHandler(this.AnMtClassifyParamDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.CtrlSimp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlMaxZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlMinZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlMaxNode)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.NumericUpDown CtrlSimp;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown CtrlMaxZ;
        private System.Windows.Forms.Label lblTextSize;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown CtrlMinZ;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.NumericUpDown CtrlMaxNode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnParams;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtGLBFolder;
        private System.Windows.Forms.Button btnSelFolder;
        private System.Windows.Forms.Button btnFlat;
        private System.Windows.Forms.Button btnDefault;
    }
}
