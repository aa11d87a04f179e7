namespace DorbeVan
{
    partial class SgTextBoxUcSQL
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
            this.m_cLblLabel = new System.Windows.Forms.Label();
            this.m_cTxtValue = new System.Windows.Forms.TextBox();
            this.m_cPnlTextBox = new System.Windows.Forms.Panel();
            this.m_cCmbValue = new System.Windows.Forms.ComboBox();
            this.m_cBtnColorPicker = new System.Windows.Forms.Button();
            this.m_cChkIgnore = new System.Windows.Forms.CheckBox();
            this.m_cCmbCongiunzione = new System.Windows.Forms.ComboBox();
            this.m_cCmbOperazione = new System.Windows.Forms.ComboBox();
            this.m_cPnlTextBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cLblLabel
            // 
            this.m_cLblLabel.AutoSize = true;
            this.m_cLblLabel.Location = new System.Drawing.Point(0, 9);
            this.m_cLblLabel.Margin = new System.Windows.Forms.Padding(5);
            this.m_cLblLabel.Name = "m_cLblLabel";
            this.m_cLblLabel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.m_cLblLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_cLblLabel.Size = new System.Drawing.Size(40, 18);
            this.m_cLblLabel.TabIndex = 0;
            this.m_cLblLabel.Text = "label1";
            // 
            // m_cTxtValue
            // 
            this.m_cTxtValue.Location = new System.Drawing.Point(3, 7);
            this.m_cTxtValue.Margin = new System.Windows.Forms.Padding(5);
            this.m_cTxtValue.Name = "m_cTxtValue";
            this.m_cTxtValue.Size = new System.Drawing.Size(126, 20);
            this.m_cTxtValue.TabIndex = 2;
            this.m_cTxtValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_cTxtValue_KeyPress);
            // 
            // m_cPnlTextBox
            // 
            this.m_cPnlTextBox.Controls.Add(this.m_cCmbValue);
            this.m_cPnlTextBox.Controls.Add(this.m_cTxtValue);
            this.m_cPnlTextBox.Controls.Add(this.m_cBtnColorPicker);
            this.m_cPnlTextBox.Location = new System.Drawing.Point(213, -1);
            this.m_cPnlTextBox.Name = "m_cPnlTextBox";
            this.m_cPnlTextBox.Size = new System.Drawing.Size(160, 82);
            this.m_cPnlTextBox.TabIndex = 2;
            // 
            // m_cCmbValue
            // 
            this.m_cCmbValue.FormattingEnabled = true;
            this.m_cCmbValue.Location = new System.Drawing.Point(3, 6);
            this.m_cCmbValue.Name = "m_cCmbValue";
            this.m_cCmbValue.Size = new System.Drawing.Size(120, 21);
            this.m_cCmbValue.TabIndex = 2;
            this.m_cCmbValue.Visible = false;
            this.m_cCmbValue.TextChanged += new System.EventHandler(this.m_cCmbValue_TextChanged);
            // 
            // m_cBtnColorPicker
            // 
            this.m_cBtnColorPicker.BackColor = System.Drawing.Color.Transparent;
            this.m_cBtnColorPicker.ForeColor = System.Drawing.SystemColors.Control;
            this.m_cBtnColorPicker.Image = global::DorbeVan.Properties.Resources.color1;
            this.m_cBtnColorPicker.Location = new System.Drawing.Point(129, 3);
            this.m_cBtnColorPicker.Name = "m_cBtnColorPicker";
            this.m_cBtnColorPicker.Size = new System.Drawing.Size(29, 28);
            this.m_cBtnColorPicker.TabIndex = 3;
            this.m_cBtnColorPicker.UseVisualStyleBackColor = false;
            this.m_cBtnColorPicker.Visible = false;
            this.m_cBtnColorPicker.Click += new System.EventHandler(this.m_cBtnColorPicker_Click);
            // 
            // m_cChkIgnore
            // 
            this.m_cChkIgnore.AutoSize = true;
            this.m_cChkIgnore.Location = new System.Drawing.Point(428, 9);
            this.m_cChkIgnore.Name = "m_cChkIgnore";
            this.m_cChkIgnore.Size = new System.Drawing.Size(90, 17);
            this.m_cChkIgnore.TabIndex = 5;
            this.m_cChkIgnore.Text = "ignora campo";
            this.m_cChkIgnore.UseVisualStyleBackColor = true;
            this.m_cChkIgnore.CheckedChanged += new System.EventHandler(this.m_cChkIgnore_CheckedChanged);
            // 
            // m_cCmbCongiunzione
            // 
            this.m_cCmbCongiunzione.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cCmbCongiunzione.FormattingEnabled = true;
            this.m_cCmbCongiunzione.Items.AddRange(new object[] {
            "AND",
            "OR"});
            this.m_cCmbCongiunzione.Location = new System.Drawing.Point(374, 6);
            this.m_cCmbCongiunzione.Name = "m_cCmbCongiunzione";
            this.m_cCmbCongiunzione.Size = new System.Drawing.Size(48, 21);
            this.m_cCmbCongiunzione.TabIndex = 4;
            // 
            // m_cCmbOperazione
            // 
            this.m_cCmbOperazione.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cCmbOperazione.FormattingEnabled = true;
            this.m_cCmbOperazione.Items.AddRange(new object[] {
            "<",
            ">",
            "=",
            "<>"});
            this.m_cCmbOperazione.Location = new System.Drawing.Point(168, 5);
            this.m_cCmbOperazione.Name = "m_cCmbOperazione";
            this.m_cCmbOperazione.Size = new System.Drawing.Size(43, 21);
            this.m_cCmbOperazione.TabIndex = 1;
            // 
            // SgTextBoxUcSQL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cCmbOperazione);
            this.Controls.Add(this.m_cCmbCongiunzione);
            this.Controls.Add(this.m_cChkIgnore);
            this.Controls.Add(this.m_cLblLabel);
            this.Controls.Add(this.m_cPnlTextBox);
            this.Name = "SgTextBoxUcSQL";
            this.Size = new System.Drawing.Size(515, 35);
            this.Load += new System.EventHandler(this.SgTextBoxUc_Load);
            this.m_cPnlTextBox.ResumeLayout(false);
            this.m_cPnlTextBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label m_cLblLabel;
        private System.Windows.Forms.Button m_cBtnColorPicker;
        public System.Windows.Forms.TextBox m_cTxtValue;
        private System.Windows.Forms.Panel m_cPnlTextBox;
        public System.Windows.Forms.ComboBox m_cCmbValue;
        public System.Windows.Forms.CheckBox m_cChkIgnore;
        public System.Windows.Forms.ComboBox m_cCmbCongiunzione;
        public System.Windows.Forms.ComboBox m_cCmbOperazione;
    }
}
