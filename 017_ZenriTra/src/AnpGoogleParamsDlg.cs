/*
 * A dialog that collects three import options (a count from 5 to 1000, default 20, and two
 * checkboxes that start checked). On OK it passes them, with the IApplicationGE instance given to
 * the constructor, to AnpGoogleEarthMng.ImportSurfaceFromGoogleEarth, then closes with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpGoogleParamsDlg : AnpBaseDlg
    {
        private EARTHLib.IApplicationGE m_pGEI;
        // Variáveis de componente
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_ckTriangle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox m_ckImageExp;
        private System.Windows.Forms.NumericUpDown m_numCamp;
        public AnpGoogleParamsDlg(EARTHLib.IApplicationGE pGEI)
        {
            InitializeComponent();
            m_pGEI = pGEI;
        }
        void m_btnOk_Click(object sender, System.EventArgs e)
        {
            // The cast to int drops any fractional part of the decimal value. The spinner's
            // Minimum and Maximum keep the result within 5 to 1000.
            int nTinFaces = (int)m_numCamp.Value;
            bool bExportImage = m_ckImageExp.Checked;
            bool bNoTriang = m_ckTriangle.Checked;

            // The import runs synchronously before DialogResult is set. If it throws, the dialog
            // stays open and no result is set.
            AnpGoogleEarthMng pGoogleImp = new AnpGoogleEarthMng();
            pGoogleImp.ImportSurfaceFromGoogleEarth(m_pGEI, nTinFaces, bExportImage, bNoTriang);
            DialogResult = DialogResult.OK;
            Close();
        }
        void m_btnCancel_Click(object sender, EventArgs e)
        {
            // btnCan is also the form's CancelButton, so Esc takes this same path.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        // Limpar quaisquer recursos que estejam sendo usados.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //Necessário para suporte ao Projetista - não modifique
        //O método a seguir pode ser modificado usando o editor de código do Projetista.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleParamsDlg));
            System.Windows.Forms.Button btnOk;
            System.Windows.Forms.Button btnCan;
            groupBox1 = new System.Windows.Forms.GroupBox();
            label1 = new System.Windows.Forms.Label();
            m_ckTriangle = new System.Windows.Forms.CheckBox();
            label2 = new System.Windows.Forms.Label();
            m_ckImageExp = new System.Windows.Forms.CheckBox();
            m_numCamp = new System.Windows.Forms.NumericUpDown();
            btnOk = new System.Windows.Forms.Button();
            btnCan = new System.Windows.Forms.Button();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_numCamp)).BeginInit();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(btnOk, "m_btnOk");
            btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            btnOk.Name = "m_btnOk";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(btnCan, "m_btnCancel");
            btnCan.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCan.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            btnCan.Name = "m_btnCancel";
            btnCan.UseVisualStyleBackColor = true;
            btnCan.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.Color.Transparent;
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(m_ckTriangle);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(m_ckImageExp);
            groupBox1.Controls.Add(m_numCamp);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.ForeColor = System.Drawing.Color.DimGray;
            label1.Name = "label1";
            // 
            // m_ckTriangle
            // 
            resources.ApplyResources(m_ckTriangle, "m_ckTriangle");
            m_ckTriangle.BackColor = System.Drawing.Color.Transparent;
            m_ckTriangle.Checked = true;
            m_ckTriangle.CheckState = System.Windows.Forms.CheckState.Checked;
            m_ckTriangle.Name = "m_ckTriangle";
            m_ckTriangle.UseVisualStyleBackColor = false;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.BackColor = System.Drawing.Color.Transparent;
            label2.ForeColor = System.Drawing.SystemColors.ControlText;
            label2.Name = "label2";
            // 
            // m_ckImageExp
            // 
            resources.ApplyResources(m_ckImageExp, "m_ckImageExp");
            m_ckImageExp.BackColor = System.Drawing.Color.Transparent;
            m_ckImageExp.Checked = true;
            m_ckImageExp.CheckState = System.Windows.Forms.CheckState.Checked;
            m_ckImageExp.Name = "m_ckImageExp";
            m_ckImageExp.UseVisualStyleBackColor = false;
            // 
            // m_numCamp
            // 
            resources.ApplyResources(m_numCamp, "m_numCamp");
            m_numCamp.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            m_numCamp.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            m_numCamp.Name = "m_numCamp";
            m_numCamp.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // AnpGoogleParamsDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCan;
            Controls.Add(groupBox1);
            Controls.Add(btnOk);
            Controls.Add(btnCan);
            Name = "AnpGoogleParamsDlg";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(m_numCamp)).EndInit();
            ResumeLayout(false);
        }
    }
}
