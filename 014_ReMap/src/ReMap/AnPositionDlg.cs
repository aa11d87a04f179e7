/*
 * Shows the latest GPS position as text and lets the user stop tracking or open a map there.
 * Outside code calls SetGpsPosition with each new fix, which stores it. The map button therefore
 * uses the last position received, which is 0.0, 0.0 before any call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ReMap
{
    public class AnPositionDlg : AnBaseDlg
    {
        private double m_dLatitude;
        private double m_dLongitude;

        private IContainer components = null;
        private Label label2;
        private TextBox m_txtPosition;
        private Button m_btnStop;
        private Button btnMapIt;

        // ------------------------ constructors -----------------------

        #region constructors

        public AnPositionDlg()
        {
            InitializeComponent();
        }
        #endregion

        // ------------------------ public functions -----------------------

        #region public functions

        public void SetGpsPosition(double dLatitude, double dLongitude)
        {
            m_dLatitude = dLatitude;
            m_dLongitude = dLongitude;

            // DoEvents before and after the update lets the dialog handle pending messages and
            // repaint while the caller keeps the UI thread busy.
            Application.DoEvents();

            m_txtPosition.Text = AnpConvertAngle.DegToDms(dLatitude) + " " +
                                          AnpConvertAngle.DegToDms(dLongitude);
            Application.DoEvents();  
        }
        #endregion

        // -------------------------- event handler ------------------------

        #region event handler

        private void m_btnStop_Click(object sender, EventArgs e)
        {
            // Answering No leaves tracking running and the dialog open. Yes stops the GPS through
            // the tracker palette and then closes.
            if (MessageBox.Show(AnpCustomResource.msgSureInterrOp, "",
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) return;

            Program.m_cTrackerPalette.StopGps();
            Close();
        }
        private void btnMapIt_Click(object sender, EventArgs e)
        {
            var cGoogleMapDlg = new AnGoogleMapDlg(AnpConvertAngle.DegToDms(m_dLatitude),
                                                             AnpConvertAngle.DegToDms(m_dLongitude));
            // Opened modeless, so this dialog stays usable, and each click opens a new map dialog.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(cGoogleMapDlg);
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione struttura

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnPositionDlg));
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtPosition = new System.Windows.Forms.TextBox();
            this.m_btnStop = new System.Windows.Forms.Button();
            this.btnMapIt = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // m_txtPosition
            // 
            resources.ApplyResources(this.m_txtPosition, "m_txtPosition");
            this.m_txtPosition.Name = "m_txtPosition";
            // 
            // m_btnStop
            // 
            resources.ApplyResources(this.m_btnStop, "m_btnStop");
            this.m_btnStop.Name = "m_btnStop";
            this.m_btnStop.UseVisualStyleBackColor = true;
            this.m_btnStop.Click += new System.EventHandler(this.m_btnStop_Click);
            // 
            // btnMapIt
            // 
            resources.ApplyResources(this.btnMapIt, "btnMapIt");
            this.btnMapIt.Name = "btnMapIt";
            this.btnMapIt.UseVisualStyleBackColor = true;
            this.btnMapIt.Click += new System.EventHandler(this.btnMapIt_Click);
            // 
            // AnPositionDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnMapIt);
            this.Controls.Add(this.m_btnStop);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtPosition);
            this.Name = "AnPositionDlg";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
