/*
 * Lets the user pick a source point group and a target point group, and returns both groups with
 * their points. When asked, the constructor switches the labels to the group-union wording. Load
 * puts the same group objects into both drop-downs and preselects only the source. OK checks the
 * choices, then resolves each group's points: when a group holds none, it reads the layer with the
 * group's name, stores the list on the group and appends the group to the document database's
 * group list. Callers read the public fields after an OK result.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra
{
    public class AnpPointsSelGroupsRotoDlg : AnpBaseDlg
    {
        public List<AnpGroupPoints> m_cGrPointsList;
        public List<AnpPoint> m_cPointsToList;
        public List<AnpPoint> m_cPointsFromList;

        public string m_csGroupName;
        
        public AnpGroupPoints m_cGrPointsFrom;
        public AnpGroupPoints m_cGrPointsTo;

        public AnpPointsSelGroupsRotoDlg(string csGroupName, List<AnpGroupPoints> cGrPointsList, bool bIsUnion)
        {
            InitializeComponent();
            m_csGroupName = csGroupName;
            m_cGrPointsList = cGrPointsList;

            // Without bIsUnion, the labels keep the texts applied from the form resources.
            if (bIsUnion == true)
            {
                m_lblTitolo.Text = AnpCustomResource.m_mnuGroupPointsUnion;
                m_lblGroupPoints1.Text = AnpCustomResource.msgGroupPointsToJoin;
                m_lblGroupPoints2.Text = AnpCustomResource.msgGroupPointTwo;
            }
            
        }

        void AnpPointsSelGroupsRotoDlg_Load(object sender, System.EventArgs e)
        {
            m_cmbGroupPointsFrom.DisplayMember = "Name";
            m_cmbGroupPointsFrom.Items.Clear();

            m_cmbGroupPointsTo.DisplayMember = "Name";
            m_cmbGroupPointsTo.Items.Clear();

            foreach (AnpGroupPoints cGrPoints in m_cGrPointsList)
            {
                m_cmbGroupPointsFrom.Items.Add(cGrPoints);
                m_cmbGroupPointsTo.Items.Add(cGrPoints);
            }
            // The target is left unselected, so OK can proceed with only a source group chosen.
            if (m_cGrPointsList.Count > 0)
            {
                m_cmbGroupPointsFrom.SelectedIndex = 0;
            }
        }

        void m_btnOk_Click(object sender, System.EventArgs e)
        {
            if (m_cmbGroupPointsFrom.SelectedItem == null)
                return;

            // Both drop-downs hold the same objects in the same order, so equal indexes mean the
            // same group, and the click is ignored with the dialog left open. An unselected target
            // has index -1 and never matches.
            if (m_cmbGroupPointsFrom.SelectedIndex == this.m_cmbGroupPointsTo.SelectedIndex)
                return;

            m_cGrPointsFrom = m_cmbGroupPointsFrom.SelectedItem as AnpGroupPoints;

            // With no target selected, m_cGrPointsTo keeps its earlier value, which is null on a
            // first click.
            if (m_cmbGroupPointsTo.SelectedItem != null)           
                m_cGrPointsTo = m_cmbGroupPointsTo.SelectedItem as AnpGroupPoints;

            AnpPointsMng cPointMng = new AnpPointsMng();
            
            if (m_cGrPointsFrom.Points == null || m_cGrPointsFrom.Points.Count == 0)
            {
                // On a failed read the dialog stays open, and only m_cGrPointsFrom has been set so
                // far.
                if (!cPointMng.GetPointsFromLayer(m_cGrPointsFrom.Name, out m_cPointsFromList))
                    return;

                m_cGrPointsFrom.Points = m_cPointsFromList;
                Program.AnpDocument.Database.GroupPointsList.Add(m_cGrPointsFrom);
            }
            else
            {
                m_cPointsFromList = m_cGrPointsFrom.Points;
            }

            if (m_cGrPointsTo != null)
            {
                if (m_cGrPointsTo.Points == null || m_cGrPointsTo.Points.Count == 0)
                {
                    // By this point the source group has already been filled and appended to the
                    // database list, and that remains so even though this failure keeps the dialog
                    // open.
                    if (!cPointMng.GetPointsFromLayer(m_cGrPointsTo.Name, out m_cPointsToList))
                        return;

                    m_cGrPointsTo.Points = m_cPointsToList;
                    Program.AnpDocument.Database.GroupPointsList.Add(m_cGrPointsTo);
                }
                else
                {
                    m_cPointsToList = m_cGrPointsTo.Points;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if((disposing)&&(components != null))
                {
                components.Dispose();
                }
            base.Dispose( disposing );
        }
		
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsSelGroupsRotoDlg));
            this.m_lblGroupPoints1 = new System.Windows.Forms.Label();
            this.m_cmbGroupPointsFrom = new System.Windows.Forms.ComboBox();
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
            // m_lblGroupPoints1
            // 
            resources.ApplyResources(this.m_lblGroupPoints1, "m_lblGroupPoints1");
            this.m_lblGroupPoints1.Name = "m_lblGroupPoints1";
            // 
            // m_cmbGroupPointsFrom
            // 
            this.m_cmbGroupPointsFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbGroupPointsFrom.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbGroupPointsFrom, "m_cmbGroupPointsFrom");
            this.m_cmbGroupPointsFrom.Name = "m_cmbGroupPointsFrom";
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
            // AnpPointsSelGroupsRotoDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_lblGroupPoints2);
            this.Controls.Add(this.m_cmbGroupPointsTo);
            this.Controls.Add(this.m_lblGroupPoints1);
            this.Controls.Add(this.m_cmbGroupPointsFrom);
            this.Name = "AnpPointsSelGroupsRotoDlg";
            this.Load += new System.EventHandler(this.AnpPointsSelGroupsRotoDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblGroupPoints1;
        private System.Windows.Forms.ComboBox m_cmbGroupPointsFrom;
        private System.Windows.Forms.Label m_lblGroupPoints2;
        private System.Windows.Forms.ComboBox m_cmbGroupPointsTo;
        private System.Windows.Forms.Label m_lblTitolo;
    }

}
