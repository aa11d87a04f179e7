/*
 * Modal dialog that imports points from drawing blocks into a named group, using a model loaded
 * from the database. On load, the model list fills the combo. OK validates the group name and the
 * model, gathers the two numeric sizes, the attribute names and the zero-point option, and hands
 * them to AnpPointsMng.ImportFileFromBlocks. The attribute names can be typed or picked by
 * selecting a block in the editor, which opens AnpPointsAttrBlockDlg for that block. The dialog
 * closes itself only when the import reports success.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpPointsImpBlocksDlg : AnpBaseDlg
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds AnpModel instances shown by their Name property, so on OK the SelectedItem can be
        /// cast back to AnpModel.
        /// </summary>
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown m_numFontSize;
        private System.Windows.Forms.NumericUpDown m_NumScale;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtGroupName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox m_txtAttrQuota;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtAttrName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtAttrDescr;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox m_ckExcludePointsZero;

        public AnpPointsImpBlocksDlg(string csGroupName)
        {
            InitializeComponent();

            // Prefills the group name passed by the caller, and the user can still edit it before
            // pressing OK.
            m_txtGroupName.Text = csGroupName;
        }

        private void AnpPointsImpBlocksDlg_Load(object sender, EventArgs e)
        {
            // Caricamento modelli dal DB
            if (Program.AnpDocument.Database.LoadModelsFromDb(out var arrayModels))
            {
                AnpModel cModel;

                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();

                for (int i = 0; i < arrayModels.Count; i++)
                {
                    cModel = arrayModels[i];
                    m_cmbModelli.Items.Add(cModel);
                }
                if (arrayModels.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }


        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_txtGroupName.Text))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNameRequired);
                return;
            }

            if (m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            // Prendo Modello selezionato
            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            // Dimensione Simbolo
            double dSimbol = (double)m_numFontSize.Value;

            // Altezza Testo
            double dTxtHeigth = (double)m_NumScale.Value;

            // Nomi Gruppo
            string csNomeGruppo = m_txtGroupName.Text;
            // Combines the shared layer prefix with the upper-cased group name: group "rilievo"
            // gives LayerPunti + "_RILIEVO". The group name itself is passed on unchanged.
            string csNomeLayerPunti = AnpCommon.LayerPunti + "_" + m_txtGroupName.Text.ToUpper();

            bool bIsSave = true; // N.C.

            // The checkbox is checked by default in the designer.
            bool bNotPointZero = m_ckExcludePointsZero.Checked;

            // Attributi
            string csNomepunto = m_txtAttrName.Text;
            string csQuotapunto = m_txtAttrQuota.Text;
            string csDescrpunto = m_txtAttrDescr.Text;

            // The wait cursor covers the import, which runs synchronously on the UI thread.
            Cursor = Cursors.WaitCursor;

            AnpPointsMng cPtsMng = new AnpPointsMng();
            bool bFlgImported = cPtsMng.ImportFileFromBlocks(cModel, csNomeLayerPunti, csNomeGruppo,
                dSimbol, dTxtHeigth, bIsSave, csNomepunto, csQuotapunto, csDescrpunto, bNotPointZero);

            Cursor = Cursors.Arrow;

            // On a failed import the dialog stays open, so the user can change the settings and
            // retry.
            if (bFlgImported)
            {
                this.Close();
            }
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectAttributeFromBlock();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectAttributeFromBlock();
        }


        /// <summary>
        /// Prompts in the editor for a single block reference, then lets the user map its
        /// attributes onto the three attribute text boxes.
        /// </summary>
        private void SelectAttributeFromBlock()
        {
            Entity cBlock;
            int iret;

            // Result 1 is an empty Enter, which writes a message and repeats the prompt. Result 2
            // cancels. Any other result goes on with the selected entity.
            do
            {
                iret = AnpPromptMng.SelectEntity(out cBlock,
                    "BLOCKREFERENCE,INSERT",
                    Properties.AnpCustomResource.msgSelBlock, "");

                if (iret == 1)
                {
                    // Press Enter with Empty
                    Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
                }

            } while (iret == 1); // Press Enter with Empty

            if (iret == 2)
            {
                return; // Cancel operation
            }

            AnpPointsAttrBlockDlg cDlg = new AnpPointsAttrBlockDlg(cBlock as BlockReference);
            if (cDlg.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }

            // Assegno attributi
            if (!string.IsNullOrEmpty(cDlg.DescrizionePunto))
            {
                m_txtAttrDescr.Text = cDlg.DescrizionePunto;
            }
            if (!string.IsNullOrEmpty(cDlg.NomePunto))
            {
                m_txtAttrName.Text = cDlg.NomePunto; ;
            }
            if (!string.IsNullOrEmpty(cDlg.QuotaPunto))
            {
                m_txtAttrQuota.Text = cDlg.QuotaPunto;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Cancel button has no Click handler; its DialogResult of Cancel is what closes the
        /// modal dialog. Models are loaded through the Load event wired here, not in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsImpBlocksDlg));
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.m_NumScale = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtGroupName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_ckExcludePointsZero = new System.Windows.Forms.CheckBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_txtAttrDescr = new System.Windows.Forms.TextBox();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtAttrQuota = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_txtAttrName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.m_numFontSize);
            this.groupBox1.Controls.Add(this.m_NumScale);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_numFontSize
            // 
            this.m_numFontSize.DecimalPlaces = 1;
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numFontSize.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_numFontSize.Name = "m_numFontSize";
            this.m_numFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            // 
            // m_NumScale
            // 
            resources.ApplyResources(this.m_NumScale, "m_NumScale");
            this.m_NumScale.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_NumScale.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumScale.Name = "m_NumScale";
            this.m_NumScale.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtGroupName
            // 
            this.m_txtGroupName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtGroupName, "m_txtGroupName");
            this.m_txtGroupName.Name = "m_txtGroupName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.m_ckExcludePointsZero);
            this.groupBox2.Controls.Add(this.m_cLblSelPoly);
            this.groupBox2.Controls.Add(this.m_txtAttrDescr);
            this.groupBox2.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_txtAttrQuota);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.m_txtAttrName);
            this.groupBox2.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_ckExcludePointsZero
            // 
            resources.ApplyResources(this.m_ckExcludePointsZero, "m_ckExcludePointsZero");
            this.m_ckExcludePointsZero.Checked = true;
            this.m_ckExcludePointsZero.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckExcludePointsZero.Name = "m_ckExcludePointsZero";
            this.m_ckExcludePointsZero.UseVisualStyleBackColor = true;
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_txtAttrDescr
            // 
            this.m_txtAttrDescr.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtAttrDescr, "m_txtAttrDescr");
            this.m_txtAttrDescr.Name = "m_txtAttrDescr";
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_txtAttrQuota
            // 
            this.m_txtAttrQuota.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtAttrQuota, "m_txtAttrQuota");
            this.m_txtAttrQuota.Name = "m_txtAttrQuota";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_txtAttrName
            // 
            this.m_txtAttrName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtAttrName, "m_txtAttrName");
            this.m_txtAttrName.Name = "m_txtAttrName";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // AnpPointsImpBlocksDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtGroupName);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpPointsImpBlocksDlg";
            this.Load += new System.EventHandler(this.AnpPointsImpBlocksDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
