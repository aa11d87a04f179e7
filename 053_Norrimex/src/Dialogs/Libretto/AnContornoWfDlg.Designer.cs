namespace Norrimex.Dialogs.Libretto
{
    partial class AnContornoWfDlg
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
            System.Windows.Forms.DataGridViewCellStyle headerStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle cellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowsStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnContornoWfDlg));
            this.m_lblTitle = new System.Windows.Forms.Label();
            this.m_lblComment = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblNameVertex = new System.Windows.Forms.Label();
            this.m_txtPointName = new System.Windows.Forms.TextBox();
            this.m_cmbRowColor = new System.Windows.Forms.ComboBox();
            this.m_cmbRowStyle = new System.Windows.Forms.ComboBox();
            this.m_btnAccoda = new System.Windows.Forms.Button();
            this.m_dgPoints = new System.Windows.Forms.DataGridView();
            this.m_txtArea = new System.Windows.Forms.TextBox();
            this.m_lblArea = new System.Windows.Forms.Label();
            this.m_txtPerimetro = new System.Windows.Forms.TextBox();
            this.m_lblLunghezza = new System.Windows.Forms.Label();
            this.m_txtPart = new System.Windows.Forms.TextBox();
            this.m_lblParticella = new System.Windows.Forms.Label();
            this.m_txtPartMadre = new System.Windows.Forms.TextBox();
            this.m_lblParticellaMadre = new System.Windows.Forms.Label();
            this.m_btnAdd = new System.Windows.Forms.Button();
            this.m_btnCampiona = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgPoints)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblTitle
            // 
            this.m_lblTitle.AutoSize = true;
            this.m_lblTitle.Font = new System.Drawing.Font("Lucida Sans Unicode", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblTitle.Location = new System.Drawing.Point(12, 10);
            this.m_lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lblTitle.Name = "m_lblTitle";
            this.m_lblTitle.Size = new System.Drawing.Size(74, 25);
            this.m_lblTitle.TabIndex = 0;
            this.m_lblTitle.Text = "label1";
            // 
            // m_lblComment
            // 
            this.m_lblComment.AutoSize = true;
            this.m_lblComment.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblComment.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_lblComment.Location = new System.Drawing.Point(14, 48);
            this.m_lblComment.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lblComment.Name = "m_lblComment";
            this.m_lblComment.Size = new System.Drawing.Size(76, 16);
            this.m_lblComment.TabIndex = 1;
            this.m_lblComment.Text = "Commento";
            // 
            // m_txtName
            // 
            this.m_txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtName.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_txtName.Location = new System.Drawing.Point(98, 46);
            this.m_txtName.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_txtName.Multiline = true;
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.Size = new System.Drawing.Size(245, 24);
            this.m_txtName.TabIndex = 2;
            // 
            // m_lblNameVertex
            // 
            this.m_lblNameVertex.AutoSize = true;
            this.m_lblNameVertex.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblNameVertex.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_lblNameVertex.Location = new System.Drawing.Point(14, 78);
            this.m_lblNameVertex.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lblNameVertex.Name = "m_lblNameVertex";
            this.m_lblNameVertex.Size = new System.Drawing.Size(69, 16);
            this.m_lblNameVertex.TabIndex = 3;
            this.m_lblNameVertex.Text = "N. Vertice";
            // 
            // m_txtPointName
            // 
            this.m_txtPointName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtPointName.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_txtPointName.Location = new System.Drawing.Point(98, 76);
            this.m_txtPointName.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_txtPointName.Multiline = true;
            this.m_txtPointName.Name = "m_txtPointName";
            this.m_txtPointName.Size = new System.Drawing.Size(58, 24);
            this.m_txtPointName.TabIndex = 4;
            // 
            // m_cmbRowColor
            // 
            this.m_cmbRowColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbRowColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_cmbRowColor.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cmbRowColor.FormattingEnabled = true;
            this.m_cmbRowColor.ItemHeight = 16;
            this.m_cmbRowColor.Items.AddRange(new object[] {
            "N",
            "R",
            "V"});
            this.m_cmbRowColor.Location = new System.Drawing.Point(164, 76);
            this.m_cmbRowColor.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_cmbRowColor.Name = "m_cmbRowColor";
            this.m_cmbRowColor.Size = new System.Drawing.Size(46, 24);
            this.m_cmbRowColor.TabIndex = 5;
            this.m_cmbRowColor.SelectedIndexChanged += new System.EventHandler(this.m_cmbRowColor_SelectedIndexChanged);
            // 
            // m_cmbRowStyle
            // 
            this.m_cmbRowStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbRowStyle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_cmbRowStyle.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cmbRowStyle.FormattingEnabled = true;
            this.m_cmbRowStyle.Items.AddRange(new object[] {
            "C",
            "T",
            "P"});
            this.m_cmbRowStyle.Location = new System.Drawing.Point(218, 76);
            this.m_cmbRowStyle.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_cmbRowStyle.Name = "m_cmbRowStyle";
            this.m_cmbRowStyle.Size = new System.Drawing.Size(46, 24);
            this.m_cmbRowStyle.TabIndex = 6;
            this.m_cmbRowStyle.SelectedIndexChanged += new System.EventHandler(this.m_cmbRowStyle_SelectedIndexChanged);
            // 
            // m_btnAccoda
            // 
            this.m_btnAccoda.BackColor = System.Drawing.Color.White;
            this.m_btnAccoda.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_btnAccoda.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.m_btnAccoda.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnAccoda.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnAccoda.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_btnAccoda.Location = new System.Drawing.Point(14, 106);
            this.m_btnAccoda.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnAccoda.Name = "m_btnAccoda";
            this.m_btnAccoda.Size = new System.Drawing.Size(77, 31);
            this.m_btnAccoda.TabIndex = 7;
            this.m_btnAccoda.Text = "button1";
            this.m_btnAccoda.UseVisualStyleBackColor = false;
            this.m_btnAccoda.Visible = false;
            this.m_btnAccoda.Click += new System.EventHandler(this.m_btnAccoda_Click);
            // 
            // m_dgPoints
            // 
            this.m_dgPoints.AllowUserToResizeColumns = false;
            this.m_dgPoints.AllowUserToResizeRows = false;
            this.m_dgPoints.BackgroundColor = System.Drawing.Color.White;
            headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = System.Drawing.Color.DimGray;
            headerStyle.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = System.Drawing.Color.White;
            headerStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            headerStyle.SelectionForeColor = System.Drawing.Color.White;
            headerStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dgPoints.ColumnHeadersDefaultCellStyle = headerStyle;
            this.m_dgPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = System.Drawing.SystemColors.Window;
            cellStyle.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            cellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dgPoints.DefaultCellStyle = cellStyle;
            this.m_dgPoints.Location = new System.Drawing.Point(14, 143);
            this.m_dgPoints.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_dgPoints.MultiSelect = false;
            this.m_dgPoints.Name = "m_dgPoints";
            this.m_dgPoints.RowHeadersVisible = false;
            rowsStyle.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_dgPoints.RowsDefaultCellStyle = rowsStyle;
            this.m_dgPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgPoints.Size = new System.Drawing.Size(329, 239);
            this.m_dgPoints.TabIndex = 8;
            // 
            // m_txtArea
            // 
            this.m_txtArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtArea.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_txtArea.Location = new System.Drawing.Point(93, 388);
            this.m_txtArea.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_txtArea.Multiline = true;
            this.m_txtArea.Name = "m_txtArea";
            this.m_txtArea.Size = new System.Drawing.Size(80, 24);
            this.m_txtArea.TabIndex = 10;
            // 
            // m_lblArea
            // 
            this.m_lblArea.AutoSize = true;
            this.m_lblArea.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblArea.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_lblArea.Location = new System.Drawing.Point(14, 392);
            this.m_lblArea.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lblArea.Name = "m_lblArea";
            this.m_lblArea.Size = new System.Drawing.Size(35, 16);
            this.m_lblArea.TabIndex = 9;
            this.m_lblArea.Text = "Area";
            // 
            // m_txtPerimetro
            // 
            this.m_txtPerimetro.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtPerimetro.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_txtPerimetro.Location = new System.Drawing.Point(263, 388);
            this.m_txtPerimetro.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_txtPerimetro.Multiline = true;
            this.m_txtPerimetro.Name = "m_txtPerimetro";
            this.m_txtPerimetro.Size = new System.Drawing.Size(80, 24);
            this.m_txtPerimetro.TabIndex = 12;
            // 
            // m_lblLunghezza
            // 
            this.m_lblLunghezza.AutoSize = true;
            this.m_lblLunghezza.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblLunghezza.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_lblLunghezza.Location = new System.Drawing.Point(181, 392);
            this.m_lblLunghezza.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lblLunghezza.Name = "m_lblLunghezza";
            this.m_lblLunghezza.Size = new System.Drawing.Size(74, 16);
            this.m_lblLunghezza.TabIndex = 11;
            this.m_lblLunghezza.Text = "Lunghezza";
            // 
            // m_txtPart
            // 
            this.m_txtPart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtPart.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_txtPart.Location = new System.Drawing.Point(93, 9);
            this.m_txtPart.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_txtPart.Multiline = true;
            this.m_txtPart.Name = "m_txtPart";
            this.m_txtPart.Size = new System.Drawing.Size(80, 24);
            this.m_txtPart.TabIndex = 14;
            // 
            // m_lblParticella
            // 
            this.m_lblParticella.AutoSize = true;
            this.m_lblParticella.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblParticella.ForeColor = System.Drawing.Color.White;
            this.m_lblParticella.Location = new System.Drawing.Point(14, 13);
            this.m_lblParticella.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lblParticella.Name = "m_lblParticella";
            this.m_lblParticella.Size = new System.Drawing.Size(71, 16);
            this.m_lblParticella.TabIndex = 13;
            this.m_lblParticella.Text = "Paerticella";
            // 
            // m_txtPartMadre
            // 
            this.m_txtPartMadre.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtPartMadre.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_txtPartMadre.Location = new System.Drawing.Point(263, 9);
            this.m_txtPartMadre.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_txtPartMadre.Multiline = true;
            this.m_txtPartMadre.Name = "m_txtPartMadre";
            this.m_txtPartMadre.Size = new System.Drawing.Size(80, 24);
            this.m_txtPartMadre.TabIndex = 16;
            // 
            // m_lblParticellaMadre
            // 
            this.m_lblParticellaMadre.AutoSize = true;
            this.m_lblParticellaMadre.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblParticellaMadre.ForeColor = System.Drawing.Color.White;
            this.m_lblParticellaMadre.Location = new System.Drawing.Point(178, 13);
            this.m_lblParticellaMadre.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lblParticellaMadre.Name = "m_lblParticellaMadre";
            this.m_lblParticellaMadre.Size = new System.Drawing.Size(77, 16);
            this.m_lblParticellaMadre.TabIndex = 15;
            this.m_lblParticellaMadre.Text = "Part. Madre";
            // 
            // m_btnAdd
            // 
            this.m_btnAdd.BackColor = System.Drawing.Color.White;
            this.m_btnAdd.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.m_btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnAdd.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_btnAdd.Location = new System.Drawing.Point(98, 106);
            this.m_btnAdd.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnAdd.Name = "m_btnAdd";
            this.m_btnAdd.Size = new System.Drawing.Size(127, 31);
            this.m_btnAdd.TabIndex = 17;
            this.m_btnAdd.Text = "Aggiungi punto";
            this.m_btnAdd.UseVisualStyleBackColor = false;
            this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
            // 
            // m_btnCampiona
            // 
            this.m_btnCampiona.BackColor = System.Drawing.Color.AntiqueWhite;
            this.m_btnCampiona.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.m_btnCampiona.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnCampiona.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCampiona.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_btnCampiona.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCampiona.Image")));
            this.m_btnCampiona.Location = new System.Drawing.Point(233, 106);
            this.m_btnCampiona.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnCampiona.Name = "m_btnCampiona";
            this.m_btnCampiona.Size = new System.Drawing.Size(110, 31);
            this.m_btnCampiona.TabIndex = 18;
            this.m_btnCampiona.Text = "Campiona";
            this.m_btnCampiona.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.m_btnCampiona.UseVisualStyleBackColor = false;
            this.m_btnCampiona.Click += new System.EventHandler(this.m_btnCampiona_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.BackColor = System.Drawing.Color.White;
            this.m_btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.m_btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnCancel.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_btnCancel.Location = new System.Drawing.Point(252, 478);
            this.m_btnCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(91, 31);
            this.m_btnCancel.TabIndex = 20;
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = false;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnOk
            // 
            this.m_btnOk.BackColor = System.Drawing.Color.White;
            this.m_btnOk.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.m_btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnOk.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(39)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_btnOk.Location = new System.Drawing.Point(169, 478);
            this.m_btnOk.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 31);
            this.m_btnOk.TabIndex = 19;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = false;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gray;
            this.panel1.Controls.Add(this.m_txtPartMadre);
            this.panel1.Controls.Add(this.m_lblParticella);
            this.panel1.Controls.Add(this.m_txtPart);
            this.panel1.Controls.Add(this.m_lblParticellaMadre);
            this.panel1.Location = new System.Drawing.Point(0, 419);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(352, 42);
            this.panel1.TabIndex = 21;
            // 
            // AnContornoWfDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(352, 521);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnCampiona);
            this.Controls.Add(this.m_btnAdd);
            this.Controls.Add(this.m_txtPerimetro);
            this.Controls.Add(this.m_lblLunghezza);
            this.Controls.Add(this.m_txtArea);
            this.Controls.Add(this.m_lblArea);
            this.Controls.Add(this.m_dgPoints);
            this.Controls.Add(this.m_btnAccoda);
            this.Controls.Add(this.m_cmbRowStyle);
            this.Controls.Add(this.m_cmbRowColor);
            this.Controls.Add(this.m_txtPointName);
            this.Controls.Add(this.m_lblNameVertex);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblComment);
            this.Controls.Add(this.m_lblTitle);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(368, 560);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(368, 560);
            this.Name = "AnContornoWfDlg";
            this.ShowIcon = false;
            this.Text = "AnContornoWfDlg";
            this.Load += new System.EventHandler(this.AnContornoWfDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgPoints)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitle;
        private System.Windows.Forms.Label m_lblComment;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblNameVertex;
        private System.Windows.Forms.TextBox m_txtPointName;
        private System.Windows.Forms.ComboBox m_cmbRowColor;
        private System.Windows.Forms.ComboBox m_cmbRowStyle;
        private System.Windows.Forms.Button m_btnAccoda;
        private System.Windows.Forms.DataGridView m_dgPoints;
        private System.Windows.Forms.TextBox m_txtArea;
        private System.Windows.Forms.Label m_lblArea;
        private System.Windows.Forms.TextBox m_txtPerimetro;
        private System.Windows.Forms.Label m_lblLunghezza;
        private System.Windows.Forms.TextBox m_txtPart;
        private System.Windows.Forms.Label m_lblParticella;
        private System.Windows.Forms.TextBox m_txtPartMadre;
        private System.Windows.Forms.Label m_lblParticellaMadre;
        private System.Windows.Forms.Button m_btnAdd;
        private System.Windows.Forms.Button m_btnCampiona;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Panel panel1;
    }
}
