namespace InterTAF
{
    partial class ItfTAFFindUc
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItfTAFFindUc));
            this.m_lblResult = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_dgTAF = new System.Windows.Forms.DataGridView();
            this.m_mnuFiducialiMng = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.accodaPuntiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.anteprimaDiStampaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visualizzaMisurateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visualizzaInGoogleMapsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.esportaDxfToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_pnlSearch = new System.Windows.Forms.Panel();
            this.m_txtPFName = new System.Windows.Forms.TextBox();
            this.m_lblCodeComune = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_btnCodeComune = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbComuni = new System.Windows.Forms.ComboBox();
            this.m_cmbFogli = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_btnFind = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cmbProvince = new System.Windows.Forms.ComboBox();
            this.m_cPanelSearch = new GradientPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_linkDownload = new System.Windows.Forms.LinkLabel();
            this.m_linkInport = new System.Windows.Forms.LinkLabel();
            this.m_linkUpdate = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gradientPanel1 = new GradientPanel();
            this.m_opFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.m_SaveFileDlg = new System.Windows.Forms.SaveFileDialog();
            this.m_linkViewMis = new System.Windows.Forms.LinkLabel();
            this.m_linkInterTAF = new System.Windows.Forms.LinkLabel();
            this.m_LinkPrint = new System.Windows.Forms.LinkLabel();
            this.m_LinkDxf = new System.Windows.Forms.LinkLabel();
            this.m_SaveFileDxfDlg = new System.Windows.Forms.SaveFileDialog();
            this.gradientPanel2 = new GradientPanel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgTAF)).BeginInit();
            this.m_mnuFiducialiMng.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.m_pnlSearch.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this.gradientPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblResult
            // 
            this.m_lblResult.AutoSize = true;
            this.m_lblResult.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblResult.Location = new System.Drawing.Point(150, 231);
            this.m_lblResult.Name = "m_lblResult";
            this.m_lblResult.Size = new System.Drawing.Size(0, 13);
            this.m_lblResult.TabIndex = 241;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gainsboro;
            this.panel5.Location = new System.Drawing.Point(15, 250);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(775, 1);
            this.panel5.TabIndex = 240;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(118)))), ((int)(((byte)(177)))));
            this.label4.Location = new System.Drawing.Point(13, 231);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(131, 13);
            this.label4.TabIndex = 239;
            this.label4.Text = "Elenco dei Punti Fiduciali: ";
            // 
            // m_lblTitolo
            // 
            this.m_lblTitolo.AutoSize = true;
            this.m_lblTitolo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F);
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblTitolo.Location = new System.Drawing.Point(12, 46);
            this.m_lblTitolo.Name = "m_lblTitolo";
            this.m_lblTitolo.Size = new System.Drawing.Size(405, 20);
            this.m_lblTitolo.TabIndex = 238;
            this.m_lblTitolo.Text = "TAF - Ricerca Punti Fiduciali e Schede Monografiche";
            // 
            // m_dgTAF
            // 
            this.m_dgTAF.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.m_dgTAF.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dgTAF.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dgTAF.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_dgTAF.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgTAF.ContextMenuStrip = this.m_mnuFiducialiMng;
            this.m_dgTAF.GridColor = System.Drawing.Color.Gainsboro;
            this.m_dgTAF.Location = new System.Drawing.Point(13, 287);
            this.m_dgTAF.Name = "m_dgTAF";
            this.m_dgTAF.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dgTAF.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.DimGray;
            this.m_dgTAF.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.m_dgTAF.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dgTAF.Size = new System.Drawing.Size(775, 307);
            this.m_dgTAF.TabIndex = 237;
            this.m_dgTAF.Visible = false;
            this.m_dgTAF.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dgTAF_CellClick);
            // 
            // m_mnuFiducialiMng
            // 
            this.m_mnuFiducialiMng.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.accodaPuntiToolStripMenuItem,
            this.anteprimaDiStampaToolStripMenuItem,
            this.visualizzaMisurateToolStripMenuItem,
            this.visualizzaInGoogleMapsToolStripMenuItem,
            this.esportaDxfToolStripMenuItem});
            this.m_mnuFiducialiMng.Name = "m_mnuFiducialiMng";
            this.m_mnuFiducialiMng.Size = new System.Drawing.Size(211, 114);
            // 
            // accodaPuntiToolStripMenuItem
            // 
            this.accodaPuntiToolStripMenuItem.Name = "accodaPuntiToolStripMenuItem";
            this.accodaPuntiToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.accodaPuntiToolStripMenuItem.Text = "Aggiungi a Preferiti";
            this.accodaPuntiToolStripMenuItem.Click += new System.EventHandler(this.accodaPuntiToolStripMenuItem_Click);
            // 
            // anteprimaDiStampaToolStripMenuItem
            // 
            this.anteprimaDiStampaToolStripMenuItem.Name = "anteprimaDiStampaToolStripMenuItem";
            this.anteprimaDiStampaToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.anteprimaDiStampaToolStripMenuItem.Text = "Anteprima di Stampa";
            this.anteprimaDiStampaToolStripMenuItem.Click += new System.EventHandler(this.anteprimaDiStampaToolStripMenuItem_Click);
            // 
            // visualizzaMisurateToolStripMenuItem
            // 
            this.visualizzaMisurateToolStripMenuItem.Name = "visualizzaMisurateToolStripMenuItem";
            this.visualizzaMisurateToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.visualizzaMisurateToolStripMenuItem.Text = "Visualizza Misurate";
            this.visualizzaMisurateToolStripMenuItem.Click += new System.EventHandler(this.visualizzaMisurateToolStripMenuItem_Click);
            // 
            // visualizzaInGoogleMapsToolStripMenuItem
            // 
            this.visualizzaInGoogleMapsToolStripMenuItem.Name = "visualizzaInGoogleMapsToolStripMenuItem";
            this.visualizzaInGoogleMapsToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.visualizzaInGoogleMapsToolStripMenuItem.Text = "Visualizza in Google Maps";
            this.visualizzaInGoogleMapsToolStripMenuItem.Click += new System.EventHandler(this.visualizzaInGoogleMapsToolStripMenuItem_Click);
            // 
            // esportaDxfToolStripMenuItem
            // 
            this.esportaDxfToolStripMenuItem.Name = "esportaDxfToolStripMenuItem";
            this.esportaDxfToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.esportaDxfToolStripMenuItem.Text = "Esporta Dxf";
            this.esportaDxfToolStripMenuItem.Click += new System.EventHandler(this.esportaDxfToolStripMenuItem_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_pnlSearch);
            this.groupBox1.Controls.Add(this.m_btnFind);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_cmbProvince);
            this.groupBox1.Location = new System.Drawing.Point(13, 79);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(777, 130);
            this.groupBox1.TabIndex = 236;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ricerca PF";
            // 
            // m_pnlSearch
            // 
            this.m_pnlSearch.Controls.Add(this.m_txtPFName);
            this.m_pnlSearch.Controls.Add(this.m_lblCodeComune);
            this.m_pnlSearch.Controls.Add(this.label2);
            this.m_pnlSearch.Controls.Add(this.m_btnCodeComune);
            this.m_pnlSearch.Controls.Add(this.label3);
            this.m_pnlSearch.Controls.Add(this.m_cmbComuni);
            this.m_pnlSearch.Controls.Add(this.m_cmbFogli);
            this.m_pnlSearch.Controls.Add(this.label6);
            this.m_pnlSearch.Location = new System.Drawing.Point(3, 44);
            this.m_pnlSearch.Name = "m_pnlSearch";
            this.m_pnlSearch.Size = new System.Drawing.Size(384, 81);
            this.m_pnlSearch.TabIndex = 178;
            // 
            // m_txtPFName
            // 
            this.m_txtPFName.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_txtPFName.Location = new System.Drawing.Point(267, 50);
            this.m_txtPFName.MaxLength = 2;
            this.m_txtPFName.Name = "m_txtPFName";
            this.m_txtPFName.Size = new System.Drawing.Size(85, 20);
            this.m_txtPFName.TabIndex = 181;
            this.m_txtPFName.TextChanged += new System.EventHandler(this.m_txtPFName_TextChanged);
            // 
            // m_lblCodeComune
            // 
            this.m_lblCodeComune.AutoSize = true;
            this.m_lblCodeComune.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblCodeComune.ForeColor = System.Drawing.Color.Gray;
            this.m_lblCodeComune.Location = new System.Drawing.Point(58, 30);
            this.m_lblCodeComune.Name = "m_lblCodeComune";
            this.m_lblCodeComune.Size = new System.Drawing.Size(76, 12);
            this.m_lblCodeComune.TabIndex = 180;
            this.m_lblCodeComune.Text = "Codice Comune: ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Location = new System.Drawing.Point(3, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Comune";
            // 
            // m_btnCodeComune
            // 
            this.m_btnCodeComune.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCodeComune.Image")));
            this.m_btnCodeComune.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnCodeComune.Location = new System.Drawing.Point(358, 5);
            this.m_btnCodeComune.Name = "m_btnCodeComune";
            this.m_btnCodeComune.Size = new System.Drawing.Size(22, 22);
            this.m_btnCodeComune.TabIndex = 175;
            this.m_btnCodeComune.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnCodeComune, "Comuni");
            this.m_btnCodeComune.UseVisualStyleBackColor = true;
            this.m_btnCodeComune.Click += new System.EventHandler(this.m_btnCodeComune_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Location = new System.Drawing.Point(3, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Foglio";
            // 
            // m_cmbComuni
            // 
            this.m_cmbComuni.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_cmbComuni.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbComuni.FormattingEnabled = true;
            this.m_cmbComuni.Location = new System.Drawing.Point(60, 5);
            this.m_cmbComuni.Name = "m_cmbComuni";
            this.m_cmbComuni.Size = new System.Drawing.Size(292, 21);
            this.m_cmbComuni.TabIndex = 2;
            this.m_cmbComuni.SelectedIndexChanged += new System.EventHandler(this.m_cmbComuni_SelectedIndexChanged);
            // 
            // m_cmbFogli
            // 
            this.m_cmbFogli.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_cmbFogli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFogli.FormattingEnabled = true;
            this.m_cmbFogli.Location = new System.Drawing.Point(60, 50);
            this.m_cmbFogli.Name = "m_cmbFogli";
            this.m_cmbFogli.Size = new System.Drawing.Size(108, 21);
            this.m_cmbFogli.TabIndex = 6;
            this.m_cmbFogli.SelectedIndexChanged += new System.EventHandler(this.m_cmbFogli_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Location = new System.Drawing.Point(210, 53);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(51, 13);
            this.label6.TabIndex = 7;
            this.label6.Text = "Nome PF";
            // 
            // m_btnFind
            // 
            this.m_btnFind.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(247)))));
            this.m_btnFind.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btnFind.ForeColor = System.Drawing.Color.DimGray;
            this.m_btnFind.Location = new System.Drawing.Point(361, 21);
            this.m_btnFind.Name = "m_btnFind";
            this.m_btnFind.Size = new System.Drawing.Size(99, 21);
            this.m_btnFind.TabIndex = 177;
            this.m_btnFind.Text = "Leggi Fiduciali";
            this.m_btnFind.UseVisualStyleBackColor = false;
            this.m_btnFind.Click += new System.EventHandler(this.m_btnFind_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Provincia";
            // 
            // m_cmbProvince
            // 
            this.m_cmbProvince.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbProvince.FormattingEnabled = true;
            this.m_cmbProvince.Location = new System.Drawing.Point(63, 21);
            this.m_cmbProvince.Name = "m_cmbProvince";
            this.m_cmbProvince.Size = new System.Drawing.Size(292, 21);
            this.m_cmbProvince.TabIndex = 1;
            this.m_cmbProvince.SelectedIndexChanged += new System.EventHandler(this.m_cmbProvince_SelectedIndexChanged);
            this.m_cmbProvince.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_cmbProvince_KeyUp);
            this.m_cmbProvince.DropDownClosed += new System.EventHandler(this.m_cmbProvince_DropDownClosed);
            // 
            // m_cPanelSearch
            // 
            this.m_cPanelSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cPanelSearch.BackColor = System.Drawing.Color.LightGray;
            this.m_cPanelSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_cPanelSearch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
            this.m_cPanelSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cPanelSearch.BorderWidth = 1;
            this.m_cPanelSearch.ColorA = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.m_cPanelSearch.ColorB = System.Drawing.Color.White;
            this.m_cPanelSearch.GradientFillStyle = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.m_cPanelSearch.Location = new System.Drawing.Point(13, 287);
            this.m_cPanelSearch.Name = "m_cPanelSearch";
            this.m_cPanelSearch.Size = new System.Drawing.Size(777, 307);
            this.m_cPanelSearch.TabIndex = 242;
            // 
            // toolTip1
            // 
            this.toolTip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(247)))));
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // m_linkDownload
            // 
            this.m_linkDownload.AutoSize = true;
            this.m_linkDownload.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.m_linkDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_linkDownload.ForeColor = System.Drawing.Color.DimGray;
            this.m_linkDownload.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkDownload.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkDownload.Location = new System.Drawing.Point(218, 5);
            this.m_linkDownload.Name = "m_linkDownload";
            this.m_linkDownload.Size = new System.Drawing.Size(106, 13);
            this.m_linkDownload.TabIndex = 250;
            this.m_linkDownload.TabStop = true;
            this.m_linkDownload.Text = "DOWNLOAD TAF";
            this.toolTip1.SetToolTip(this.m_linkDownload, "Download File TAF in tempo reale dal sito dell'Agenzia del Territorio");
            this.m_linkDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDownload_LinkClicked);
            // 
            // m_linkInport
            // 
            this.m_linkInport.AutoSize = true;
            this.m_linkInport.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.m_linkInport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_linkInport.ForeColor = System.Drawing.Color.DimGray;
            this.m_linkInport.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkInport.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkInport.Location = new System.Drawing.Point(115, 5);
            this.m_linkInport.Name = "m_linkInport";
            this.m_linkInport.Size = new System.Drawing.Size(90, 13);
            this.m_linkInport.TabIndex = 249;
            this.m_linkInport.TabStop = true;
            this.m_linkInport.Text = "IMPORTA TAF";
            this.toolTip1.SetToolTip(this.m_linkInport, "Importa File TAF");
            this.m_linkInport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkInport_LinkClicked);
            // 
            // m_linkUpdate
            // 
            this.m_linkUpdate.AutoSize = true;
            this.m_linkUpdate.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.m_linkUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_linkUpdate.ForeColor = System.Drawing.Color.DimGray;
            this.m_linkUpdate.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkUpdate.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkUpdate.Location = new System.Drawing.Point(3, 5);
            this.m_linkUpdate.Name = "m_linkUpdate";
            this.m_linkUpdate.Size = new System.Drawing.Size(99, 13);
            this.m_linkUpdate.TabIndex = 246;
            this.m_linkUpdate.TabStop = true;
            this.m_linkUpdate.Text = "AGGIORNA TAF";
            this.toolTip1.SetToolTip(this.m_linkUpdate, "Aggiorna TAF in tempo reale dal sito dell'Agenzia del Territorio");
            this.m_linkUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkUpdate_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gray;
            this.panel1.Location = new System.Drawing.Point(108, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1, 16);
            this.panel1.TabIndex = 241;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gray;
            this.panel2.Location = new System.Drawing.Point(211, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1, 16);
            this.panel2.TabIndex = 242;
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(250)))), ((int)(((byte)(200)))));
            this.gradientPanel1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(202)))), ((int)(((byte)(47)))));
            this.gradientPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gradientPanel1.BorderWidth = 1;
            this.gradientPanel1.ColorA = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(250)))), ((int)(((byte)(200)))));
            this.gradientPanel1.ColorB = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(250)))), ((int)(((byte)(200)))));
            this.gradientPanel1.Controls.Add(this.m_linkDownload);
            this.gradientPanel1.Controls.Add(this.m_linkInport);
            this.gradientPanel1.Controls.Add(this.m_linkUpdate);
            this.gradientPanel1.Controls.Add(this.panel1);
            this.gradientPanel1.Controls.Add(this.panel2);
            this.gradientPanel1.GradientFillStyle = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel1.Location = new System.Drawing.Point(13, 9);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(777, 24);
            this.gradientPanel1.TabIndex = 243;
            // 
            // m_opFileDlg
            // 
            this.m_opFileDlg.Filter = "Taf files|*.taf";
            // 
            // m_SaveFileDlg
            // 
            this.m_SaveFileDlg.Filter = "Taf files|*.taf";
            // 
            // m_linkViewMis
            // 
            this.m_linkViewMis.ActiveLinkColor = System.Drawing.Color.Gray;
            this.m_linkViewMis.AutoSize = true;
            this.m_linkViewMis.BackColor = System.Drawing.Color.Transparent;
            this.m_linkViewMis.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(118)))), ((int)(((byte)(177)))));
            this.m_linkViewMis.Location = new System.Drawing.Point(260, 3);
            this.m_linkViewMis.Name = "m_linkViewMis";
            this.m_linkViewMis.Size = new System.Drawing.Size(96, 13);
            this.m_linkViewMis.TabIndex = 247;
            this.m_linkViewMis.TabStop = true;
            this.m_linkViewMis.Text = "Visualizza Misurate";
            this.m_linkViewMis.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkViewMis_LinkClicked);
            // 
            // m_linkInterTAF
            // 
            this.m_linkInterTAF.ActiveLinkColor = System.Drawing.Color.Gray;
            this.m_linkInterTAF.AutoSize = true;
            this.m_linkInterTAF.BackColor = System.Drawing.Color.Transparent;
            this.m_linkInterTAF.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(118)))), ((int)(((byte)(177)))));
            this.m_linkInterTAF.Location = new System.Drawing.Point(113, 3);
            this.m_linkInterTAF.Name = "m_linkInterTAF";
            this.m_linkInterTAF.Size = new System.Drawing.Size(134, 13);
            this.m_linkInterTAF.TabIndex = 248;
            this.m_linkInterTAF.TabStop = true;
            this.m_linkInterTAF.Text = "Visualizza In Google Maps ";
            this.m_linkInterTAF.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkInterTAF_LinkClicked);
            // 
            // m_LinkPrint
            // 
            this.m_LinkPrint.ActiveLinkColor = System.Drawing.Color.Gray;
            this.m_LinkPrint.AutoSize = true;
            this.m_LinkPrint.BackColor = System.Drawing.Color.Transparent;
            this.m_LinkPrint.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(118)))), ((int)(((byte)(177)))));
            this.m_LinkPrint.Location = new System.Drawing.Point(371, 3);
            this.m_LinkPrint.Name = "m_LinkPrint";
            this.m_LinkPrint.Size = new System.Drawing.Size(104, 13);
            this.m_LinkPrint.TabIndex = 249;
            this.m_LinkPrint.TabStop = true;
            this.m_LinkPrint.Text = "Anteprima di Stampa";
            this.m_LinkPrint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkPrint_LinkClicked);
            // 
            // m_LinkDxf
            // 
            this.m_LinkDxf.ActiveLinkColor = System.Drawing.Color.Gray;
            this.m_LinkDxf.AutoSize = true;
            this.m_LinkDxf.BackColor = System.Drawing.Color.Transparent;
            this.m_LinkDxf.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(118)))), ((int)(((byte)(177)))));
            this.m_LinkDxf.Location = new System.Drawing.Point(488, 3);
            this.m_LinkDxf.Name = "m_LinkDxf";
            this.m_LinkDxf.Size = new System.Drawing.Size(62, 13);
            this.m_LinkDxf.TabIndex = 250;
            this.m_LinkDxf.TabStop = true;
            this.m_LinkDxf.Text = "Esporta Dxf";
            this.m_LinkDxf.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkDxf_LinkClicked);
            // 
            // m_SaveFileDxfDlg
            // 
            this.m_SaveFileDxfDlg.Filter = "Dxf files|*.Dxf";
            // 
            // gradientPanel2
            // 
            this.gradientPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.gradientPanel2.BorderColor = System.Drawing.Color.Silver;
            this.gradientPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gradientPanel2.BorderWidth = 1;
            this.gradientPanel2.ColorA = System.Drawing.Color.WhiteSmoke;
            this.gradientPanel2.ColorB = System.Drawing.Color.WhiteSmoke;
            this.gradientPanel2.Controls.Add(this.linkLabel1);
            this.gradientPanel2.Controls.Add(this.panel7);
            this.gradientPanel2.Controls.Add(this.panel6);
            this.gradientPanel2.Controls.Add(this.panel3);
            this.gradientPanel2.Controls.Add(this.m_linkViewMis);
            this.gradientPanel2.Controls.Add(this.panel4);
            this.gradientPanel2.Controls.Add(this.m_linkInterTAF);
            this.gradientPanel2.Controls.Add(this.m_LinkDxf);
            this.gradientPanel2.Controls.Add(this.m_LinkPrint);
            this.gradientPanel2.GradientFillStyle = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel2.Location = new System.Drawing.Point(13, 257);
            this.gradientPanel2.Name = "gradientPanel2";
            this.gradientPanel2.Size = new System.Drawing.Size(777, 24);
            this.gradientPanel2.TabIndex = 251;
            // 
            // linkLabel1
            // 
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.Gray;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(118)))), ((int)(((byte)(177)))));
            this.linkLabel1.Location = new System.Drawing.Point(5, 3);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(95, 13);
            this.linkLabel1.TabIndex = 251;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Aggiungi a Preferiti";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.Gray;
            this.panel7.Location = new System.Drawing.Point(481, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(1, 16);
            this.panel7.TabIndex = 244;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Gray;
            this.panel6.Location = new System.Drawing.Point(106, 3);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(1, 16);
            this.panel6.TabIndex = 243;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Gray;
            this.panel3.Location = new System.Drawing.Point(253, 4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1, 16);
            this.panel3.TabIndex = 241;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Gray;
            this.panel4.Location = new System.Drawing.Point(364, 4);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(1, 16);
            this.panel4.TabIndex = 242;
            // 
            // ItfTAFFindUc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gradientPanel2);
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.m_cPanelSearch);
            this.Controls.Add(this.m_lblResult);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_dgTAF);
            this.Controls.Add(this.groupBox1);
            this.Name = "ItfTAFFindUc";
            this.Load += new System.EventHandler(this.ItfTAFFindUc_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgTAF)).EndInit();
            this.m_mnuFiducialiMng.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_pnlSearch.ResumeLayout(false);
            this.m_pnlSearch.PerformLayout();
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this.gradientPanel2.ResumeLayout(false);
            this.gradientPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label m_lblResult;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.DataGridView m_dgTAF;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbProvince;
        private System.Windows.Forms.ComboBox m_cmbFogli;
        private System.Windows.Forms.ComboBox m_cmbComuni;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private GradientPanel m_cPanelSearch;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button m_btnCodeComune;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private GradientPanel gradientPanel1;
        private System.Windows.Forms.LinkLabel m_linkUpdate;
        private System.Windows.Forms.LinkLabel m_linkDownload;
        private System.Windows.Forms.LinkLabel m_linkInport;
        private System.Windows.Forms.OpenFileDialog m_opFileDlg;
        private System.Windows.Forms.SaveFileDialog m_SaveFileDlg;
        private System.Windows.Forms.LinkLabel m_linkViewMis;
        private System.Windows.Forms.LinkLabel m_linkInterTAF;
        private System.Windows.Forms.LinkLabel m_LinkPrint;
        private System.Windows.Forms.Button m_btnFind;
        private System.Windows.Forms.Panel m_pnlSearch;
        private System.Windows.Forms.Label m_lblCodeComune;
        private System.Windows.Forms.TextBox m_txtPFName;
        private System.Windows.Forms.LinkLabel m_LinkDxf;
        private System.Windows.Forms.SaveFileDialog m_SaveFileDxfDlg;
        private System.Windows.Forms.ContextMenuStrip m_mnuFiducialiMng;
        private System.Windows.Forms.ToolStripMenuItem accodaPuntiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem anteprimaDiStampaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem visualizzaMisurateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem visualizzaInGoogleMapsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem esportaDxfToolStripMenuItem;
        private GradientPanel gradientPanel2;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.LinkLabel linkLabel1;
    }
}
