using System;
using System.Collections.Generic;

namespace DorbeVan
{
  partial class SgCategoriaMngDlg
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
      this.m_cTxtCategoryCaption = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.m_cTxtTblName = new System.Windows.Forms.TextBox();
      this.m_cLwFields = new System.Windows.Forms.ListView();
      this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.columnHeader8 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.m_cBtnAnnulla = new System.Windows.Forms.Button();
      this.m_cBtnOK = new System.Windows.Forms.Button();
      this.m_cLnkNewField = new System.Windows.Forms.LinkLabel();
      this.m_cLwTipologies = new System.Windows.Forms.ListView();
      this.columnHeader6 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.columnHeader7 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.m_cLnkNewTipology = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // m_cTxtCategoryCaption
      // 
      this.m_cTxtCategoryCaption.AutoSize = true;
      this.m_cTxtCategoryCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_cTxtCategoryCaption.Location = new System.Drawing.Point(12, 9);
      this.m_cTxtCategoryCaption.Name = "m_cTxtCategoryCaption";
      this.m_cTxtCategoryCaption.Size = new System.Drawing.Size(150, 24);
      this.m_cTxtCategoryCaption.TabIndex = 0;
      this.m_cTxtCategoryCaption.Text = "Nuova Categoria";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.Location = new System.Drawing.Point(16, 45);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(39, 13);
      this.label2.TabIndex = 1;
      this.label2.Text = "Nome";
      // 
      // m_cTxtTblName
      // 
      this.m_cTxtTblName.Location = new System.Drawing.Point(67, 42);
      this.m_cTxtTblName.Name = "m_cTxtTblName";
      this.m_cTxtTblName.Size = new System.Drawing.Size(343, 20);
      this.m_cTxtTblName.TabIndex = 1;
      this.m_cTxtTblName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_cTxtTblName_KeyPress);
      // 
      // m_cLwFields
      // 
      this.m_cLwFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader8});
      this.m_cLwFields.FullRowSelect = true;
      this.m_cLwFields.Location = new System.Drawing.Point(20, 97);
      this.m_cLwFields.MultiSelect = false;
      this.m_cLwFields.Name = "m_cLwFields";
      this.m_cLwFields.Size = new System.Drawing.Size(391, 177);
      this.m_cLwFields.TabIndex = 5;
      this.m_cLwFields.UseCompatibleStateImageBehavior = false;
      this.m_cLwFields.View = System.Windows.Forms.View.Details;
      this.m_cLwFields.ItemActivate += new System.EventHandler(this.m_cLwFields_ItemActivate);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Nome";
      this.columnHeader1.Width = 58;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Visibile";
      this.columnHeader2.Width = 59;
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "Scrivibile";
      this.columnHeader3.Width = 73;
      // 
      // columnHeader4
      // 
      this.columnHeader4.Text = "Obbligatorio";
      this.columnHeader4.Width = 75;
      // 
      // columnHeader5
      // 
      this.columnHeader5.Text = "Tipo";
      this.columnHeader5.Width = 48;
      // 
      // columnHeader8
      // 
      this.columnHeader8.Text = "Lunghezza";
      this.columnHeader8.Width = 74;
      // 
      // m_cBtnAnnulla
      // 
      this.m_cBtnAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_cBtnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cBtnAnnulla.Location = new System.Drawing.Point(323, 459);
      this.m_cBtnAnnulla.Name = "m_cBtnAnnulla";
      this.m_cBtnAnnulla.Size = new System.Drawing.Size(88, 25);
      this.m_cBtnAnnulla.TabIndex = 7;
      this.m_cBtnAnnulla.Text = "Annulla";
      this.m_cBtnAnnulla.UseVisualStyleBackColor = true;
      // 
      // m_cBtnOK
      // 
      this.m_cBtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_cBtnOK.Location = new System.Drawing.Point(229, 459);
      this.m_cBtnOK.Name = "m_cBtnOK";
      this.m_cBtnOK.Size = new System.Drawing.Size(88, 25);
      this.m_cBtnOK.TabIndex = 6;
      this.m_cBtnOK.Text = "OK";
      this.m_cBtnOK.UseVisualStyleBackColor = true;
      this.m_cBtnOK.Click += new System.EventHandler(this.m_cBtnOK_Click);
      // 
      // m_cLnkNewField
      // 
      this.m_cLnkNewField.AutoSize = true;
      this.m_cLnkNewField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_cLnkNewField.Location = new System.Drawing.Point(17, 79);
      this.m_cLnkNewField.Name = "m_cLnkNewField";
      this.m_cLnkNewField.Size = new System.Drawing.Size(105, 13);
      this.m_cLnkNewField.TabIndex = 4;
      this.m_cLnkNewField.TabStop = true;
      this.m_cLnkNewField.Text = "[+] Nuovo Campo";
      this.m_cLnkNewField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLnkNewField_LinkClicked);
      // 
      // m_cLwTipologies
      // 
      this.m_cLwTipologies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7});
      this.m_cLwTipologies.FullRowSelect = true;
      this.m_cLwTipologies.Location = new System.Drawing.Point(19, 309);
      this.m_cLwTipologies.MultiSelect = false;
      this.m_cLwTipologies.Name = "m_cLwTipologies";
      this.m_cLwTipologies.Size = new System.Drawing.Size(391, 133);
      this.m_cLwTipologies.TabIndex = 3;
      this.m_cLwTipologies.UseCompatibleStateImageBehavior = false;
      this.m_cLwTipologies.View = System.Windows.Forms.View.Details;
      this.m_cLwTipologies.ItemActivate += new System.EventHandler(this.m_cLwTipologies_ItemActivate);
      // 
      // columnHeader6
      // 
      this.columnHeader6.Text = "Nome";
      this.columnHeader6.Width = 128;
      // 
      // columnHeader7
      // 
      this.columnHeader7.Text = "Descrizione";
      this.columnHeader7.Width = 252;
      // 
      // m_cLnkNewTipology
      // 
      this.m_cLnkNewTipology.AutoSize = true;
      this.m_cLnkNewTipology.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_cLnkNewTipology.Location = new System.Drawing.Point(16, 291);
      this.m_cLnkNewTipology.Name = "m_cLnkNewTipology";
      this.m_cLnkNewTipology.Size = new System.Drawing.Size(105, 13);
      this.m_cLnkNewTipology.TabIndex = 2;
      this.m_cLnkNewTipology.TabStop = true;
      this.m_cLnkNewTipology.Text = "[+] Nuovo blocco";
      this.m_cLnkNewTipology.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLnkNewTipology_LinkClicked);
      // 
      // SgCategoriaMngDlg
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(430, 496);
      this.Controls.Add(this.m_cLnkNewTipology);
      this.Controls.Add(this.m_cLwTipologies);
      this.Controls.Add(this.m_cLnkNewField);
      this.Controls.Add(this.m_cBtnAnnulla);
      this.Controls.Add(this.m_cBtnOK);
      this.Controls.Add(this.m_cLwFields);
      this.Controls.Add(this.m_cTxtTblName);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.m_cTxtCategoryCaption);
      this.Name = "SgCategoriaMngDlg";
      this.Text = "Nuova Categoria";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label m_cTxtCategoryCaption;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox m_cTxtTblName;
    private System.Windows.Forms.ListView m_cLwFields;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader5;
    private System.Windows.Forms.ColumnHeader columnHeader8;
    private System.Windows.Forms.Button m_cBtnAnnulla;
    private System.Windows.Forms.Button m_cBtnOK;
    private System.Windows.Forms.LinkLabel m_cLnkNewField;
    private System.Windows.Forms.ListView m_cLwTipologies;
    private System.Windows.Forms.ColumnHeader columnHeader6;
    private System.Windows.Forms.ColumnHeader columnHeader7;
    private System.Windows.Forms.LinkLabel m_cLnkNewTipology;
    private System.Windows.Forms.ColumnHeader columnHeader4;
  }
}
