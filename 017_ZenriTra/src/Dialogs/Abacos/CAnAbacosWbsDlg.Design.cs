/*
 * Lays out the WBS dialog: a button and label for choosing a template, a Subtract check box, two
 * labels for the cell's data and dimensions, and Ok and Cancel buttons. Each of those two buttons
 * carries a DialogResult, so a modal form closes with OK or Cancel once the click handlers have
 * run.
 */
using System;

namespace ZenriTra.Dialogs.Abacos
{
    partial class CAnAbacosWbsDlg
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
            // Disposes the designer container only when one exists and only on an explicit
            // Dispose.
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
            this.BtnWbs = new System.Windows.Forms.Button();
            this.LblWbs = new System.Windows.Forms.Label();
            this.CkSubtract = new System.Windows.Forms.CheckBox();
            this.BtnOk = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.LblData = new System.Windows.Forms.Label();
            this.LblExt = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // BtnWbs
            // 
            this.BtnWbs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnWbs.Location = new System.Drawing.Point(25, 35);
            this.BtnWbs.Name = "BtnWbs";
            this.BtnWbs.Size = new System.Drawing.Size(76, 34);
            this.BtnWbs.TabIndex = 0;
            this.BtnWbs.Text = "Wbs >>";
            this.BtnWbs.UseVisualStyleBackColor = true;
            this.BtnWbs.Click += new System.EventHandler(this.BtnWbs_Click);
            // 
            // LblWbs
            // 
            this.LblWbs.AutoSize = true;
            this.LblWbs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblWbs.Location = new System.Drawing.Point(107, 42);
            this.LblWbs.Name = "LblWbs";
            this.LblWbs.Size = new System.Drawing.Size(21, 20);
            this.LblWbs.TabIndex = 1;
            this.LblWbs.Text = "...";
            // 
            // CkSubtract
            // 
            this.CkSubtract.AutoSize = true;
            this.CkSubtract.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CkSubtract.Location = new System.Drawing.Point(25, 87);
            this.CkSubtract.Name = "CkSubtract";
            this.CkSubtract.Size = new System.Drawing.Size(89, 24);
            this.CkSubtract.TabIndex = 2;
            this.CkSubtract.Text = "Subtract";
            this.CkSubtract.UseVisualStyleBackColor = true;
            this.CkSubtract.CheckedChanged += new System.EventHandler(this.CkSubtract_CheckedChanged);
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnOk.Location = new System.Drawing.Point(596, 402);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(93, 36);
            this.BtnOk.TabIndex = 3;
            this.BtnOk.Text = "Ok";
            this.BtnOk.UseVisualStyleBackColor = true;
            this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnCancel.Location = new System.Drawing.Point(695, 402);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(93, 36);
            this.BtnCancel.TabIndex = 4;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.UseVisualStyleBackColor = true;
            // 
            // LblData
            // 
            this.LblData.AutoSize = true;
            this.LblData.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblData.Location = new System.Drawing.Point(592, 9);
            this.LblData.Name = "LblData";
            this.LblData.Size = new System.Drawing.Size(17, 16);
            this.LblData.TabIndex = 5;
            this.LblData.Text = "...";
            // 
            // LblExt
            // 
            this.LblExt.AutoSize = true;
            this.LblExt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblExt.Location = new System.Drawing.Point(592, 35);
            this.LblExt.Name = "LblExt";
            this.LblExt.Size = new System.Drawing.Size(17, 16);
            this.LblExt.TabIndex = 6;
            this.LblExt.Text = "...";
            // 
            // CAnAbacosWbsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.LblExt);
            this.Controls.Add(this.LblData);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.CkSubtract);
            this.Controls.Add(this.LblWbs);
            this.Controls.Add(this.BtnWbs);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnAbacosWbsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Melbelix - Abacos | Wbs Manager";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Opens the template picker; LblWbs beside it shows the chosen name.
        /// </summary>
        private System.Windows.Forms.Button BtnWbs;
        private System.Windows.Forms.Label LblWbs;
        private System.Windows.Forms.CheckBox CkSubtract;
        /// <summary>
        /// Its DialogResult closes the form after BtnOk_Click has copied the edits into the cell.
        /// </summary>
        private System.Windows.Forms.Button BtnOk;
        private System.Windows.Forms.Button BtnCancel;
        /// <summary>
        /// Both labels show "..." until the constructor fills them; LblExt keeps it when the cell
        /// has no "ext" data.
        /// </summary>
        private System.Windows.Forms.Label LblData;
        private System.Windows.Forms.Label LblExt;
    }
}
