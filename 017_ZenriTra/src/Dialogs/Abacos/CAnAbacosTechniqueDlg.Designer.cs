using System;

namespace ZenriTra.Dialogs.Abacos
{
    partial class CAnAbacosTechniqueDlg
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
            this.BtnTechnique = new System.Windows.Forms.Button();
            this.BtnOK = new System.Windows.Forms.Button();
            this.DataGridCtrl = new System.Windows.Forms.DataGridView();
            this.BtnProcess = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridCtrl)).BeginInit();
            this.SuspendLayout();
            // 
            // BtnTechnique
            // 
            this.BtnTechnique.Location = new System.Drawing.Point(13, 13);
            this.BtnTechnique.Name = "BtnTechnique";
            this.BtnTechnique.Size = new System.Drawing.Size(75, 23);
            this.BtnTechnique.TabIndex = 0;
            this.BtnTechnique.Text = "Load";
            this.BtnTechnique.UseVisualStyleBackColor = true;
            this.BtnTechnique.Click += new System.EventHandler(this.BtnTechnique_Click);
            // 
            // BtnOK
            // 
            this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnOK.Location = new System.Drawing.Point(698, 366);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(91, 31);
            this.BtnOK.TabIndex = 2;
            this.BtnOK.Text = "Close";
            this.BtnOK.UseVisualStyleBackColor = true;
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // DataGridCtrl
            // 
            this.DataGridCtrl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridCtrl.Location = new System.Drawing.Point(13, 42);
            this.DataGridCtrl.Name = "DataGridCtrl";
            this.DataGridCtrl.Size = new System.Drawing.Size(776, 309);
            this.DataGridCtrl.TabIndex = 5;
            this.DataGridCtrl.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridCtrl_CellContentClick);
            // 
            // BtnProcess
            // 
            this.BtnProcess.Location = new System.Drawing.Point(94, 13);
            this.BtnProcess.Name = "BtnProcess";
            this.BtnProcess.Size = new System.Drawing.Size(75, 23);
            this.BtnProcess.TabIndex = 6;
            this.BtnProcess.Text = "Process";
            this.BtnProcess.UseVisualStyleBackColor = true;
            this.BtnProcess.Click += new System.EventHandler(this.BtnProcess_Click);
            // 
            // CAnAbacosTechniqueDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(803, 409);
            this.ControlBox = false;
            this.Controls.Add(this.BtnProcess);
            this.Controls.Add(this.DataGridCtrl);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.BtnTechnique);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnAbacosTechniqueDlg";
            this.Text = "Abacos - Technique";
            ((System.ComponentModel.ISupportInitialize)(this.DataGridCtrl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button BtnTechnique;
        private System.Windows.Forms.Button BtnOK;
        private System.Windows.Forms.DataGridView DataGridCtrl;
        private System.Windows.Forms.Button BtnProcess;
    }
}
