/*
 * Shows a modal dialog that asks for one distance. OK copies the number box into the Distance
 * property and closes with DialogResult.OK. Cancel closes with DialogResult.Cancel and leaves
 * Distance untouched, so the caller should read Distance only after checking the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MasterMap
{
    public class AnGetDistanceDlg : AnBaseDlg
    {
        /// <summary>
        /// Stays 0 unless OK is pressed or a caller assigns Distance; assigning it does not change
        /// the number box, which starts at its own default.
        /// </summary>
        private double m_dDistance;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_NumDistance;
        private System.Windows.Forms.Label label2;

        public double Distance
        {
            get { return m_dDistance; }
            set { m_dDistance = value; }
        }

        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AnGetDistanceDlg()
        {
            InitializeComponent();

            m_NumDistance.Select();
            m_NumDistance.Focus();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // The box's Maximum, set in InitializeComponent, is 10,000,000,000, so the copied
            // distance never exceeds that.
            m_dDistance = (double)m_NumDistance.Value;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #region "RESOURCE CODE"
        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnGetDistanceDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.m_NumDistance = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDistance)).BeginInit();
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
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_NumDistance
            // 
            resources.ApplyResources(this.m_NumDistance, "m_NumDistance");
            this.m_NumDistance.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            this.m_NumDistance.Name = "m_NumDistance";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // AnGetDistanceDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_NumDistance);
            this.Controls.Add(this.label1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnGetDistanceDlg";
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion "RESOURCE CODE"
    }
}
