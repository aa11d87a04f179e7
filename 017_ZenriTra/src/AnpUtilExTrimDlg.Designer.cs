using System.ComponentModel;
using System.Windows.Forms;
using Properties = ZenriTra.Properties;

namespace ZenriTra
{
    partial class AnpUtilExTrimDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private IContainer components = null;
        private ComboBox m_cmbModelli;
        private Label label3;
        private GroupBox groupBox1;
        private LinkLabel m_cLblSelPoly;
        private Button m_cBtnSelPolyLine;
        private Label label1;
        private GroupBox groupBox2;
        private RadioButton radioButton2;
        private RadioButton m_rbNascondi;
        private GroupBox groupBox3;
        private RadioButton m_rbAllEntities;
        private RadioButton m_rbModel;
        private Label label2;
        private GroupBox groupBox4;
        private CheckBox m_ckPolyOnPoly;

        /// <summary>
        /// Pulire le risorse in uso.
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

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpUtilExTrimDlg));
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.m_rbNascondi = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_rbAllEntities = new System.Windows.Forms.RadioButton();
            this.m_rbModel = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_ckPolyOnPoly = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Button m_cBtnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.m_cLblSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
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
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButton2);
            this.groupBox2.Controls.Add(this.m_rbNascondi);
            this.groupBox2.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabStop = true;
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // m_rbNascondi
            // 
            resources.ApplyResources(this.m_rbNascondi, "m_rbNascondi");
            this.m_rbNascondi.Checked = true;
            this.m_rbNascondi.Name = "m_rbNascondi";
            this.m_rbNascondi.TabStop = true;
            this.m_rbNascondi.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_rbAllEntities);
            this.groupBox3.Controls.Add(this.m_rbModel);
            this.groupBox3.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_rbAllEntities
            // 
            resources.ApplyResources(this.m_rbAllEntities, "m_rbAllEntities");
            this.m_rbAllEntities.Name = "m_rbAllEntities";
            this.m_rbAllEntities.UseVisualStyleBackColor = true;
            this.m_rbAllEntities.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // m_rbModel
            // 
            resources.ApplyResources(this.m_rbModel, "m_rbModel");
            this.m_rbModel.Checked = true;
            this.m_rbModel.Name = "m_rbModel";
            this.m_rbModel.TabStop = true;
            this.m_rbModel.UseVisualStyleBackColor = true;
            this.m_rbModel.CheckedChanged += new System.EventHandler(this.radioButton4_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.m_ckPolyOnPoly);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // m_ckPolyOnPoly
            // 
            resources.ApplyResources(this.m_ckPolyOnPoly, "m_ckPolyOnPoly");
            this.m_ckPolyOnPoly.Name = "m_ckPolyOnPoly";
            this.m_ckPolyOnPoly.UseVisualStyleBackColor = true;
            // 
            // m_cBtnCancel
            // 
            resources.ApplyResources(m_cBtnCancel, "m_cBtnCancel");
            m_cBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_cBtnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_cBtnCancel.Name = "m_cBtnCancel";
            m_cBtnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpUtilExTrimDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_cBtnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(m_cBtnCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Name = "AnpUtilExTrimDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.AnpUtilExTrimDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
