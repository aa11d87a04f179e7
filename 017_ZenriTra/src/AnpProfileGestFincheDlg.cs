/*
 * Lets the user pick which profile data columns are shown, and keep a list of extra named columns,
 * each paired with an orientation. The constructor stores the AnpProfileFinche object, and the
 * Load handler copies its nineteen visibility flags into check boxes. Load also splits each stored
 * "name@orientation" string into a list row. The New, Modify and Delete links change only the list
 * view, so nothing reaches the object until OK. OK writes every flag back, rebuilds the string
 * list from the rows and calls SaveInfoProperties, while Cancel skips that handler and leaves the
 * object as it was.
 */
namespace ZenriTra
{
    using System;
    using System.Windows.Forms;

    public class AnpProfileGestFincheDlg : AnpBaseDlg
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_ckQuoteTerr;
        private System.Windows.Forms.CheckBox m_ckDistProgr;
        private System.Windows.Forms.CheckBox m_ckDistParz;
        private System.Windows.Forms.CheckBox m_ckPunti;
        private System.Windows.Forms.CheckBox m_ckPicchetti;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox m_ckDistProgrProg;
        private System.Windows.Forms.CheckBox m_ckQuoteProg;
        private System.Windows.Forms.CheckBox m_ckPendGradi;
        private System.Windows.Forms.CheckBox m_ckPendenze;
        private System.Windows.Forms.CheckBox m_ckPendenzeGradProg;
        private System.Windows.Forms.CheckBox m_ckPendenzeProg;
        private System.Windows.Forms.CheckBox m_ckDistEttom;
        /// <summary>
        /// The settings object being edited: Load reads it and only the OK handler writes to it.
        /// </summary>
        private AnpProfileFinche m_cFinche;
        private System.Windows.Forms.ListView m_cLVFinche;
        private System.Windows.Forms.ColumnHeader m_cColNomeFinca;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel m_linkNew;
        private System.Windows.Forms.LinkLabel m_linkModify;
        private System.Windows.Forms.LinkLabel m_linkDelete;
        private System.Windows.Forms.CheckBox m_ckDistIncl;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox m_ckPendenzeGradOtherProg;
        private System.Windows.Forms.CheckBox m_ckDistProgrOtherProg;
        private System.Windows.Forms.CheckBox m_ckPendenzeOtherProg;
        private System.Windows.Forms.CheckBox m_ckQuoteOtherProg;
        private System.Windows.Forms.CheckBox m_ckDistInclProgr;
        private System.Windows.Forms.CheckBox m_ckPicchProj;

        /// <summary>
        /// InitializeComponent must run first so the check boxes and list view exist before Load
        /// fills them.
        /// </summary>
        public AnpProfileGestFincheDlg(ref AnpProfileFinche cFinche)
        {
            InitializeComponent();
            m_cFinche = cFinche;
        }

