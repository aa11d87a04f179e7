/*
 * Asks for a UTM zone (1 to 60, default 33) and turns it into a numeric code by putting "326"
 * before the zone padded to two digits. OK saves that code through AnpPromptMng.ZoneSave and
 * closes the form. GetZone rebuilds the code from UTMZone, or returns 0 when Local Ref is checked.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.GeoMap {
	public partial class AnpUTMZoneSelectedDlg : Form {
		public int UTMZone { get; set; }
		public string Message { 
			set { 
				// The setter may run off the UI thread, so it invokes onto the label's thread.
				if (m_lblDescription.InvokeRequired) {
					m_lblDescription.Invoke(new System.Action(() => {
						m_lblDescription.Text = value;
					}));
				} else {
					m_lblDescription.Text = value;
				}
			} 
		}

		public AnpUTMZoneSelectedDlg() {
			InitializeComponent();
		}

		public int GetZone() {
			if (cLocalRef.Checked) return 0;
			string lSZone = UTMZone.ToString();
			// For example, zone 5 is padded to "05", which gives 32605, and zone 33 gives 32633.
			if (int.TryParse("326" + lSZone.PadLeft(2, '0'), out int tZone) == false) return 0;
			return tZone;
		}

		private void m_btnOK_Click(object sender, EventArgs e) {
			UTMZone = (int)m_numZome.Value;

			string lSZone = UTMZone.ToString();
			if (int.TryParse("326" + lSZone.PadLeft(2, '0'), out int tZone) == false) return;

			//save...
			AnpPromptMng.ZoneSave(tZone); 

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void m_btnSearchZone_Click(object sender, EventArgs e) => AnpCommon.GoToUrl("https://utmzones.example/what-utm-zone-am-i-in");

	}
}
