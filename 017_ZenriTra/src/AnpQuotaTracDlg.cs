/*
 * Modal dialog that shows a quota in a numeric box and returns it as a double through Quota after
 * OK sets DialogResult.OK and closes.
 */
using System;
using System.Windows.Forms;


namespace ZenriTra
{
	public partial class AnpQuotaTracDlg : AnpBaseDlg
	{
		public double Quota
		{
			get
			{
				return (double)m_NumQuota.Value;
			}			
		}

    //---------------------------//
    //    AnpQuotaTracDlg        //
    //---------------------------//  	
		public AnpQuotaTracDlg(double dQuota)
		{
			InitializeComponent();

			// The box's range is -10000 to 100000, so a quota outside it makes this assignment
			// throw.
			m_NumQuota.Value = (decimal) dQuota;
		}
    //---------------------------//
    //    m_btnOk_Click          //
    //---------------------------//  
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