        private void AnpProfileGestFincheDlg_Load(object sender, EventArgs e)
        {
            // Impostazione visibilitˆ delle info della Finca
            m_ckPicchetti.Checked = m_cFinche.ViewFincaPicchetti;
            m_ckPunti.Checked = m_cFinche.ViewFincaPunti;
            m_ckDistParz.Checked = m_cFinche.ViewFincaDistParz;
            m_ckDistProgr.Checked = m_cFinche.ViewFincaDistProgr;
            m_ckQuoteTerr.Checked = m_cFinche.ViewFincaQuoteTerreno;
            m_ckPendenze.Checked = m_cFinche.ViewFincaPendenze;
            m_ckPendGradi.Checked = m_cFinche.ViewFincaPendenzeGradi;
            m_ckDistEttom.Checked = m_cFinche.ViewFincaDistEttometriche;
            m_ckDistIncl.Checked = m_cFinche.ViewFincaDistanzeIncl;
            m_ckDistInclProgr.Checked = m_cFinche.ViewFincaDistanzeInclProgr;

            // Sezione solo per proiezione
            m_ckPicchProj.Checked = m_cFinche.ViewFincaPicchettiProg;
            m_ckQuoteProg.Checked = m_cFinche.ViewFincaQuoteProg;
            m_ckDistProgrProg.Checked = m_cFinche.ViewFincaDistProgrProg;
            m_ckPendenzeProg.Checked = m_cFinche.ViewFincaPendenzeProg;
            m_ckPendenzeGradProg.Checked = m_cFinche.ViewFincaPendenzeGradProg;

            // Sezione dati per profilo con riferimento con altro profilo
            m_ckQuoteOtherProg.Checked = m_cFinche.ViewFincaQuoteOtherProg;
            m_ckDistProgrOtherProg.Checked = m_cFinche.ViewFincaDistProgrOtherProg;
            m_ckPendenzeOtherProg.Checked = m_cFinche.ViewFincaPendenzeOtherProg;
            m_ckPendenzeGradOtherProg.Checked = m_cFinche.ViewFincaPendenzeGradOtherProg;

            // Se ho finche legate al profilo
            foreach (String sFinca in m_cFinche.FincheNuove)
            {
                // Null or empty entries are skipped, so they get no row and are dropped when OK
                // rebuilds the list.
                if (String.IsNullOrEmpty(sFinca))
                    continue;
                // Each remaining entry must contain at least one '@', because the second part is
                // indexed. "A@B" gives name "A" and orientation "B", while "A@B@C" shows only "A"
                // and "B" and loses "C" on the next OK.
                String[] arSplit = sFinca.Split('@');
                m_cLVFinche.Items.Add(arSplit[0]).SubItems.Add(arSplit[1]);
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Salvo le impostazioni di visibilitˆ delle info della Finca
            m_cFinche.ViewFincaPicchetti = m_ckPicchetti.Checked;
            m_cFinche.ViewFincaPunti = m_ckPunti.Checked;
            m_cFinche.ViewFincaDistParz = m_ckDistParz.Checked;
            m_cFinche.ViewFincaDistProgr = m_ckDistProgr.Checked;
            m_cFinche.ViewFincaQuoteTerreno = m_ckQuoteTerr.Checked;
            m_cFinche.ViewFincaPendenze = m_ckPendenze.Checked;
            m_cFinche.ViewFincaPendenzeGradi = m_ckPendGradi.Checked;
            m_cFinche.ViewFincaDistEttometriche = m_ckDistEttom.Checked;
            m_cFinche.ViewFincaDistanzeIncl = m_ckDistIncl.Checked;
            m_cFinche.ViewFincaDistanzeInclProgr = m_ckDistInclProgr.Checked;
            m_cFinche.ViewFincaQuoteProg = m_ckQuoteProg.Checked;
            m_cFinche.ViewFincaDistProgrProg = m_ckDistProgrProg.Checked;
            m_cFinche.ViewFincaPendenzeProg = m_ckPendenzeProg.Checked;
            m_cFinche.ViewFincaPendenzeGradProg = m_ckPendenzeGradProg.Checked;
            m_cFinche.ViewFincaPicchettiProg = m_ckPicchProj.Checked;
            m_cFinche.ViewFincaQuoteOtherProg = m_ckQuoteOtherProg.Checked;
            m_cFinche.ViewFincaDistProgrOtherProg = m_ckDistProgrOtherProg.Checked;
            m_cFinche.ViewFincaPendenzeOtherProg = m_ckPendenzeOtherProg.Checked;
            m_cFinche.ViewFincaPendenzeGradOtherProg = m_ckPendenzeGradOtherProg.Checked;

            // Scrivo la lista delle finche
            m_cFinche.FincheNuove.Clear();
            foreach (ListViewItem oItem in m_cLVFinche.Items)
            {
                String sNome = oItem.SubItems[0].Text;
                String sOrien = oItem.SubItems[1].Text;
                m_cFinche.FincheNuove.Add(sNome + "@" + sOrien);
            }

            // Runs only after all flags and the rebuilt list are in place, so the saved state
            // matches what the dialog shows.
            m_cFinche.SaveInfoProperties();

            Close();
            DialogResult = DialogResult.OK;
        }

        private void m_linkNew_Click(object sender, EventArgs e)
        {
            // Finestra per nuova finca
            AnpProfileFincaDlg oFincaDlg = new AnpProfileFincaDlg("" , "");
            // The dialog opens with an empty name and orientation. Any result other than Cancel
            // adds a row built from the values it returns.
            if (oFincaDlg.ShowDialog(this) == DialogResult.Cancel)
                return;

            ListViewItem oItemNew = m_cLVFinche.Items.Add(oFincaDlg.NomeFinca);
            oItemNew.SubItems.Add(oFincaDlg.Orientamento);
        }

        private void m_linkModify_Click(object sender, EventArgs e)
        {
            // Nessun elemento selezionato
            if (m_cLVFinche.SelectedItems.Count == 0)
                return;

            // Recupero elemento selezionato
            ListViewItem oItem = m_cLVFinche.SelectedItems[0];

            // Finestra editing
            AnpProfileFincaDlg oFincaDlg = new AnpProfileFincaDlg(oItem.Text, oItem.SubItems[1].Text);
            // The row's current name and orientation seed the edit dialog. On Cancel the row keeps
            // its text unchanged.
            if (oFincaDlg.ShowDialog(this) == DialogResult.Cancel)
                return;

            oItem.SubItems[0].Text = oFincaDlg.NomeFinca;
            oItem.SubItems[1].Text = oFincaDlg.Orientamento;
        }

        private void m_linkDelete_Click(object sender, EventArgs e)
        {
            // Nessun elemento selezionato
            if (m_cLVFinche.SelectedItems.Count == 0)
                return;

            // Cancellazione
            m_cLVFinche.SelectedItems[0].Remove();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Contained components are released only on an explicit dispose, not during
            // finalization. Base disposal runs in both cases.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpProfileGestFincheDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckDistInclProgr = new System.Windows.Forms.CheckBox();
            this.m_ckDistIncl = new System.Windows.Forms.CheckBox();
            this.m_ckDistEttom = new System.Windows.Forms.CheckBox();
            this.m_ckPendGradi = new System.Windows.Forms.CheckBox();
            this.m_ckPendenze = new System.Windows.Forms.CheckBox();
            this.m_ckQuoteTerr = new System.Windows.Forms.CheckBox();
            this.m_ckDistProgr = new System.Windows.Forms.CheckBox();
            this.m_ckDistParz = new System.Windows.Forms.CheckBox();
            this.m_ckPunti = new System.Windows.Forms.CheckBox();
            this.m_ckPicchetti = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_ckPendenzeGradProg = new System.Windows.Forms.CheckBox();
            this.m_ckDistProgrProg = new System.Windows.Forms.CheckBox();
            this.m_ckPendenzeProg = new System.Windows.Forms.CheckBox();
            this.m_ckQuoteProg = new System.Windows.Forms.CheckBox();
            this.m_cLVFinche = new System.Windows.Forms.ListView();
            this.m_cColNomeFinca = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.m_linkNew = new System.Windows.Forms.LinkLabel();
            this.m_linkModify = new System.Windows.Forms.LinkLabel();
            this.m_linkDelete = new System.Windows.Forms.LinkLabel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_ckPendenzeGradOtherProg = new System.Windows.Forms.CheckBox();
            this.m_ckDistProgrOtherProg = new System.Windows.Forms.CheckBox();
            this.m_ckPendenzeOtherProg = new System.Windows.Forms.CheckBox();
            this.m_ckQuoteOtherProg = new System.Windows.Forms.CheckBox();
            this.m_ckPicchProj = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_ckDistInclProgr);
            this.groupBox1.Controls.Add(this.m_ckDistIncl);
            this.groupBox1.Controls.Add(this.m_ckDistEttom);
            this.groupBox1.Controls.Add(this.m_ckPendGradi);
            this.groupBox1.Controls.Add(this.m_ckPendenze);
            this.groupBox1.Controls.Add(this.m_ckQuoteTerr);
            this.groupBox1.Controls.Add(this.m_ckDistProgr);
            this.groupBox1.Controls.Add(this.m_ckDistParz);
            this.groupBox1.Controls.Add(this.m_ckPunti);
            this.groupBox1.Controls.Add(this.m_ckPicchetti);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckDistInclProgr
            // 
            resources.ApplyResources(this.m_ckDistInclProgr, "m_ckDistInclProgr");
            this.m_ckDistInclProgr.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistInclProgr.Name = "m_ckDistInclProgr";
            this.m_ckDistInclProgr.UseVisualStyleBackColor = true;
            // 
            // m_ckDistIncl
            // 
            resources.ApplyResources(this.m_ckDistIncl, "m_ckDistIncl");
            this.m_ckDistIncl.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistIncl.Name = "m_ckDistIncl";
            this.m_ckDistIncl.UseVisualStyleBackColor = true;
            // 
            // m_ckDistEttom
            // 
            resources.ApplyResources(this.m_ckDistEttom, "m_ckDistEttom");
            this.m_ckDistEttom.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistEttom.Name = "m_ckDistEttom";
            this.m_ckDistEttom.UseVisualStyleBackColor = true;
            // 
            // m_ckPendGradi
            // 
            resources.ApplyResources(this.m_ckPendGradi, "m_ckPendGradi");
            this.m_ckPendGradi.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendGradi.Name = "m_ckPendGradi";
            this.m_ckPendGradi.UseVisualStyleBackColor = true;
            // 
            // m_ckPendenze
            // 
            resources.ApplyResources(this.m_ckPendenze, "m_ckPendenze");
            this.m_ckPendenze.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendenze.Name = "m_ckPendenze";
            this.m_ckPendenze.UseVisualStyleBackColor = true;
            // 
            // m_ckQuoteTerr
            // 
            resources.ApplyResources(this.m_ckQuoteTerr, "m_ckQuoteTerr");
            this.m_ckQuoteTerr.ForeColor = System.Drawing.Color.Black;
            this.m_ckQuoteTerr.Name = "m_ckQuoteTerr";
            this.m_ckQuoteTerr.UseVisualStyleBackColor = true;
            // 
            // m_ckDistProgr
            // 
            resources.ApplyResources(this.m_ckDistProgr, "m_ckDistProgr");
            this.m_ckDistProgr.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistProgr.Name = "m_ckDistProgr";
            this.m_ckDistProgr.UseVisualStyleBackColor = true;
            // 
            // m_ckDistParz
            // 
            resources.ApplyResources(this.m_ckDistParz, "m_ckDistParz");
            this.m_ckDistParz.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistParz.Name = "m_ckDistParz";
            this.m_ckDistParz.UseVisualStyleBackColor = true;
            // 
            // m_ckPunti
            // 
            resources.ApplyResources(this.m_ckPunti, "m_ckPunti");
            this.m_ckPunti.ForeColor = System.Drawing.Color.Black;
            this.m_ckPunti.Name = "m_ckPunti";
            this.m_ckPunti.UseVisualStyleBackColor = true;
            // 
            // m_ckPicchetti
            // 
            resources.ApplyResources(this.m_ckPicchetti, "m_ckPicchetti");
            this.m_ckPicchetti.ForeColor = System.Drawing.Color.Black;
            this.m_ckPicchetti.Name = "m_ckPicchetti";
            this.m_ckPicchetti.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_ckPicchProj);
            this.groupBox2.Controls.Add(this.m_ckPendenzeGradProg);
            this.groupBox2.Controls.Add(this.m_ckDistProgrProg);
            this.groupBox2.Controls.Add(this.m_ckPendenzeProg);
            this.groupBox2.Controls.Add(this.m_ckQuoteProg);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_ckPendenzeGradProg
            // 
            resources.ApplyResources(this.m_ckPendenzeGradProg, "m_ckPendenzeGradProg");
            this.m_ckPendenzeGradProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendenzeGradProg.Name = "m_ckPendenzeGradProg";
            this.m_ckPendenzeGradProg.UseVisualStyleBackColor = true;
            // 
            // m_ckDistProgrProg
            // 
            resources.ApplyResources(this.m_ckDistProgrProg, "m_ckDistProgrProg");
            this.m_ckDistProgrProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistProgrProg.Name = "m_ckDistProgrProg";
            this.m_ckDistProgrProg.UseVisualStyleBackColor = true;
            // 
            // m_ckPendenzeProg
            // 
            resources.ApplyResources(this.m_ckPendenzeProg, "m_ckPendenzeProg");
            this.m_ckPendenzeProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendenzeProg.Name = "m_ckPendenzeProg";
            this.m_ckPendenzeProg.UseVisualStyleBackColor = true;
            // 
            // m_ckQuoteProg
            // 
            resources.ApplyResources(this.m_ckQuoteProg, "m_ckQuoteProg");
            this.m_ckQuoteProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckQuoteProg.Name = "m_ckQuoteProg";
            this.m_ckQuoteProg.UseVisualStyleBackColor = true;
            // 
            // m_cLVFinche
            // 
            this.m_cLVFinche.BackColor = System.Drawing.Color.White;
            this.m_cLVFinche.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeFinca,
            this.columnHeader1});
            resources.ApplyResources(this.m_cLVFinche, "m_cLVFinche");
            this.m_cLVFinche.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVFinche.FullRowSelect = true;
            this.m_cLVFinche.GridLines = true;
            this.m_cLVFinche.HideSelection = false;
            this.m_cLVFinche.MultiSelect = false;
            this.m_cLVFinche.Name = "m_cLVFinche";
            this.m_cLVFinche.UseCompatibleStateImageBehavior = false;
            this.m_cLVFinche.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeFinca
            // 
            resources.ApplyResources(this.m_cColNomeFinca, "m_cColNomeFinca");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // m_linkNew
            // 
            resources.ApplyResources(this.m_linkNew, "m_linkNew");
            this.m_linkNew.Name = "m_linkNew";
            this.m_linkNew.TabStop = true;
            this.m_linkNew.Click += new System.EventHandler(this.m_linkNew_Click);
            // 
            // m_linkModify
            // 
            resources.ApplyResources(this.m_linkModify, "m_linkModify");
            this.m_linkModify.Name = "m_linkModify";
            this.m_linkModify.TabStop = true;
            this.m_linkModify.Click += new System.EventHandler(this.m_linkModify_Click);
            // 
            // m_linkDelete
            // 
            resources.ApplyResources(this.m_linkDelete, "m_linkDelete");
            this.m_linkDelete.Name = "m_linkDelete";
            this.m_linkDelete.TabStop = true;
            this.m_linkDelete.Click += new System.EventHandler(this.m_linkDelete_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_ckPendenzeGradOtherProg);
            this.groupBox3.Controls.Add(this.m_ckDistProgrOtherProg);
            this.groupBox3.Controls.Add(this.m_ckPendenzeOtherProg);
            this.groupBox3.Controls.Add(this.m_ckQuoteOtherProg);
            this.groupBox3.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_ckPendenzeGradOtherProg
            // 
            resources.ApplyResources(this.m_ckPendenzeGradOtherProg, "m_ckPendenzeGradOtherProg");
            this.m_ckPendenzeGradOtherProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendenzeGradOtherProg.Name = "m_ckPendenzeGradOtherProg";
            this.m_ckPendenzeGradOtherProg.UseVisualStyleBackColor = true;
            // 
            // m_ckDistProgrOtherProg
            // 
            resources.ApplyResources(this.m_ckDistProgrOtherProg, "m_ckDistProgrOtherProg");
            this.m_ckDistProgrOtherProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistProgrOtherProg.Name = "m_ckDistProgrOtherProg";
            this.m_ckDistProgrOtherProg.UseVisualStyleBackColor = true;
            // 
            // m_ckPendenzeOtherProg
            // 
            resources.ApplyResources(this.m_ckPendenzeOtherProg, "m_ckPendenzeOtherProg");
            this.m_ckPendenzeOtherProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendenzeOtherProg.Name = "m_ckPendenzeOtherProg";
            this.m_ckPendenzeOtherProg.UseVisualStyleBackColor = true;
            // 
            // m_ckQuoteOtherProg
            // 
            resources.ApplyResources(this.m_ckQuoteOtherProg, "m_ckQuoteOtherProg");
            this.m_ckQuoteOtherProg.ForeColor = System.Drawing.Color.Black;
            this.m_ckQuoteOtherProg.Name = "m_ckQuoteOtherProg";
            this.m_ckQuoteOtherProg.UseVisualStyleBackColor = true;
            // 
            // m_ckPicchProj
            // 
            resources.ApplyResources(this.m_ckPicchProj, "m_ckPicchProj");
            this.m_ckPicchProj.ForeColor = System.Drawing.Color.Black;
            this.m_ckPicchProj.Name = "m_ckPicchProj";
            this.m_ckPicchProj.UseVisualStyleBackColor = true;
            // 
            // AnpProfileGestFincheDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.m_linkDelete);
            this.Controls.Add(this.m_linkModify);
            this.Controls.Add(this.m_linkNew);
            this.Controls.Add(this.m_cLVFinche);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpProfileGestFincheDlg";
            this.Load += new System.EventHandler(this.AnpProfileGestFincheDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
