/*
 * Collects a TIF and a KML file path for the caller. Each browse button opens a file picker,
 * stores the chosen path in a public field and shows it as its own caption. OK closes the dialog
 * only once both fields are filled.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.GeoMap {
	public partial class AnpGeoDsmDlg : Form {
		public string TifFileName = "";
		public string KmlFileName = "";
		public AnpGeoDsmDlg() {
			InitializeComponent();
		}

		private void button2_Click(object sender, EventArgs e) {
			var openFileDialog = new Microsoft.Win32.OpenFileDialog();
			openFileDialog.Filter = "File Tif (*.Tif;*.Tiff;)|*.Tif;*.Tiff;";
			
			// A cancelled picker returns here, so the earlier path and caption stay as they were.
			if (openFileDialog.ShowDialog() == false) return;

			button2.Text = openFileDialog.FileName;
			TifFileName = openFileDialog.FileName;
		}

		private void button3_Click(object sender, EventArgs e) {
			var openFileDialog = new Microsoft.Win32.OpenFileDialog();
			openFileDialog.Filter = "File kml (*.kml)|*.kml";

			if (openFileDialog.ShowDialog() == false) return;

			button3.Text = openFileDialog.FileName;
			KmlFileName = openFileDialog.FileName;
		}

		private void BtnOk_Click(object sender, EventArgs e) {
			if (string.IsNullOrEmpty(TifFileName)) {
				MessageBox.Show("Need Tif file...");
				// BtnOk carries DialogResult.OK, so setting None here is what keeps the form open
				// after the message.
				this.DialogResult = DialogResult.None;
				return;
			}

			if (string.IsNullOrEmpty(KmlFileName)) {
				MessageBox.Show("Need Kml file...");
				this.DialogResult = DialogResult.None;
				return;
			}
		}

		private void BtnHelp_Click(object sender, EventArgs e) => AnpCommon.GoToUrl("https://blog.vendor.example/create-dsm/");
	}
}
