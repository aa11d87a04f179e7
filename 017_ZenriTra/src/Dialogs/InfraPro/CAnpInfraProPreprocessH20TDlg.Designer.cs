namespace ZenriTra.Dialogs.InfraPro;

public partial class CAnpInfraProPreprocessH20TDlg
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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(CAnpInfraProPreprocessH20TDlg));
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnSnapShot = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.m_cTxtFolderIn = new System.Windows.Forms.TextBox();
            this.m_cTxtFolderOut = new System.Windows.Forms.TextBox();
            this.m_cBtnProcess = new System.Windows.Forms.Button();
            this.m_cFilesCount = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            this.m_btnOk.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnOk.Location = new global::System.Drawing.Point(819, 465);
            this.m_btnOk.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new global::System.Drawing.Size(88, 45);
            this.m_btnOk.TabIndex = 3;
            this.m_btnOk.Text = "Close";
            this.m_btnOk.UseVisualStyleBackColor = true;
            // 
            // m_btnSnapShot
            // 
            this.m_btnSnapShot.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnSnapShot.Location = new global::System.Drawing.Point(14, 14);
            this.m_btnSnapShot.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnSnapShot.Name = "m_btnSnapShot";
            this.m_btnSnapShot.Size = new global::System.Drawing.Size(146, 45);
            this.m_btnSnapShot.TabIndex = 5;
            this.m_btnSnapShot.Text = "Folder In";
            this.m_btnSnapShot.UseVisualStyleBackColor = true;
            this.m_btnSnapShot.Click += new global::System.EventHandler(this.m_btnSnapShot_Click);
            // 
            // button1
            // 
            this.button1.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new global::System.Drawing.Point(14, 73);
            this.button1.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button1.Name = "button1";
            this.button1.Size = new global::System.Drawing.Size(146, 45);
            this.button1.TabIndex = 6;
            this.button1.Text = "Folder Out";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new global::System.EventHandler(this.button1_Click);
            // 
            // m_cTxtFolderIn
            // 
            this.m_cTxtFolderIn.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cTxtFolderIn.Location = new global::System.Drawing.Point(167, 23);
            this.m_cTxtFolderIn.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_cTxtFolderIn.Name = "m_cTxtFolderIn";
            this.m_cTxtFolderIn.Size = new global::System.Drawing.Size(585, 26);
            this.m_cTxtFolderIn.TabIndex = 7;
            // 
            // m_cTxtFolderOut
            // 
            this.m_cTxtFolderOut.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cTxtFolderOut.Location = new global::System.Drawing.Point(167, 78);
            this.m_cTxtFolderOut.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_cTxtFolderOut.Name = "m_cTxtFolderOut";
            this.m_cTxtFolderOut.Size = new global::System.Drawing.Size(585, 26);
            this.m_cTxtFolderOut.TabIndex = 8;
            // 
            // m_cBtnProcess
            // 
            this.m_cBtnProcess.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cBtnProcess.ForeColor = global::System.Drawing.Color.Green;
            this.m_cBtnProcess.Location = new global::System.Drawing.Point(760, 77);
            this.m_cBtnProcess.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_cBtnProcess.Name = "m_cBtnProcess";
            this.m_cBtnProcess.Size = new global::System.Drawing.Size(147, 32);
            this.m_cBtnProcess.TabIndex = 9;
            this.m_cBtnProcess.Text = "Process";
            this.m_cBtnProcess.UseVisualStyleBackColor = true;
            this.m_cBtnProcess.Click += new global::System.EventHandler(this.m_cBtnProcess_Click);
            // 
            // m_cFilesCount
            // 
            this.m_cFilesCount.AutoSize = true;
            this.m_cFilesCount.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cFilesCount.Location = new global::System.Drawing.Point(760, 27);
            this.m_cFilesCount.Margin = new global::System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_cFilesCount.Name = "m_cFilesCount";
            this.m_cFilesCount.Size = new global::System.Drawing.Size(21, 20);
            this.m_cFilesCount.TabIndex = 10;
            this.m_cFilesCount.Text = "...";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new global::System.Drawing.Point(115, 125);
            this.pictureBox1.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new global::System.Drawing.Size(664, 385);
            this.pictureBox1.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // CAnpInfraProPreprocessH20TDlg
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(920, 524);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_cFilesCount);
            this.Controls.Add(this.m_cBtnProcess);
            this.Controls.Add(this.m_cTxtFolderOut);
            this.Controls.Add(this.m_cTxtFolderIn);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.m_btnSnapShot);
            this.Controls.Add(this.m_btnOk);
            this.Margin = new global::System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProPreprocessH20TDlg";
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InfraPro - Thermal Preprocessor";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Button m_btnOk;
    private System.Windows.Forms.Button m_btnSnapShot;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.TextBox m_cTxtFolderIn;
    private System.Windows.Forms.TextBox m_cTxtFolderOut;
    private System.Windows.Forms.Button m_cBtnProcess;
    private System.Windows.Forms.Label m_cFilesCount;
    private System.Windows.Forms.PictureBox pictureBox1;
}
