namespace Melbelix.RTK.Dialog
{
    partial class ProcessingEndDlg
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ReaLTaiizor.Controls.NightPanel nightPanel2;
        private ReaLTaiizor.Controls.ForeverButton buttonOk;
        private ReaLTaiizor.Controls.ForeverButton buttonRayStudio;
        private ReaLTaiizor.Controls.ForeverButton buttonCopy;
        private ReaLTaiizor.Controls.ForeverButton melbelixButton;
        private ReaLTaiizor.Controls.ForeverButton showResultBtn;
        private Label labelMessage;
        private ReaLTaiizor.Controls.ForeverButton buttonOpen;
        private Label m_lblSuccess;
        private Label labelPath;
        private FontAwesome.Sharp.IconButton copyButton;
        private ToolTip toolTipCopy;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            nightPanel2 = new ReaLTaiizor.Controls.NightPanel();
            copyButton = new FontAwesome.Sharp.IconButton();
            labelPath = new Label();
            m_lblSuccess = new Label();
            buttonRayStudio = new ReaLTaiizor.Controls.ForeverButton();
            buttonOpen = new ReaLTaiizor.Controls.ForeverButton();
            buttonOk = new ReaLTaiizor.Controls.ForeverButton();
            buttonCopy = new ReaLTaiizor.Controls.ForeverButton();
            melbelixButton = new ReaLTaiizor.Controls.ForeverButton();
            showResultBtn = new ReaLTaiizor.Controls.ForeverButton();
            labelMessage = new Label();
            toolTipCopy = new ToolTip(components);
            nightPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // nightPanel2
            // 
            nightPanel2.BorderStyle = BorderStyle.FixedSingle;
            nightPanel2.Controls.Add(copyButton);
            nightPanel2.Controls.Add(labelPath);
            nightPanel2.Controls.Add(m_lblSuccess);
            nightPanel2.Controls.Add(buttonRayStudio);
            nightPanel2.Controls.Add(buttonOpen);
            nightPanel2.Controls.Add(buttonOk);
            nightPanel2.Controls.Add(buttonCopy);
            nightPanel2.Controls.Add(melbelixButton);
            nightPanel2.Controls.Add(showResultBtn);
            nightPanel2.Controls.Add(labelMessage);
            nightPanel2.Dock = DockStyle.Fill;
            nightPanel2.Font = new Font("Segoe UI", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            nightPanel2.ForeColor = Color.FromArgb(250, 250, 250);
            nightPanel2.LeftSideColor = Color.FromArgb(242, 93, 89);
            nightPanel2.Location = new Point(0, 0);
            nightPanel2.Margin = new Padding(0);
            nightPanel2.Name = "nightPanel2";
            nightPanel2.Padding = new Padding(5);
            nightPanel2.RightSideColor = Color.FromArgb(32, 32, 32);
            nightPanel2.Side = ReaLTaiizor.Controls.NightPanel.PanelSide.Right;
            nightPanel2.Size = new Size(628, 236);
            nightPanel2.TabIndex = 33;
            // 
            // copyButton
            // 
            copyButton.BackColor = Color.Teal;
            copyButton.Cursor = Cursors.Hand;
            copyButton.FlatAppearance.BorderSize = 0;
            copyButton.FlatStyle = FlatStyle.Flat;
            copyButton.Font = new Font("Segoe UI", 9F);
            copyButton.IconChar = FontAwesome.Sharp.IconChar.Copy;
            copyButton.IconColor = Color.White;
            copyButton.IconFont = FontAwesome.Sharp.IconFont.Auto;
            copyButton.IconSize = 24;
            copyButton.Location = new Point(578, 71);
            copyButton.Name = "copyButton";
            copyButton.Size = new Size(30, 30);
            copyButton.TabIndex = 34;
            copyButton.TextImageRelation = TextImageRelation.TextBeforeImage;
            copyButton.UseVisualStyleBackColor = false;
            copyButton.Click += buttonCopy_Click;
            // 
            // labelPath
            // 
            labelPath.AutoEllipsis = true;
            labelPath.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelPath.ForeColor = Color.WhiteSmoke;
            labelPath.Location = new Point(8, 75);
            labelPath.Name = "labelPath";
            labelPath.Size = new Size(564, 24);
            labelPath.TabIndex = 46;
            labelPath.Text = "Messaggio";
            // 
            // m_lblSuccess
            // 
            m_lblSuccess.BackColor = Color.ForestGreen;
            m_lblSuccess.Font = new Font("Segoe UI Semibold", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            m_lblSuccess.ForeColor = Color.White;
            m_lblSuccess.ImeMode = ImeMode.NoControl;
            m_lblSuccess.Location = new Point(-1, 129);
            m_lblSuccess.Margin = new Padding(4, 0, 4, 0);
            m_lblSuccess.Name = "m_lblSuccess";
            m_lblSuccess.Size = new Size(628, 29);
            m_lblSuccess.TabIndex = 45;
            m_lblSuccess.Text = "Percorso risultato copiato !";
            m_lblSuccess.TextAlign = ContentAlignment.MiddleCenter;
            m_lblSuccess.Visible = false;
            // 
            // buttonRayStudio
            // 
            buttonRayStudio.BackColor = Color.Transparent;
            buttonRayStudio.BaseColor = Color.FromArgb(133, 68, 251);
            buttonRayStudio.Cursor = Cursors.Hand;
            buttonRayStudio.Font = new Font("Segoe UI", 12F);
            buttonRayStudio.ForeColor = Color.White;
            buttonRayStudio.Location = new Point(9, 167);
            buttonRayStudio.Name = "buttonRayStudio";
            buttonRayStudio.Rounded = false;
            buttonRayStudio.Size = new Size(130, 56);
            buttonRayStudio.TabIndex = 40;
            buttonRayStudio.Text = "RayStudio";
            buttonRayStudio.TextColor = Color.White;
            buttonRayStudio.Click += buttonRayStudio_Click;
            // 
            // buttonOpen
            // 
            buttonOpen.BackColor = Color.Transparent;
            buttonOpen.BaseColor = Color.DimGray;
            buttonOpen.Cursor = Cursors.Hand;
            buttonOpen.Font = new Font("Segoe UI", 12F);
            buttonOpen.ForeColor = Color.White;
            buttonOpen.Location = new Point(199, 167);
            buttonOpen.Name = "buttonOpen";
            buttonOpen.Rounded = false;
            buttonOpen.Size = new Size(185, 56);
            buttonOpen.TabIndex = 43;
            buttonOpen.Text = "Apri percorso risultato";
            buttonOpen.TextColor = Color.White;
            buttonOpen.Visible = false;
            buttonOpen.Click += buttonOpen_Click;
            // 
            // buttonOk
            // 
            buttonOk.BackColor = Color.Transparent;
            buttonOk.BaseColor = Color.DodgerBlue;
            buttonOk.Cursor = Cursors.Hand;
            buttonOk.Font = new Font("Segoe UI", 12F);
            buttonOk.ForeColor = Color.White;
            buttonOk.Location = new Point(526, 167);
            buttonOk.Name = "buttonOk";
            buttonOk.Rounded = false;
            buttonOk.Size = new Size(82, 56);
            buttonOk.TabIndex = 41;
            buttonOk.Text = "Ok";
            buttonOk.TextColor = Color.White;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCopy
            // 
            buttonCopy.BackColor = Color.Transparent;
            buttonCopy.BaseColor = Color.DimGray;
            buttonCopy.Cursor = Cursors.Hand;
            buttonCopy.Font = new Font("Segoe UI", 12F);
            buttonCopy.ForeColor = Color.White;
            buttonCopy.Location = new Point(8, 167);
            buttonCopy.Name = "buttonCopy";
            buttonCopy.Rounded = false;
            buttonCopy.Size = new Size(185, 56);
            buttonCopy.TabIndex = 39;
            buttonCopy.Text = "Copia percorso risultato";
            buttonCopy.TextColor = Color.White;
            buttonCopy.Visible = false;
            buttonCopy.Click += buttonCopy_Click;
            // 
            // melbelixButton
            // 
            melbelixButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            melbelixButton.BackColor = Color.Transparent;
            melbelixButton.BaseColor = Color.DodgerBlue;
            melbelixButton.Cursor = Cursors.Hand;
            melbelixButton.Font = new Font("Segoe UI", 12F);
            melbelixButton.ForeColor = Color.White;
            melbelixButton.Location = new Point(16, 855);
            melbelixButton.Name = "melbelixButton";
            melbelixButton.Rounded = false;
            melbelixButton.Size = new Size(240, 36);
            melbelixButton.TabIndex = 38;
            melbelixButton.Text = "Apri in Melbelix";
            melbelixButton.TextColor = Color.White;
            melbelixButton.Visible = false;
            // 
            // showResultBtn
            // 
            showResultBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            showResultBtn.BackColor = Color.Transparent;
            showResultBtn.BaseColor = Color.DodgerBlue;
            showResultBtn.Cursor = Cursors.Hand;
            showResultBtn.Font = new Font("Segoe UI", 12F);
            showResultBtn.ForeColor = Color.White;
            showResultBtn.Location = new Point(41, 856);
            showResultBtn.Name = "showResultBtn";
            showResultBtn.Rounded = false;
            showResultBtn.Size = new Size(190, 36);
            showResultBtn.TabIndex = 34;
            showResultBtn.Text = "Mostra cartella risultati";
            showResultBtn.TextColor = Color.White;
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Font = new Font("Segoe UI", 13F);
            labelMessage.ForeColor = Color.WhiteSmoke;
            labelMessage.Location = new Point(12, 9);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(99, 25);
            labelMessage.TabIndex = 12;
            labelMessage.Text = "Messaggio";
            // 
            // ProcessingEndDlg
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(628, 236);
            ControlBox = false;
            Controls.Add(nightPanel2);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProcessingEndDlg";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ProcessingEndDlg";
            nightPanel2.ResumeLayout(false);
            nightPanel2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
