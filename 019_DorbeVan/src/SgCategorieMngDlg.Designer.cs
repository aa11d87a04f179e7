using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorbeVan
{
    partial class SgCategorieMngDlg : SgBaseDlg
    {
        #region Variabili di classe

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ListView m_cLwCategories;
        private Label label1;
        private LinkLabel m_cLnkNewCategory;
        private Button m_cBtnAnnulla;
        private ColumnHeader columnHeader1;
        private LinkLabel m_cLnkRemoveTbl;
        private LinkLabel m_cLnkModifyTbl;
        private GroupBox groupBox1;
        private LinkLabel m_cLnkAddRecord;
        private Label label2;
        private Label m_cLblPathToDB;
        private SgFormMngr m_cFormMng = new SgFormMngr();
        private LinkLabel m_cLnkImport;
        private OpenFileDialog m_cImportDBStructure;

        #endregion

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

        #region Win Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cLwCategories = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cLnkNewCategory = new System.Windows.Forms.LinkLabel();
            this.m_cBtnAnnulla = new System.Windows.Forms.Button();
            this.m_cLnkRemoveTbl = new System.Windows.Forms.LinkLabel();
            this.m_cLnkModifyTbl = new System.Windows.Forms.LinkLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cLnkImport = new System.Windows.Forms.LinkLabel();
            this.m_cLnkAddRecord = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cLblPathToDB = new System.Windows.Forms.Label();
            this.m_cImportDBStructure = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cLwCategories
            // 
            this.m_cLwCategories.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cLwCategories.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_cLwCategories.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLwCategories.Location = new System.Drawing.Point(14, 65);
            this.m_cLwCategories.Name = "m_cLwCategories";
            this.m_cLwCategories.Size = new System.Drawing.Size(177, 220);
            this.m_cLwCategories.TabIndex = 1;
            this.m_cLwCategories.UseCompatibleStateImageBehavior = false;
            this.m_cLwCategories.View = System.Windows.Forms.View.Details;
            this.m_cLwCategories.ItemActivate += new System.EventHandler(this.m_cLwCategories_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Nome Categoria";
            this.columnHeader1.Width = 172;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Lucida Sans Unicode", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(9, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Elenco Categorie";
            // 
            // m_cLnkNewCategory
            // 
            this.m_cLnkNewCategory.ActiveLinkColor = System.Drawing.Color.Black;
            this.m_cLnkNewCategory.AutoSize = true;
            this.m_cLnkNewCategory.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLnkNewCategory.LinkColor = System.Drawing.Color.DimGray;
            this.m_cLnkNewCategory.Location = new System.Drawing.Point(7, 50);
            this.m_cLnkNewCategory.Name = "m_cLnkNewCategory";
            this.m_cLnkNewCategory.Size = new System.Drawing.Size(135, 15);
            this.m_cLnkNewCategory.TabIndex = 2;
            this.m_cLnkNewCategory.TabStop = true;
            this.m_cLnkNewCategory.Text = "[+] Nuova Categoria";
            this.m_cLnkNewCategory.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLnkNewCategory_LinkClicked);
            // 
            // m_cBtnAnnulla
            // 
            this.m_cBtnAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cBtnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cBtnAnnulla.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cBtnAnnulla.Location = new System.Drawing.Point(259, 403);
            this.m_cBtnAnnulla.Name = "m_cBtnAnnulla";
            this.m_cBtnAnnulla.Size = new System.Drawing.Size(142, 29);
            this.m_cBtnAnnulla.TabIndex = 6;
            this.m_cBtnAnnulla.Text = "Chiudi finestra";
            this.m_cBtnAnnulla.UseVisualStyleBackColor = true;
            this.m_cBtnAnnulla.Click += new System.EventHandler(this.m_cBtnAnnulla_Click);
            // 
            // m_cLnkRemoveTbl
            // 
            this.m_cLnkRemoveTbl.ActiveLinkColor = System.Drawing.Color.Black;
            this.m_cLnkRemoveTbl.AutoSize = true;
            this.m_cLnkRemoveTbl.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLnkRemoveTbl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_cLnkRemoveTbl.LinkColor = System.Drawing.Color.DimGray;
            this.m_cLnkRemoveTbl.Location = new System.Drawing.Point(7, 82);
            this.m_cLnkRemoveTbl.Name = "m_cLnkRemoveTbl";
            this.m_cLnkRemoveTbl.Size = new System.Drawing.Size(144, 15);
            this.m_cLnkRemoveTbl.TabIndex = 3;
            this.m_cLnkRemoveTbl.TabStop = true;
            this.m_cLnkRemoveTbl.Text = "[-] Rimuovi Categoria";
            this.m_cLnkRemoveTbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLnkRemoveTbl_LinkClicked);
            // 
            // m_cLnkModifyTbl
            // 
            this.m_cLnkModifyTbl.ActiveLinkColor = System.Drawing.Color.Black;
            this.m_cLnkModifyTbl.AutoSize = true;
            this.m_cLnkModifyTbl.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLnkModifyTbl.LinkColor = System.Drawing.Color.DimGray;
            this.m_cLnkModifyTbl.Location = new System.Drawing.Point(7, 115);
            this.m_cLnkModifyTbl.Name = "m_cLnkModifyTbl";
            this.m_cLnkModifyTbl.Size = new System.Drawing.Size(125, 15);
            this.m_cLnkModifyTbl.TabIndex = 4;
            this.m_cLnkModifyTbl.TabStop = true;
            this.m_cLnkModifyTbl.Text = "Modifica Categoria";
            this.m_cLnkModifyTbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLnkModifyTbl_LinkClicked);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.m_cLnkImport);
            this.groupBox1.Controls.Add(this.m_cLnkAddRecord);
            this.groupBox1.Controls.Add(this.m_cLnkModifyTbl);
            this.groupBox1.Controls.Add(this.m_cLnkRemoveTbl);
            this.groupBox1.Controls.Add(this.m_cLnkNewCategory);
            this.groupBox1.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(211, 54);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(190, 231);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Operazioni";
            // 
            // m_cLnkImport
            // 
            this.m_cLnkImport.ActiveLinkColor = System.Drawing.Color.Black;
            this.m_cLnkImport.AutoSize = true;
            this.m_cLnkImport.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLnkImport.LinkColor = System.Drawing.Color.DimGray;
            this.m_cLnkImport.Location = new System.Drawing.Point(6, 147);
            this.m_cLnkImport.Name = "m_cLnkImport";
            this.m_cLnkImport.Size = new System.Drawing.Size(142, 15);
            this.m_cLnkImport.TabIndex = 6;
            this.m_cLnkImport.TabStop = true;
            this.m_cLnkImport.Text = "[+] Importa struttura";
            this.m_cLnkImport.Visible = false;
            this.m_cLnkImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // m_cLnkAddRecord
            // 
            this.m_cLnkAddRecord.ActiveLinkColor = System.Drawing.Color.Black;
            this.m_cLnkAddRecord.AutoSize = true;
            this.m_cLnkAddRecord.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLnkAddRecord.LinkColor = System.Drawing.Color.DimGray;
            this.m_cLnkAddRecord.Location = new System.Drawing.Point(7, 201);
            this.m_cLnkAddRecord.Name = "m_cLnkAddRecord";
            this.m_cLnkAddRecord.Size = new System.Drawing.Size(136, 15);
            this.m_cLnkAddRecord.TabIndex = 5;
            this.m_cLnkAddRecord.TabStop = true;
            this.m_cLnkAddRecord.Text = "[+] Aggiungi Record";
            this.m_cLnkAddRecord.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLnkAddRecord_LinkClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(10, 322);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(128, 15);
            this.label2.TabIndex = 11;
            this.label2.Text = "Percorso Database:";
            // 
            // m_cLblPathToDB
            // 
            this.m_cLblPathToDB.AutoSize = true;
            this.m_cLblPathToDB.Font = new System.Drawing.Font("Lucida Sans Unicode", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLblPathToDB.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.m_cLblPathToDB.Location = new System.Drawing.Point(10, 344);
            this.m_cLblPathToDB.Name = "m_cLblPathToDB";
            this.m_cLblPathToDB.Size = new System.Drawing.Size(16, 14);
            this.m_cLblPathToDB.TabIndex = 12;
            this.m_cLblPathToDB.Text = "...";
            // 
            // m_cImportDBStructure
            // 
            this.m_cImportDBStructure.DefaultExt = "db3";
            this.m_cImportDBStructure.Filter = "File di testo|*.txt;*.ini;*.dat;*.sql|Tutti i file|*.*";
            this.m_cImportDBStructure.ShowHelp = true;
            this.m_cImportDBStructure.SupportMultiDottedExtensions = true;
            this.m_cImportDBStructure.Title = "Importa struttura Database";
            // 
            // SgCategorieMngDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(415, 445);
            this.Controls.Add(this.m_cLblPathToDB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_cBtnAnnulla);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cLwCategories);
            this.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SgCategorieMngDlg";
            this.Text = "Elenco Categorie";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SgCategorieMngDlg_FormClosed);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
