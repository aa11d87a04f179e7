/*
 * Shows a modal dialog that asks for an X and a Y coordinate, starting either at zero or at values
 * passed to the constructor. The caller shows it and checks for DialogResult.OK, which is set by
 * the OK button or Enter, while Escape or Cancel gives Cancel. It then reads the numbers through
 * GetX and GetY.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MasterMap
{
    public class AnCoordPointDlg : AnBaseDlg
    {
        private System.Windows.Forms.NumericUpDown m_numCoordX;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numCoordY;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Both getters read the controls directly; they still work after ShowDialog returns
        /// because closing a modal form hides it rather than disposing it.
        /// </summary>
        public double GetX()
        {
            return (double)m_numCoordX.Value;
        }
        public double GetY()
        {
            return (double)m_numCoordY.Value;
        }
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        public AnCoordPointDlg()
        {
            InitializeComponent();
        }

        public AnCoordPointDlg(double dX, double dY)
        {
            InitializeComponent();

            // Each value must lie within -100,000,000..100,000,000, the range InitializeComponent
            // sets, or the Value setter throws ArgumentOutOfRangeException; a NaN or infinite
            // double makes the decimal cast throw first.
            m_numCoordX.Value = (decimal)dX;
            m_numCoordY.Value = (decimal)dY;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnCoordPointDlg));
            this.m_numCoordX = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numCoordY = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCoordX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCoordY)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_numCoordX
            // 
            this.m_numCoordX.DecimalPlaces = 3;
            resources.ApplyResources(this.m_numCoordX, "m_numCoordX");
            this.m_numCoordX.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.m_numCoordX.Minimum = new decimal(new int[] {
            100000000,
            0,
            0,
            -2147483648});
            this.m_numCoordX.Name = "m_numCoordX";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_numCoordY
            // 
            this.m_numCoordY.DecimalPlaces = 3;
            resources.ApplyResources(this.m_numCoordY, "m_numCoordY");
            this.m_numCoordY.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.m_numCoordY.Minimum = new decimal(new int[] {
            100000000,
            0,
            0,
            -2147483648});
            this.m_numCoordY.Name = "m_numCoordY";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // AnCoordPointDlg
            // 
            this.AcceptButton = m_btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_numCoordY);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_numCoordX);
            this.Controls.Add(this.label5);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnCoordPointDlg";
            ((System.ComponentModel.ISupportInitialize)(this.m_numCoordX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCoordY)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion "RESOURCE CODE"
    }
}
