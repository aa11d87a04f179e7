/*
 * Project picker filled with the service's items after RBProject.CastFrom converts them; its OK
 * handler stores the choice in RBDocument.SelectedProject, which RBConnect reads after ShowDialog
 * returns.
 */
using MPRealBimClient.MPRealBimService;
using RealBimInterface.Object;
using System;
using System.Windows.Forms;

namespace RealBimInterface
{
    public partial class RBWizardBForm : Form
    {
        public RBWizardBForm(item[] cItem, out RBInterface.RBStatus eStatus)
        {
            InitializeComponent();
            // A null array leaves the list unbound and reports eBadParameter; callers check that
            // status before they show the form.
            if (cItem == null)
            {
                eStatus = RBInterface.RBStatus.eBadParameter;
                return;
            }
            eStatus = RBInterface.RBStatus.eOk;

            m_cProjects = RBProject.CastFrom(cItem);
           
            this.m_cPrjList.DataSource = m_cProjects;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            RBProject pip = this.m_cPrjList.SelectedItem as RBProject;
            if (pip == null)
            {
                MessageBox.Show("Select a project, please");
                // Setting DialogResult back to None keeps the modal dialog open so the user can
                // pick again.
                this.DialogResult = DialogResult.None;
                return;
            }
           RBInterface.RBDocument.SelectedProject = pip;
        }
    }



}
