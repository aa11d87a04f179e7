namespace ANTarTreeCtrl
{
    partial class ANWbsModule
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Liberare le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ANWbsModule));
            this.LavTree = new DevExpress.XtraTreeList.TreeList();
            this.BtnAddWbs = new System.Windows.Forms.Button();
            this.TotCalc = new System.Windows.Forms.Label();
            this.CtxWbsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nuovoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.apriToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aggiungiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.salvaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.NewWbsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.LavTree)).BeginInit();
            this.CtxWbsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // LavTree
            // 
            this.LavTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LavTree.Location = new System.Drawing.Point(5, 40);
            this.LavTree.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.LavTree.MinWidth = 23;
            this.LavTree.Name = "LavTree";
            this.LavTree.OptionsBehavior.Editable = false;
            this.LavTree.Size = new System.Drawing.Size(369, 519);
            this.LavTree.TabIndex = 0;
            this.LavTree.TreeLevelWidth = 21;
            this.LavTree.Click += new System.EventHandler(this.LavTree_Click);
            // 
            // BtnAddWbs
            // 
            this.BtnAddWbs.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddWbs.Image")));
            this.BtnAddWbs.Location = new System.Drawing.Point(5, 5);
            this.BtnAddWbs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.BtnAddWbs.Name = "BtnAddWbs";
            this.BtnAddWbs.Size = new System.Drawing.Size(37, 29);
            this.BtnAddWbs.TabIndex = 1;
            this.BtnAddWbs.UseVisualStyleBackColor = true;
            this.BtnAddWbs.Click += new System.EventHandler(this.BtnAddWbs_Click);
            this.BtnAddWbs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BtnAddWbs_MouseDown);
            // 
            // TotCalc
            // 
            this.TotCalc.AutoSize = true;
            this.TotCalc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotCalc.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.TotCalc.Location = new System.Drawing.Point(50, 13);
            this.TotCalc.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TotCalc.Name = "TotCalc";
            this.TotCalc.Size = new System.Drawing.Size(19, 13);
            this.TotCalc.TabIndex = 2;
            this.TotCalc.Text = "...";
            // 
            // CtxWbsMenu
            // 
            this.CtxWbsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolStripSeparator1,
            this.NewWbsMenuItem,
            this.PrintMenuItem,
            this.aboutMenuItem});
            this.CtxWbsMenu.Name = "CtxWbsMenu";
            this.CtxWbsMenu.Size = new System.Drawing.Size(181, 120);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nuovoMenuItem,
            this.apriToolStripMenuItem,
            this.aggiungiToolStripMenuItem,
            this.salvaToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // nuovoMenuItem
            // 
            this.nuovoMenuItem.Name = "nuovoMenuItem";
            this.nuovoMenuItem.Size = new System.Drawing.Size(180, 22);
            this.nuovoMenuItem.Text = "Nuovo";
            this.nuovoMenuItem.Click += new System.EventHandler(this.nuovoMenuItem_Click);
            // 
            // apriToolStripMenuItem
            // 
            this.apriToolStripMenuItem.Name = "apriToolStripMenuItem";
            this.apriToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.apriToolStripMenuItem.Text = "Apri";
            this.apriToolStripMenuItem.Click += new System.EventHandler(this.apriToolStripMenuItem_Click);
            // 
            // aggiungiToolStripMenuItem
            // 
            this.aggiungiToolStripMenuItem.Name = "aggiungiToolStripMenuItem";
            this.aggiungiToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.aggiungiToolStripMenuItem.Text = "Aggiungi";
            this.aggiungiToolStripMenuItem.Click += new System.EventHandler(this.aggiungiToolStripMenuItem_Click);
            // 
            // salvaToolStripMenuItem
            // 
            this.salvaToolStripMenuItem.Name = "salvaToolStripMenuItem";
            this.salvaToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.salvaToolStripMenuItem.Text = "Salva";
            this.salvaToolStripMenuItem.Click += new System.EventHandler(this.salvaToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // NewWbsMenuItem
            // 
            this.NewWbsMenuItem.Checked = true;
            this.NewWbsMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NewWbsMenuItem.Name = "NewWbsMenuItem";
            this.NewWbsMenuItem.Size = new System.Drawing.Size(180, 22);
            this.NewWbsMenuItem.Text = "Nuova Wbs";
            this.NewWbsMenuItem.Click += new System.EventHandler(this.NewWbsMenuItem_Click);
            // 
            // PrintMenuItem
            // 
            this.PrintMenuItem.Name = "PrintMenuItem";
            this.PrintMenuItem.Size = new System.Drawing.Size(180, 22);
            this.PrintMenuItem.Text = "Stampa";
            this.PrintMenuItem.Click += new System.EventHandler(this.PrintMenuItem_Click);
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Name = "aboutMenuItem";
            this.aboutMenuItem.Size = new System.Drawing.Size(180, 22);
            this.aboutMenuItem.Text = "About";
            this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
            // 
            // ANWbsModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TotCalc);
            this.Controls.Add(this.BtnAddWbs);
            this.Controls.Add(this.LavTree);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ANWbsModule";
            this.Size = new System.Drawing.Size(377, 563);
            ((System.ComponentModel.ISupportInitialize)(this.LavTree)).EndInit();
            this.CtxWbsMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList LavTree;
        private System.Windows.Forms.Button BtnAddWbs;
        private System.Windows.Forms.Label TotCalc;
        private System.Windows.Forms.ContextMenuStrip CtxWbsMenu;
        private System.Windows.Forms.ToolStripMenuItem NewWbsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PrintMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem apriToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aggiungiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem salvaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nuovoMenuItem;
    }
}
