namespace DorbeVan
{
    partial class SgQuerySearchDlg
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
            this.m_cFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cCmbTipologies = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cDatagridView = new System.Windows.Forms.DataGridView();
            this.label3 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cLblRows = new System.Windows.Forms.Label();
            this.m_cLblErr = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.m_cBtnSearch = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_cDatagridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cFlowPanel
            // 
            this.m_cFlowPanel.AutoScroll = true;
            this.m_cFlowPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cFlowPanel.Location = new System.Drawing.Point(6, 55);
            this.m_cFlowPanel.Name = "m_cFlowPanel";
            this.m_cFlowPanel.Size = new System.Drawing.Size(526, 285);
            this.m_cFlowPanel.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(129, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ricerca per tipologia:";
            // 
            // m_cCmbTipologies
            // 
            this.m_cCmbTipologies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cCmbTipologies.FormattingEnabled = true;
            this.m_cCmbTipologies.Location = new System.Drawing.Point(138, 14);
            this.m_cCmbTipologies.Name = "m_cCmbTipologies";
            this.m_cCmbTipologies.Size = new System.Drawing.Size(193, 21);
            this.m_cCmbTipologies.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(3, 395);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(278, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Oggetti trovati (fare click per eseguire lo zoom):";
            // 
            // m_cDatagridView
            // 
            this.m_cDatagridView.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_cDatagridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_cDatagridView.Location = new System.Drawing.Point(6, 411);
            this.m_cDatagridView.Name = "m_cDatagridView";
            this.m_cDatagridView.Size = new System.Drawing.Size(526, 167);
            this.m_cDatagridView.TabIndex = 4;
            this.m_cDatagridView.SelectionChanged += new System.EventHandler(this.m_cDatagridView_SelectionChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(261, 344);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(274, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "<> indica un valore diverso da quello selezionato/inserito";
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(404, 605);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(128, 31);
            this.button1.TabIndex = 6;
            this.button1.Text = "Chiudi finestra";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(458, 393);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Righe:";
            // 
            // m_cLblRows
            // 
            this.m_cLblRows.AutoSize = true;
            this.m_cLblRows.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLblRows.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.m_cLblRows.Location = new System.Drawing.Point(496, 387);
            this.m_cLblRows.Name = "m_cLblRows";
            this.m_cLblRows.Size = new System.Drawing.Size(19, 20);
            this.m_cLblRows.TabIndex = 8;
            this.m_cLblRows.Text = "0";
            // 
            // m_cLblErr
            // 
            this.m_cLblErr.AutoSize = true;
            this.m_cLblErr.ForeColor = System.Drawing.Color.Red;
            this.m_cLblErr.Location = new System.Drawing.Point(3, 581);
            this.m_cLblErr.Name = "m_cLblErr";
            this.m_cLblErr.Size = new System.Drawing.Size(10, 13);
            this.m_cLblErr.TabIndex = 9;
            this.m_cLblErr.Text = ".";
            this.m_cLblErr.Click += new System.EventHandler(this.m_cLblErr_Click);
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button2.ForeColor = System.Drawing.Color.Red;
            this.button2.Location = new System.Drawing.Point(337, 12);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(107, 23);
            this.button2.TabIndex = 10;
            this.button2.Text = "tutte le tipologie";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // m_cBtnSearch
            // 
            this.m_cBtnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_cBtnSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cBtnSearch.ForeColor = System.Drawing.SystemColors.Highlight;
            this.m_cBtnSearch.Image = global::DorbeVan.Properties.Resources.viewmag;
            this.m_cBtnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_cBtnSearch.Location = new System.Drawing.Point(6, 344);
            this.m_cBtnSearch.Name = "m_cBtnSearch";
            this.m_cBtnSearch.Size = new System.Drawing.Size(138, 37);
            this.m_cBtnSearch.TabIndex = 3;
            this.m_cBtnSearch.Text = "Cerca";
            this.m_cBtnSearch.UseVisualStyleBackColor = true;
            this.m_cBtnSearch.Click += new System.EventHandler(this.m_cBtnSearch_Click);
            // 
            // SgQuerySearchDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(536, 639);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.m_cLblErr);
            this.Controls.Add(this.m_cLblRows);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cDatagridView);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cCmbTipologies);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cFlowPanel);
            this.Controls.Add(this.m_cBtnSearch);
            this.Name = "SgQuerySearchDlg";
            this.Text = "Ricerca DorbeVan - Categoria:";
            this.Load += new System.EventHandler(this.SgQuerySearchDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_cDatagridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel m_cFlowPanel;
        private System.Windows.Forms.Button m_cBtnSearch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cCmbTipologies;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView m_cDatagridView;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label m_cLblRows;
        private System.Windows.Forms.Label m_cLblErr;
        private System.Windows.Forms.Button button2;




    }
}
