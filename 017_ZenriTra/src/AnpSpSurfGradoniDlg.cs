/*
 * Dialog that collects the parameters for an AnpSurfaceGradoni, prefilled from the surface passed
 * to the constructor, and hands them to AnpTerrainMng.CreaSurfaceGradoni. There are two paths to
 * creation. The link label and the button run VerifyDate, prompt for a polyline in the drawing,
 * and build from the picked entity. OK instead reuses the polyline already stored in the surface.
 * Both paths end in CreaSurface, which reads every control, refreshes the main palette and closes
 * the dialog. m_cSurface is the shared state: it seeds the controls in Load, and its ObjectId and
 * Name feed creation and the duplicate-name check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AcAp = Autodesk.AutoCAD.ApplicationServices;
using AcCm = Autodesk.AutoCAD.Colors;
using AcCo = Autodesk.AutoCAD.Colors;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcCm3d = Autodesk.AutoCAD.Modeler;
using AcGn = Autodesk.AutoCAD.Geometry;
using System.Drawing.Drawing2D;
using Autodesk.AutoCAD.DatabaseServices;
using AcEd = Autodesk.AutoCAD.EditorInput;
using ZenriTra.Properties;

namespace ZenriTra
{
    public class AnpSpSurfGradoniDlg : AnpBaseDlg
    {
        #region variabili locali

        /// <summary>
        /// The surface being created or edited. Its ObjectId goes to CreaSurfaceGradoni, its PolyId
        /// is what OK builds from, and its Name is exempt from the duplicate check.
        /// </summary>
        AnpSurfaceGradoni m_cSurface;

        #endregion variabili

        #region Costruttori

        public AnpSpSurfGradoniDlg(AnpSurfaceGradoni cSurface, bool bIsModify)
        {
            InitializeComponent();

            m_cSurface = cSurface;

            // In modify mode the name cannot be edited. It still passes VerifyDate because
            // ExistSupGradoni skips the surface's own name.
            if (bIsModify)
            {
                m_txtName.Enabled = false;
            }
        }

        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // verifica di inizializzazione dati
            if (!VerifyDate())
                return;

            AcDb.Entity eEntCont;
            // Only a return of 0 proceeds. The filter limits the pick to LWPOLYLINE and POLYLINE
            // entities.
            int iRetCont = AnpPromptMng.SelectEntity(out eEntCont, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyCont, "");
            if (iRetCont == 1)
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgPolyError);

            // A return of 1 shows the warning above before reaching this return. Any other nonzero
            // code returns silently, leaving the dialog open.
            if (iRetCont != 0)
                return;

            // otteniamo l'id della polilinea rappresentante il contorno del poligono
            AcDb.ObjectId cPolyBorderId = eEntCont.ObjectId;


            // crea la superficie di gradoni
            CreaSurface(cPolyBorderId);

        }

        /// <summary>
        /// Same flow as the link handler: validate, pick a polyline, then build from that polyline
        /// rather than from m_cSurface.PolyId.
        /// </summary>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            // verifica di inizializzazione dati
            if (!VerifyDate())
                return;


            AcDb.Entity eEntCont;
            int iRetCont = AnpPromptMng.SelectEntity(out eEntCont, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyCont, "");
            if (iRetCont == 1)
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgPolyError);

            if (iRetCont != 0)
                return;

            // otteniamo l'id della polilinea rappresentato il contorno del poligono
            AcDb.ObjectId cPolyBorderId = eEntCont.ObjectId;

            // crea la superficie di gradoni
            CreaSurface(cPolyBorderId);

        }



        /// <summary>
        /// Checks run in order and stop at the first failure, which shows one warning and returns
        /// false. The order is model selected, name not empty, name accepted by
        /// AnpUtil.IsCorrectName, and name not used by another surface.
        /// </summary>
        private bool VerifyDate()
        {

            if (m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorModelSel);
                return false;
            }

            if (string.IsNullOrEmpty(m_txtName.Text))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgAttInsNomeLayer);
                return false;
            }

            // verifica correttezza nome
            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // An existing name is rejected only if it belongs to a surface other than the one
            // being edited.
            if (ExistSupGradoni(m_txtName.Text))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgAttName + m_txtName.Text + Properties.AnpCustomResource.msgAlredyExist, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Reads all inputs, runs the creation, then closes the dialog. The only exit before
        /// creation is declining the zero-elevation prompt, which keeps the dialog open.
        /// </summary>
        private void CreaSurface(AcDb.ObjectId cPolyBorderId)
        {

            #region estrazione dati

            string csName = m_txtName.Text;
            bool bCreaVasca = m_ckCreaVasca.Checked;
            bool bQuotaSup = m_ckQuotaSup.Checked;

            double dQuotaStart = (double)m_numQuotaStart.Value;
            double dPedata = (double)m_numPedata.Value;
            double dAlzata = (double)m_numAlzata.Value;
            double dAngolo = (double)m_numAngle.Value;
            // m_numPedate has no DecimalPlaces set, so the int cast takes a whole number of at
            // least 1.
            int dNumPedate = (int)m_numPedate.Value;

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            bool bExtSurface = m_ckDrawSurfExt.Checked;
            bool bDrawVincoli = m_ckDrawVincoli.Checked;
            bool bConvessi = m_ckConvessi.Checked;

            // estrai quota iniziale
            if (dQuotaStart == 0)
            {
                // A start elevation of exactly 0 asks for confirmation. Answering No returns
                // before anything is created.
                if (MessageBox.Show(Properties.AnpCustomResource.msgQuotaInitZero, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
            }

            #endregion estrazione dati

            this.Cursor = Cursors.WaitCursor;

            AnpTerrainMng cMng = new AnpTerrainMng();
            cMng.CreaSurfaceGradoni(m_cSurface.ObjectId, cPolyBorderId, csName, cModel, dQuotaStart, dPedata, dAlzata, dAngolo, dNumPedate, bCreaVasca, bQuotaSup, bExtSurface, bDrawVincoli, bConvessi);
            this.Cursor = Cursors.Arrow;

            // The palette is reinitialised after CreaSurfaceGradoni returns and before the dialog
            // closes.
            Program.MainPalette.InitializeControl();

            base.Close();
        }

        #endregion Costruttori

        #region Eventi Form

        /// <summary>
        /// Fills the model combo from the database, then copies the stored surface values into the
        /// controls. Assigning NumericUpDown.Value throws if the value lies outside the control's
        /// Minimum/Maximum. The stored values must therefore fit the ranges set in
        /// InitializeComponent, for example an angle of 0 to 90.
        /// </summary>
        private void AnpSpSurfGradoniDlg_Load(object sender, EventArgs e)
        {
            // carica i modelli disponibili
            List<AnpModel> cModelsList;
            // If loading fails, the combo keeps no items and SelectedItem stays null. VerifyDate
            // and OK then both refuse to proceed.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModelItem in cModelsList)
                {
                    m_cmbModelli.Items.Add(cModelItem);
                }

                // seleziona il primo modello
                if (cModelsList.Count > 0)
                    m_cmbModelli.SelectedIndex = 0;
            }

            // estrai dati definiti

            m_txtName.Text = m_cSurface.Name;
            m_ckCreaVasca.Checked = m_cSurface.CreaVasca;
            m_ckQuotaSup.Checked = m_cSurface.QuoteSup;
            m_ckDrawSurfExt.Checked = m_cSurface.CreateSurfExtern;
            m_ckConvessi.Checked = m_cSurface.CreaSurfConvessa;

            m_numQuotaStart.Value = (decimal)m_cSurface.QuotaStart;
            m_numPedata.Value = (decimal)m_cSurface.Pedata;
            m_numAlzata.Value = (decimal)m_cSurface.Alzata;
            m_numAngle.Value = (decimal)m_cSurface.AngoloPendenza;
            m_numPedate.Value = (decimal)m_cSurface.NumPedate;

            AnpModel cModel;
            // restituisce il modello
            if (Program.AnpDocument.Database.GetModel(m_cSurface.ModelHandle, out cModel))
            {
                // Matching is by name, not by reference. The loop does not break, so with
                // duplicate names the last match wins.
                for (int i = 0; i < cModelsList.Count; i++)
                {
                    if (cModelsList[i].Name == cModel.Name)
                        m_cmbModelli.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Rebuilds from the polyline already stored in the surface. Only the polyline and the
        /// model selection are checked here; the name checks in VerifyDate run only on the two
        /// selection paths.
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {

            // The stored id must be non-null, valid and not erased in the drawing before it is
            // passed on.
            if (m_cSurface.PolyId.IsErased == true || m_cSurface.PolyId.IsNull == true || m_cSurface.PolyId.IsValid == false)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoPolySel);
                return;
            }

            // verifica di inizializzazione dati
            if (m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            CreaSurface(m_cSurface.PolyId);

        }

        #endregion Eventi Form

        #region funzioni private

        /// <summary>
        /// Returns true only if another stored surface has exactly csName. The comparison is
        /// case-sensitive string equality. Any element named like m_cSurface is skipped. For
        /// example, editing "A" and keeping "A" gives false. Typing "B" while a surface "B" exists
        /// gives true, but "b" gives false.
        /// </summary>
        private bool ExistSupGradoni(string csName)
        {
            List<AnpSurfaceGradoni> cListSurfGradoni;
            Program.AnpDocument.Database.LoadSuperficiGradoniFromDb(out cListSurfGradoni);

            foreach (AnpSurfaceGradoni cElem in cListSurfGradoni)
            {
                if (cElem.Name == m_cSurface.Name)
                    continue;

                if (cElem.Name == csName)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion funzioni private

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numPedata;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numAlzata;
        private System.Windows.Forms.NumericUpDown m_numAngle;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_numQuotaStart;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.NumericUpDown m_numPedate;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox m_ckCreaVasca;
        private System.Windows.Forms.CheckBox m_ckQuotaSup;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox m_ckDrawSurfExt;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox m_ckDrawVincoli;
        private System.Windows.Forms.CheckBox m_ckConvessi;

        /// <summary>
        /// Releases the designer's component container before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and sets their input ranges. Pedata accepts 0.1 to 10000 (default 5)
        /// and Alzata accepts 0 to 10000 in steps of 0.1 (default 2). The angle runs from 0 to 90
        /// (default 45), QuotaStart runs from −10000 to 10000 with two decimals, and Pedate has a
        /// minimum of 1 (default 3). The close button is local, returns DialogResult.Cancel and is
        /// the form's CancelButton, so Escape closes the dialog without creating anything.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_cBtnClose;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSpSurfGradoniDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numPedata = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_numAlzata = new System.Windows.Forms.NumericUpDown();
            this.m_numAngle = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_numQuotaStart = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_numPedate = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_ckCreaVasca = new System.Windows.Forms.CheckBox();
            this.m_ckQuotaSup = new System.Windows.Forms.CheckBox();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_ckDrawVincoli = new System.Windows.Forms.CheckBox();
            this.m_ckDrawSurfExt = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_ckConvessi = new System.Windows.Forms.CheckBox();
            m_cBtnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPedata)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAlzata)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngle)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPedate)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cBtnClose
            // 
            resources.ApplyResources(m_cBtnClose, "m_cBtnClose");
            m_cBtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_cBtnClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_cBtnClose.Name = "m_cBtnClose";
            m_cBtnClose.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_numPedata
            // 
            this.m_numPedata.DecimalPlaces = 1;
            resources.ApplyResources(this.m_numPedata, "m_numPedata");
            this.m_numPedata.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_numPedata.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numPedata.Name = "m_numPedata";
            this.m_numPedata.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // m_numAlzata
            // 
            this.m_numAlzata.DecimalPlaces = 1;
            this.m_numAlzata.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numAlzata, "m_numAlzata");
            this.m_numAlzata.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_numAlzata.Name = "m_numAlzata";
            this.m_numAlzata.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // m_numAngle
            // 
            resources.ApplyResources(this.m_numAngle, "m_numAngle");
            this.m_numAngle.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngle.Name = "m_numAngle";
            this.m_numAngle.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_linkSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_linkSelPoly
            // 
            resources.ApplyResources(this.m_linkSelPoly, "m_linkSelPoly");
            this.m_linkSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_numQuotaStart
            // 
            this.m_numQuotaStart.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numQuotaStart, "m_numQuotaStart");
            this.m_numQuotaStart.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_numQuotaStart.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.m_numQuotaStart.Name = "m_numQuotaStart";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.Name = "m_txtName";
            // 
            // m_numPedate
            // 
            resources.ApplyResources(this.m_numPedate, "m_numPedate");
            this.m_numPedate.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numPedate.Name = "m_numPedate";
            this.m_numPedate.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_ckCreaVasca
            // 
            resources.ApplyResources(this.m_ckCreaVasca, "m_ckCreaVasca");
            this.m_ckCreaVasca.Name = "m_ckCreaVasca";
            this.m_ckCreaVasca.UseVisualStyleBackColor = true;
            // 
            // m_ckQuotaSup
            // 
            resources.ApplyResources(this.m_ckQuotaSup, "m_ckQuotaSup");
            this.m_ckQuotaSup.Name = "m_ckQuotaSup";
            this.m_ckQuotaSup.UseVisualStyleBackColor = true;
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_ckDrawVincoli);
            this.groupBox2.Controls.Add(this.m_ckDrawSurfExt);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_ckDrawVincoli
            // 
            resources.ApplyResources(this.m_ckDrawVincoli, "m_ckDrawVincoli");
            this.m_ckDrawVincoli.ForeColor = System.Drawing.Color.Black;
            this.m_ckDrawVincoli.Name = "m_ckDrawVincoli";
            this.m_ckDrawVincoli.UseVisualStyleBackColor = true;
            // 
            // m_ckDrawSurfExt
            // 
            resources.ApplyResources(this.m_ckDrawSurfExt, "m_ckDrawSurfExt");
            this.m_ckDrawSurfExt.ForeColor = System.Drawing.Color.Black;
            this.m_ckDrawSurfExt.Name = "m_ckDrawSurfExt";
            this.m_ckDrawSurfExt.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_ckConvessi);
            this.groupBox3.Controls.Add(this.m_ckCreaVasca);
            this.groupBox3.Controls.Add(this.m_ckQuotaSup);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_ckConvessi
            // 
            resources.ApplyResources(this.m_ckConvessi, "m_ckConvessi");
            this.m_ckConvessi.Name = "m_ckConvessi";
            this.m_ckConvessi.UseVisualStyleBackColor = true;
            // 
            // AnpSpSurfGradoniDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_cBtnClose;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_numPedate);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_numQuotaStart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_cBtnClose);
            this.Controls.Add(this.m_numAngle);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_numAlzata);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_numPedata);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSpSurfGradoniDlg";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.AnpSpSurfGradoniDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_numPedata)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAlzata)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngle)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPedate)).EndInit();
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
