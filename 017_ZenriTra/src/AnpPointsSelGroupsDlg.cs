/*
 * Lets the user pick one point group from a list and returns that group with its points. Load
 * fills the drop-down with every group and selects the first one. OK resolves the chosen group's
 * points, reading them from the layer with the group's name when the group holds none. The caller
 * reads the public fields after the dialog closes with OK.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra
{
    public class AnpPointsSelGroupsDlg : Form
    {
        /// <summary>
        /// Groups offered in the drop-down; the constructor sets it and Load reads it.
        /// </summary>
        public List<AnpGroupPoints> m_cGrPointsList;
        /// <summary>
        /// Points of the chosen group, or null when nothing was selected.
        /// </summary>
        public List<AnpPoint> m_cPointsList;
        
        public AnpGroupPoints m_cGrPoints;

        public AnpPointsSelGroupsDlg(List<AnpGroupPoints> cGrPointsList)
        {
            InitializeComponent();
            this.m_cGrPointsList = cGrPointsList;
        }

        void AnpPointsSelGroupsRotoDlg_Load(object sender, System.EventArgs e)
        {
            m_cmbGroupPointsTo.DisplayMember = "Name";
            m_cmbGroupPointsTo.Items.Clear();
            foreach (AnpGroupPoints cGrPoints in m_cGrPointsList)
            {
                m_cmbGroupPointsTo.Items.Add(cGrPoints);
            }
            if (m_cmbGroupPointsTo.Items.Count > 0)
            {
                m_cmbGroupPointsTo.SelectedIndex = 0;
            }
        }

        void m_btnOk_Click(object sender, System.EventArgs e)
        {
            if (m_cmbGroupPointsTo.SelectedItem != null)
                m_cGrPoints = m_cmbGroupPointsTo.SelectedItem as AnpGroupPoints;

            // With nothing selected, for example when the group list is empty, the dialog still
            // closes with OK, so callers must check both outputs for null.
            if (m_cmbGroupPointsTo.SelectedItem == null)
            {
                m_cGrPoints = null;
                m_cPointsList = null;
                DialogResult = DialogResult.OK;
                Close();

                return;
            }

            AnpPointsMng cPointMng = new AnpPointsMng();
            
            if (this.m_cGrPoints != null)
            {
                if (m_cGrPoints.Points == null || m_cGrPoints.Points.Count == 0)
                {
                    // If the layer cannot be read, the handler returns without closing, so the
                    // dialog stays open with m_cGrPoints already set.
                    if (!cPointMng.GetPointsFromLayer(m_cGrPoints.Name, out m_cPointsList))
                        return;

                    // Storing the list on the group lets a later pick use it directly instead of
                    // reading the layer again.
                    m_cGrPoints.Points = m_cPointsList;
                }
                else
                {
                    m_cPointsList = m_cGrPoints.Points;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if((disposing) && (components!=null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
        }
		
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsSelGroupsDlg));
            this.m_lblGroupPoints2 = new System.Windows.Forms.Label();
            this.m_cmbGroupPointsTo = new System.Windows.Forms.ComboBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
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
            // m_lblGroupPoints2
            // 
            resources.ApplyResources(this.m_lblGroupPoints2, "m_lblGroupPoints2");
            this.m_lblGroupPoints2.Name = "m_lblGroupPoints2";
            // 
            // m_cmbGroupPointsTo
            // 
            this.m_cmbGroupPointsTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbGroupPointsTo.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbGroupPointsTo, "m_cmbGroupPointsTo");
            this.m_cmbGroupPointsTo.Name = "m_cmbGroupPointsTo";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // AnpPointsSelGroupsDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_lblGroupPoints2);
            this.Controls.Add(this.m_cmbGroupPointsTo);
            this.Name = "AnpPointsSelGroupsDlg";
            this.Load += new System.EventHandler(this.AnpPointsSelGroupsRotoDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblGroupPoints2;
        private System.Windows.Forms.ComboBox m_cmbGroupPointsTo;
        private System.Windows.Forms.Label m_lblTitolo;
    }

}
