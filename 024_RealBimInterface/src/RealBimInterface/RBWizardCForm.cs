/*
 * Date picker that lists the project's CustomDates; OK stores the selected date in
 * RBDocument.SelectedSlot. The back button closes the form with DialogResult.No, which RBConnect's
 * wizard loop treats as a return to the project list.
 */
using RealBimInterface.Object;
using System;
using System.Windows.Forms;

namespace RealBimInterface
{
    public partial class RBWizardCForm : Form
    {
        public RBWizardCForm(RBProject cProject, out RBInterface.RBStatus eStatus)
        {
            InitializeComponent();
            if (cProject == null)
            {
                eStatus = RBInterface.RBStatus.eBadParameter;
                return;
            }

            eStatus = RBInterface.RBStatus.eOk;
            this.m_cSlotList.DataSource = cProject.CustomDates; 
         }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // The as cast to DateTime? gives null when nothing is selected; setting DialogResult
            // back to None then keeps the dialog open.
            DateTime? pip = this.m_cSlotList.SelectedItem as DateTime?;
            if (pip == null)
            {
                MessageBox.Show("Select a valid date, please");
                this.DialogResult = DialogResult.None;
                return;
            }
            RBInterface.RBDocument.SelectedSlot = pip;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {

        }

        private void RBWizardCForm_Load(object sender, EventArgs e)
        {

        }
    }
}
