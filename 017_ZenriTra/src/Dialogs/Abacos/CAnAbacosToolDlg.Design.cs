/*
 * Lays out the tools window: a tree view under a "+" button and a Close button. Its double-click,
 * button click and Shown events are wired to handlers in the other part of the class.
 */
using System;

namespace ZenriTra.Dialogs.Abacos
{
    partial class CAnAbacosToolDlg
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
            // Dispose, not from a finalizer.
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
            this.AbacTreeCtl = new System.Windows.Forms.TreeView();
            this.BtnClose = new System.Windows.Forms.Button();
            this.BtnAddAbac = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AbacTreeCtl
            // 
            this.AbacTreeCtl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AbacTreeCtl.Location = new System.Drawing.Point(12, 53);
            this.AbacTreeCtl.Name = "AbacTreeCtl";
            this.AbacTreeCtl.Size = new System.Drawing.Size(154, 347);
            this.AbacTreeCtl.TabIndex = 0;
            this.AbacTreeCtl.DoubleClick += new System.EventHandler(this.AbacTreeCtl_DoubleClick);
            // 
            // BtnClose
            // 
            this.BtnClose.Location = new System.Drawing.Point(128, 2);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Size = new System.Drawing.Size(47, 23);
            this.BtnClose.TabIndex = 1;
            this.BtnClose.Text = "Close";
            this.BtnClose.UseVisualStyleBackColor = true;
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // BtnAddAbac
            // 
            this.BtnAddAbac.Location = new System.Drawing.Point(12, 2);
            this.BtnAddAbac.Name = "BtnAddAbac";
            this.BtnAddAbac.Size = new System.Drawing.Size(33, 23);
            this.BtnAddAbac.TabIndex = 2;
            this.BtnAddAbac.Text = "+";
            this.BtnAddAbac.UseVisualStyleBackColor = true;
            this.BtnAddAbac.Click += new System.EventHandler(this.BtnAddAbac_Click);
            // 
            // CAnAbacosToolDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(178, 412);
            this.ControlBox = false;
            this.Controls.Add(this.BtnAddAbac);
            this.Controls.Add(this.BtnClose);
            this.Controls.Add(this.AbacTreeCtl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnAbacosToolDlg";
            this.Text = "Abacos - Tools";
            this.Shown += new System.EventHandler(this.CAnAbacosToolDlg_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Anchored to all four edges, so it grows and shrinks with the sizable tool window.
        /// </summary>
        private System.Windows.Forms.TreeView AbacTreeCtl;
        private System.Windows.Forms.Button BtnClose;
        private System.Windows.Forms.Button BtnAddAbac;
    }
}
