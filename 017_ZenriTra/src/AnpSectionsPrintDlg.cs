/*
 * Lets the user choose which sections of a profile to lay out as printed pages, set the page grid
 * and sheet size, and pick an insertion point in the drawing. On load the list view is filled from
 * the section list, skipping sections whose reference point is still the origin, with every row
 * checked and tagged with its section. Check boxes select or deselect all rows or reverse the list
 * order, and the format combo either fills the sheet size from a standard format or unlocks it for
 * manual entry. OK gathers the checked sections, asks for a point while the dialog is hidden, and
 * passes everything to AnpSectionsMng.PrintPageSections.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpSectionsPrintDlg : AnpBaseDlg
    {
        #region Membri
        /// <summary>
        /// Sections as received; m_ckInvert_CheckedChanged replaces it with a reversed copy, and
        /// its count also decides whether the whole profile is being printed.
        /// </summary>
        private List<AnpSection> m_cSectionsList;
        private AnpProfile m_cProfile;           // Profilo in cui riportare i punti
        #endregion

        #region Costruttore
        /// <summary>
        /// Costruttore principale.
        /// </summary>
        public AnpSectionsPrintDlg(AnpProfile cProfile, List<AnpSection> cSections)
        {
            // Inizializzo la gui.
            InitializeComponent();

            // Salvo le sezioni.
            m_cSectionsList = cSections;

            // Salvo il profilo.
            m_cProfile = cProfile;
        }
        #endregion

        #region Eventi
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // The dialog closes with OK even when PrintSections stops early for an empty selection
            // or a cancelled point pick.
            PrintSections();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            // Chiudo il dialogo.
            Close();
        }

        private void AnpSectionsPrintDlg_Load(object sender, EventArgs e)
        {
            InitGriglia();
        }

        void InitGriglia()
        {
            // Clearing first lets the method run again after the order is reversed; each rebuild
            // checks every row again, dropping earlier unticks.
            m_cLVSections.Items.Clear();
            foreach (AnpSection cSection in m_cSectionsList)
            {
                // Controllo se la sezione è validata
                if (cSection.PointRef == Point3d.Origin)
                    continue;

                ListViewItem cItem = m_cLVSections.Items.Add(cSection.Name);
                cItem.Checked = true;
                // The tag carries the section so PrintSections can read it back from the checked
                // rows.
                cItem.Tag = cSection;
            }
        }


        private void m_ckSelAll_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the master box state to every row; ticking rows one by one does not change
            // the master box.
            bool bChecked = false;
            if (m_ckSelAll.Checked)
                bChecked = true;

            foreach (ListViewItem cItem in m_cLVSections.Items)
            {
                cItem.Checked = bChecked;
            }
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Builds the list of checked sections in list order, which may be reversed, stops with a
        /// warning if none are checked, then gets the insertion point and the layout values and
        /// hands them to the manager.
        /// </summary>
        void PrintSections()
        {
            List<AnpSection> cSections = new List<AnpSection>();
            foreach (ListViewItem cItem in m_cLVSections.Items)
            {
                if (!cItem.Checked) continue;
                AnpSection cSect = cItem.Tag as AnpSection;

                cSections.Add(cSect);
            }

            // Controllo numero di sezioni selezionate
            if (cSections.Count == 0)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorNoSectSel);
                return;
            }

            // The form is made transparent so the drawing can be seen while the point is picked; a
            // positive return from SelectPoint aborts without printing, and visibility is restored
            // on both paths.
            this.Opacity = 0;
            Point3d cPointPlot;
            if (AnpPromptMng.SelectPoint(out cPointPlot, AnpCustomResource.msgSelNuovoPuntoPlot) > 0)
            {
                this.Opacity = 100;
                return;
            }
            this.Opacity = 100;

            // The casts from decimal drop any fraction; the designer limits rows and columns per
            // page to 1..20, column width and row height to 0..500 with default 80, and the
            // maximum, default 9, to 0..500.
            int nWidCol = (int)m_numNWidCol.Value;
            int nHeigRow = (int)m_numHeigRow.Value;
            int nRows = (int)m_numNRow.Value;
            int nCol = (int)m_numNColPage.Value;
            int nMaxTx = (int)m_numMax.Value;

            // The header on every page is always on, as is the fixed frame of 5 below.
            bool bHeadOnPage = true;
            bool bBox = m_ckBox.Checked;

            double dWBox = (double)m_numWFoglioU.Value;
            double dHBox = (double)m_numHFoglioU.Value;
            double dFrame = 5;

            // bAllProfile is false whenever fewer sections are checked than the full list holds,
            // counting hidden ones: with 10 sections of which 2 sit at the origin, ticking all 8
            // visible rows gives 8 < 10 and so false.
            bool bAllProfile = true;
            if (cSections.Count < m_cSectionsList.Count)
                bAllProfile = false;

            // The wait cursor is set before the manager work, and the manager is disposed when the
            // using block ends.
            Cursor = Cursors.WaitCursor;
            // Stampa sezioni
            using (AnpSectionsMng cMng = new AnpSectionsMng())
            {
                // Stampo le pagine
                cMng.PrintPageSections(cPointPlot,
                    m_cProfile,
                    cSections,
                    nCol,
                    nWidCol,
                    nHeigRow,
                    bHeadOnPage,
                    nRows,
                    nMaxTx,
                    bBox,
                    dHBox,
                    dWBox,
                    dFrame,
                    m_cmbBox.SelectedIndex,
                    bAllProfile);
            }
        }


        private void m_cmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nSelFormat = m_cmbBox.SelectedIndex;

            // Index -1 means no format is chosen yet, so the size boxes are left as they are.
            if (nSelFormat == -1)
                return;

            // Se su di un formato standard.
            if (nSelFormat <= 4)
            {
                // Indices 0 to 4, the first five combo entries, are standard formats: GetBoxSize
                // is asked for that format at scale 1, and its width and height fill the now
                // locked boxes, while index 5 unlocks them for typing.
                double dScale, dHFoglioU, dWFoglioU;
                // Dimensioni foglio al cambio formato
                AnpCommon.GetBoxSize(m_cmbBox.SelectedIndex, 1, out dWFoglioU, out dHFoglioU, out dScale);

                // Imposto i controlli a video.
                m_numHFoglioU.Value = (decimal)dHFoglioU;
                m_numWFoglioU.Value = (decimal)dWFoglioU;

                // Li disattivo.
                m_numHFoglioU.Enabled = false;
                m_numWFoglioU.Enabled = false;
            }
            else
            {
                // Li attivo (su inserimento manuale).
                m_numHFoglioU.Enabled = true;
                m_numWFoglioU.Enabled = true;
            }
        }

        /// <summary>
        /// The designer also gives this button DialogResult.Cancel; this handler sets the same
        /// result and closes.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Chiudo il dialogo.
            Close();
        }

        private void m_ckInvert_CheckedChanged(object sender, EventArgs e)
        {
            // This runs on both tick and untick, so each change of the box reverses the order once
            // and two changes restore it; InitGriglia then rebuilds the rows with all of them
            // checked.
            List<AnpSection> cInvertList = new List<AnpSection>();
            for (int i = m_cSectionsList.Count - 1; i >= 0; i--)
            {
                cInvertList.Add(m_cSectionsList[i]);
            }
            m_cSectionsList = cInvertList;
            InitGriglia();
        }
        #endregion

        /// <summary>
        /// Cancellazione risorse.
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
        /// Metodo richiesto per il supporto del Designer.
        /// E' possibile modificare i propri contenuti con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            var m_btnOk = new System.Windows.Forms.Button();
            var m_btnCancel = new System.Windows.Forms.Button();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsPrintDlg));
            m_ckSelAll = new System.Windows.Forms.CheckBox();
            m_lblTitolo = new System.Windows.Forms.Label();
            m_cLVSections = new System.Windows.Forms.ListView();
            m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            groupBox2 = new System.Windows.Forms.GroupBox();
            label2 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            m_numHeigRow = new System.Windows.Forms.NumericUpDown();
            label5 = new System.Windows.Forms.Label();
            m_numNWidCol = new System.Windows.Forms.NumericUpDown();
            m_numNRow = new System.Windows.Forms.NumericUpDown();
            m_numMax = new System.Windows.Forms.NumericUpDown();
            label8 = new System.Windows.Forms.Label();
            m_numNColPage = new System.Windows.Forms.NumericUpDown();
            groupBox3 = new System.Windows.Forms.GroupBox();
            m_numHFoglioU = new System.Windows.Forms.NumericUpDown();
            label9 = new System.Windows.Forms.Label();
            m_numWFoglioU = new System.Windows.Forms.NumericUpDown();
            label3 = new System.Windows.Forms.Label();
            m_cmbBox = new System.Windows.Forms.ComboBox();
            label6 = new System.Windows.Forms.Label();
            m_ckBox = new System.Windows.Forms.CheckBox();
            m_ckInvert = new System.Windows.Forms.CheckBox();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_numHeigRow).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_numNWidCol).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_numNRow).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_numMax).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_numNColPage).BeginInit();
            groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_numHFoglioU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_numWFoglioU).BeginInit();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(m_btnCancel_Click);
            // 
            // m_ckSelAll
            // 
            resources.ApplyResources(m_ckSelAll, "m_ckSelAll");
            m_ckSelAll.Checked = true;
            m_ckSelAll.CheckState = System.Windows.Forms.CheckState.Checked;
            m_ckSelAll.Name = "m_ckSelAll";
            m_ckSelAll.UseVisualStyleBackColor = true;
            m_ckSelAll.CheckedChanged += new System.EventHandler(m_ckSelAll_CheckedChanged);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cLVSections
            // 
            m_cLVSections.BackColor = System.Drawing.Color.White;
            m_cLVSections.CheckBoxes = true;
            m_cLVSections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { m_cColNomeEntita });
            resources.ApplyResources(m_cLVSections, "m_cLVSections");
            m_cLVSections.ForeColor = System.Drawing.Color.DimGray;
            m_cLVSections.FullRowSelect = true;
            m_cLVSections.GridLines = true;
            m_cLVSections.HideSelection = false;
            m_cLVSections.MultiSelect = false;
            m_cLVSections.Name = "m_cLVSections";
            m_cLVSections.UseCompatibleStateImageBehavior = false;
            m_cLVSections.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(label7);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(m_numHeigRow);
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(m_numNWidCol);
            groupBox2.Controls.Add(m_numNRow);
            groupBox2.Controls.Add(m_numMax);
            groupBox2.Controls.Add(label8);
            groupBox2.Controls.Add(m_numNColPage);
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // m_numHeigRow
            // 
            resources.ApplyResources(m_numHeigRow, "m_numHeigRow");
            m_numHeigRow.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            m_numHeigRow.Name = "m_numHeigRow";
            m_numHeigRow.Value = new decimal(new int[] { 80, 0, 0, 0 });
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.Name = "label5";
            // 
            // m_numNWidCol
            // 
            resources.ApplyResources(m_numNWidCol, "m_numNWidCol");
            m_numNWidCol.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            m_numNWidCol.Name = "m_numNWidCol";
            m_numNWidCol.Value = new decimal(new int[] { 80, 0, 0, 0 });
            // 
            // m_numNRow
            // 
            resources.ApplyResources(m_numNRow, "m_numNRow");
            m_numNRow.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            m_numNRow.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_numNRow.Name = "m_numNRow";
            m_numNRow.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // m_numMax
            // 
            resources.ApplyResources(m_numMax, "m_numMax");
            m_numMax.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            m_numMax.Name = "m_numMax";
            m_numMax.Value = new decimal(new int[] { 9, 0, 0, 0 });
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // m_numNColPage
            // 
            resources.ApplyResources(m_numNColPage, "m_numNColPage");
            m_numNColPage.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            m_numNColPage.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_numNColPage.Name = "m_numNColPage";
            m_numNColPage.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(m_numHFoglioU);
            groupBox3.Controls.Add(label9);
            groupBox3.Controls.Add(m_numWFoglioU);
            groupBox3.Controls.Add(label3);
            groupBox3.Controls.Add(m_cmbBox);
            groupBox3.Controls.Add(label6);
            groupBox3.Controls.Add(m_ckBox);
            resources.ApplyResources(groupBox3, "groupBox3");
            groupBox3.Name = "groupBox3";
            groupBox3.TabStop = false;
            // 
            // m_numHFoglioU
            // 
            m_numHFoglioU.DecimalPlaces = 2;
            resources.ApplyResources(m_numHFoglioU, "m_numHFoglioU");
            m_numHFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            m_numHFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_numHFoglioU.Name = "m_numHFoglioU";
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // m_numWFoglioU
            // 
            m_numWFoglioU.DecimalPlaces = 2;
            resources.ApplyResources(m_numWFoglioU, "m_numWFoglioU");
            m_numWFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            m_numWFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_numWFoglioU.Name = "m_numWFoglioU";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_cmbBox
            // 
            m_cmbBox.DisplayMember = "0";
            m_cmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cmbBox.FormattingEnabled = true;
            m_cmbBox.Items.AddRange(new object[] { resources.GetString("m_cmbBox.Items"), resources.GetString("m_cmbBox.Items1"), resources.GetString("m_cmbBox.Items2"), resources.GetString("m_cmbBox.Items3"), resources.GetString("m_cmbBox.Items4"), resources.GetString("m_cmbBox.Items5") });
            resources.ApplyResources(m_cmbBox, "m_cmbBox");
            m_cmbBox.Name = "m_cmbBox";
            m_cmbBox.SelectedIndexChanged += new System.EventHandler(m_cmbBox_SelectedIndexChanged);
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.BackColor = System.Drawing.Color.Transparent;
            label6.Name = "label6";
            // 
            // m_ckBox
            // 
            resources.ApplyResources(m_ckBox, "m_ckBox");
            m_ckBox.Name = "m_ckBox";
            m_ckBox.UseVisualStyleBackColor = true;
            // 
            // m_ckInvert
            // 
            resources.ApplyResources(m_ckInvert, "m_ckInvert");
            m_ckInvert.Name = "m_ckInvert";
            m_ckInvert.UseVisualStyleBackColor = true;
            m_ckInvert.CheckedChanged += new System.EventHandler(m_ckInvert_CheckedChanged);
            // 
            // AnpSectionsPrintDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_ckInvert);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(m_ckSelAll);
            Controls.Add(m_lblTitolo);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(m_cLVSections);
            Name = "AnpSectionsPrintDlg";
            Load += new System.EventHandler(AnpSectionsPrintDlg_Load);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)m_numHeigRow).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_numNWidCol).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_numNRow).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_numMax).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_numNColPage).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)m_numHFoglioU).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_numWFoglioU).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components;

        private CheckBox m_ckSelAll;
        private Label m_lblTitolo;
        private ListView m_cLVSections;
        private ColumnHeader m_cColNomeEntita;
        private GroupBox groupBox2;
        private Label label7;
        private Label label5;
        private NumericUpDown m_numNRow;
        private NumericUpDown m_numMax;
        private Label label8;
        private NumericUpDown m_numNColPage;
        private Label label2;
        private Label label1;
        private NumericUpDown m_numHeigRow;
        private NumericUpDown m_numNWidCol;
        private GroupBox groupBox3;
        private NumericUpDown m_numHFoglioU;
        private Label label9;
        private NumericUpDown m_numWFoglioU;
        private Label label3;
        /// <summary>
        /// Holds six entries loaded from resources, with index 5 as the manual size choice;
        /// SelectedIndex is passed to PrintPageSections as the box format and is -1 if nothing was
        /// chosen.
        /// </summary>
        private ComboBox m_cmbBox;
        private Label label6;
        private CheckBox m_ckBox;
        private CheckBox m_ckInvert;
    }
}
