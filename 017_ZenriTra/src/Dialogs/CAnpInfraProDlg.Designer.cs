#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace ZenriTra.Dialogs
{
    public partial class CAnpInfraProDlg
    {
        #region Members

        private IContainer components;

        private Label label1;
        private DataGridView m_ListFolder;
        private Label label2;
        private Label m_lblOutInfoPath;
        private Label m_lblOutFolder;
        private NumericUpDown m_cSelImage;
        private Button m_btnClose;
        private Button m_btnSelectSource;
        private Label label7;
        private ImageList m_cImgList;
        private DataGridViewTextBoxColumn m_csFolder;
        private DataGridViewImageColumn m_cDelete;
        private DataGridViewImageColumn m_cUp;
        private DataGridViewImageColumn m_cDown;
        private Button m_btnProcessImage;
        private Label label3;

        #endregion

        #region Private

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(CAnpInfraProDlg));
            label1 = new System.Windows.Forms.Label();
            m_ListFolder = new System.Windows.Forms.DataGridView();
            this.m_csFolder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_cDelete = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_cUp = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_cDown = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_cImgList = new System.Windows.Forms.ImageList(this.components);
            label2 = new System.Windows.Forms.Label();
            m_lblOutInfoPath = new System.Windows.Forms.Label();
            m_lblOutFolder = new System.Windows.Forms.Label();
            m_cSelImage = new System.Windows.Forms.NumericUpDown();
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_btnSelectSource = new System.Windows.Forms.Button();
            label7 = new System.Windows.Forms.Label();
            this.m_btnProcessImage = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(m_ListFolder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_cSelImage)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))),
                ((int)(((byte)(204)))));
            label1.Location = new System.Drawing.Point(12, 30);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(197, 20);
            label1.TabIndex = 9;
            label1.Text = "Select source image folder";
            // 
            // m_ListFolder
            // 
            m_ListFolder.AllowUserToAddRows = false;
            m_ListFolder.AllowUserToDeleteRows = false;
            m_ListFolder.BackgroundColor = System.Drawing.Color.White;
            m_ListFolder.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_csFolder,
            this.m_cDelete,
            this.m_cUp,
            this.m_cDown});
            m_ListFolder.Location = new System.Drawing.Point(16, 88);
            m_ListFolder.MultiSelect = false;
            m_ListFolder.Name = "m_ListFolder";
            m_ListFolder.ReadOnly = true;
            m_ListFolder.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            m_ListFolder.Size = new System.Drawing.Size(448, 236);
            m_ListFolder.TabIndex = 4;
            m_ListFolder.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_ListFolder_CellClick);
            m_ListFolder.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_ListFolder_DragDrop);
            m_ListFolder.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_ListFolder_DragEnter);
            m_ListFolder.DragOver += new System.Windows.Forms.DragEventHandler(this.m_ListFolder_DragOver);
            // 
            // m_csFolder
            // 
            this.m_csFolder.HeaderText = "Folder";
            this.m_csFolder.Name = "m_csFolder";
            this.m_csFolder.ReadOnly = true;
            // 
            // m_cDelete
            // 
            this.m_cDelete.HeaderText = "Delete";
            this.m_cDelete.Image = ((System.Drawing.Image)(AnpCustomResource.imgDelete));
            this.m_cDelete.Name = "m_cDelete";
            this.m_cDelete.ReadOnly = true;
            // 
            // m_cUp
            // 
            this.m_cUp.HeaderText = "Up";
            this.m_cUp.Image = ((System.Drawing.Image)(AnpCustomResource.imgUp));
            this.m_cUp.Name = "m_cUp";
            this.m_cUp.ReadOnly = true;
            // 
            // m_cDown
            // 
            this.m_cDown.HeaderText = "Down";
            this.m_cDown.Image = ((System.Drawing.Image)(AnpCustomResource.imgUp));
            this.m_cDown.Name = "m_cDown";
            this.m_cDown.ReadOnly = true;
            // 
            // m_cImgList
            // 
            this.m_cImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_cImgList.ImageStream")));
            this.m_cImgList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_cImgList.Images.SetKeyName(0, "imgOpenFoto.png");
            this.m_cImgList.Images.SetKeyName(1, "imgDelete.png");
            this.m_cImgList.Images.SetKeyName(2, "imgDown.png");
            this.m_cImgList.Images.SetKeyName(3, "imgUp.png");
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))),
                ((int)(((byte)(204)))));
            label2.Location = new System.Drawing.Point(12, 61);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(104, 20);
            label2.TabIndex = 12;
            label2.Text = "Folder priority";
            // 
            // m_lblOutInfoPath
            // 
            m_lblOutInfoPath.AutoSize = true;
            m_lblOutInfoPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_lblOutInfoPath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))),
                ((int)(((byte)(204)))));
            m_lblOutInfoPath.Location = new System.Drawing.Point(12, 337);
            m_lblOutInfoPath.Name = "m_lblOutInfoPath";
            m_lblOutInfoPath.Size = new System.Drawing.Size(149, 20);
            m_lblOutInfoPath.TabIndex = 16;
            m_lblOutInfoPath.Text = "Output image folder";
            m_lblOutInfoPath.Visible = false;
            // 
            // m_lblOutFolder
            // 
            m_lblOutFolder.AutoSize = true;
            m_lblOutFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_lblOutFolder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))),
                ((int)(((byte)(204)))));
            m_lblOutFolder.Location = new System.Drawing.Point(12, 368);
            m_lblOutFolder.Name = "m_lblOutFolder";
            m_lblOutFolder.Size = new System.Drawing.Size(0, 20);
            m_lblOutFolder.TabIndex = 17;
            // 
            // m_cSelImage
            // 
            m_cSelImage.Location = new System.Drawing.Point(880, 90);
            m_cSelImage.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            m_cSelImage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            m_cSelImage.Name = "m_cSelImage";
            m_cSelImage.RightToLeft = System.Windows.Forms.RightToLeft.No;
            m_cSelImage.Size = new System.Drawing.Size(43, 20);
            m_cSelImage.TabIndex = 2;
            m_cSelImage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            m_cSelImage.Visible = false;
            m_cSelImage.ValueChanged += new System.EventHandler(this.m_cSelImage_ValueChanged);
            // 
            // m_btnClose
            // 
            this.m_btnClose.Location = new System.Drawing.Point(390, 508);
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Size = new System.Drawing.Size(75, 23);
            this.m_btnClose.TabIndex = 22;
            this.m_btnClose.Text = "Close";
            this.m_btnClose.UseVisualStyleBackColor = true;
            this.m_btnClose.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_btnSelectSource
            // 
            this.m_btnSelectSource.Image = ((System.Drawing.Image)(AnpCustomResource.imgSelFolder));
            this.m_btnSelectSource.Location = new System.Drawing.Point(261, 12);
            this.m_btnSelectSource.Name = "m_btnSelectSource";
            this.m_btnSelectSource.Size = new System.Drawing.Size(64, 64);
            this.m_btnSelectSource.TabIndex = 51;
            this.m_btnSelectSource.UseVisualStyleBackColor = true;
            this.m_btnSelectSource.Click += new System.EventHandler(this.m_btnSelectSource_Click);
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))),
                ((int)(((byte)(204)))));
            label7.Location = new System.Drawing.Point(12, 403);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(172, 20);
            label7.TabIndex = 53;
            label7.Text = "Start image processing";
            // 
            // m_btnProcessImage
            // 
            this.m_btnProcessImage.Image = ((System.Drawing.Image)(AnpCustomResource.imgProcess));
            this.m_btnProcessImage.Location = new System.Drawing.Point(16, 426);
            this.m_btnProcessImage.Name = "m_btnProcessImage";
            this.m_btnProcessImage.Size = new System.Drawing.Size(64, 64);
            this.m_btnProcessImage.TabIndex = 52;
            this.m_btnProcessImage.UseVisualStyleBackColor = true;
            this.m_btnProcessImage.Click += new System.EventHandler(this.m_btnProcessImage_Click);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))),
                ((int)(((byte)(204)))));
            label3.Location = new System.Drawing.Point(16, 493);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(368, 20);
            label3.TabIndex = 54;
            label3.Text = "Save the dwg for later use to import the orthophoto";
            // 
            // CAnpInfraProDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.ClientSize = new System.Drawing.Size(477, 543);
            this.Controls.Add(label3);
            this.Controls.Add(label7);
            this.Controls.Add(this.m_btnProcessImage);
            this.Controls.Add(this.m_btnSelectSource);
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(m_cSelImage);
            this.Controls.Add(m_lblOutFolder);
            this.Controls.Add(m_lblOutInfoPath);
            this.Controls.Add(label2);
            this.Controls.Add(m_ListFolder);
            this.Controls.Add(label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InfraPro V.: 1.1";
            this.Load += new System.EventHandler(this.CAnpInfraProDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(m_ListFolder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_cSelImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion
    }
}
