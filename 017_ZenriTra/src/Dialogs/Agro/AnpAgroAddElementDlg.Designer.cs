namespace ZenriTra.Dialogs.Agro
{
    partial class AnpAgroAddElementDlg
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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpAgroAddElementDlg));
            this.m_lblName = new System.Windows.Forms.Label();
            this.m_txtElementName = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.m_cmbUTM = new System.Windows.Forms.ComboBox();
            this.m_lblFuso = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblName
            // 
            resources.ApplyResources(this.m_lblName, "m_lblName");
            this.m_lblName.Name = "m_lblName";
            // 
            // m_txtElementName
            // 
            resources.ApplyResources(this.m_txtElementName, "m_txtElementName");
            this.m_txtElementName.Name = "m_txtElementName";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // m_cmbUTM
            // 
            resources.ApplyResources(this.m_cmbUTM, "m_cmbUTM");
            this.m_cmbUTM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbUTM.FormattingEnabled = true;
            this.m_cmbUTM.Items.AddRange(new object[] {
            resources.GetString("m_cmbUTM.Items"),
            resources.GetString("m_cmbUTM.Items1"),
            resources.GetString("m_cmbUTM.Items2"),
            resources.GetString("m_cmbUTM.Items3")});
            this.m_cmbUTM.Name = "m_cmbUTM";
            // 
            // m_lblFuso
            // 
            resources.ApplyResources(this.m_lblFuso, "m_lblFuso");
            this.m_lblFuso.Name = "m_lblFuso";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // AnpAgroAddElementDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_lblFuso);
            this.Controls.Add(this.m_cmbUTM);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.m_txtElementName);
            this.Controls.Add(this.m_lblName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpAgroAddElementDlg";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_lblName;
        private System.Windows.Forms.TextBox m_txtElementName;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox m_cmbUTM;
        private System.Windows.Forms.Label m_lblFuso;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
