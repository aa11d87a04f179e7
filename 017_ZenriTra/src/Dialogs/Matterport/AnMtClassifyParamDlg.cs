using System;
using System.Windows.Forms;
using ZenriTra.Class.BlkModeler;

namespace ZenriTra.Dialogs.Matterport
{
	public partial class AnMtClassifyParamDlg : Form
	{
		public AnMtClassifyParamDlg()
		{
			InitializeComponent();

			// A stored value is applied only if it is not above the control's Maximum. A larger
			// value leaves the designer default in place.
			if (Settings.Default.g_CutMinZ <= CtrlMinZ.Maximum) 
			{
				CtrlMinZ.Value = Settings.Default.g_CutMinZ;
			}

			if (Settings.Default.g_CutMaxZ <= CtrlMaxZ.Maximum) 
			{
				CtrlMaxZ.Value = Settings.Default.g_CutMaxZ;
			}

			if (Settings.Default.g_SimplyCloud <= CtrlSimp.Maximum) 
			{
				CtrlSimp.Value = Settings.Default.g_SimplyCloud;
			}

			// CtrlMaxNode has a Maximum of 1000, so accepted values fit the Int16 conversion on
			// save.
			if (Settings.Default.g_NodeClassLimi <= CtrlMaxNode.Maximum)
			{
				CtrlMaxNode.Value = Settings.Default.g_NodeClassLimi;
			}

			txtGLBFolder.Text = Settings.Default.g_GlbFolder;
		}

		private void button1_Click(object sender, EventArgs e) {

			// The minimum cut height must be strictly below the maximum. DialogResult None cancels
			// the OK that button1 sets in the designer, so the dialog stays open.
			if (CtrlMinZ.Value >= CtrlMaxZ.Value)
			{
                MessageBox.Show(Properties.AnpCustomResource.msgMinMaxCheck);
				this.DialogResult = DialogResult.None;
				return;
			}

			// Set Params
			Settings.Default.g_CutMinZ	= CtrlMinZ.Value;
			Settings.Default.g_CutMaxZ	= CtrlMaxZ.Value;

			Settings.Default.g_SimplyCloud = Convert.ToInt16 (CtrlSimp.Value);

			Settings.Default.g_NodeClassLimi = Convert.ToInt16 (CtrlMaxNode.Value);

			Settings.Default.g_GlbFolder = txtGLBFolder.Text;

			// Settings are persisted only on a valid OK. Cancel discards every change, including
			// the folder choice.
			Settings.Default.Save();
			
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void AnMtClassifyParamDlg_Load(object sender, EventArgs e)
		{

		}

		private void btnParams_Click(object sender, EventArgs e)
		{
			string csFile = System.IO.Path.Combine(AnpCommon.LocalMelbelixFolderPath, "MtpClass.xml");
			// Explorer opens with the category file selected if it exists. Otherwise it selects
			// the folder itself.
			if (System.IO.File.Exists(csFile)) {
				
				System.Diagnostics.Process.Start("explorer.exe", "/select, " + csFile);
				
			} else {
				
				System.Diagnostics.Process.Start("explorer.exe", "/select, " + AnpCommon.LocalMelbelixFolderPath);
			}
		}

		private void btnSelFolder_Click(object sender, EventArgs e)
		{
			DoSelectGlbFolder();
		}

		private void DoSelectGlbFolder()
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog()) {

				dlg.Description				= "Melbelix " + Properties.AnpCustomResource.msgSelectFolder;
#if NETCOREAPP // UseDescriptionForTitle esiste da .NET Core 3.0; in net48 la descrizione resta nel corpo della dialog
				dlg.UseDescriptionForTitle	= true;
#endif
				dlg.ShowNewFolderButton		= true;

				if (dlg.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(dlg.SelectedPath)) {

					txtGLBFolder.Text = dlg.SelectedPath;
				}
			}
		}

		private void btnFlat_Click(object sender, EventArgs e)
		{
			// The dialog is hidden while the flattening command interacts with the drawing, then
			// shown again; shown modally, it is hidden through the editor so it stays modal.
			var ui = Modal ? Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.StartUserInteraction(this) : null;
			if (ui == null) {
				Hide();
			}

			AnpBlockModeler.Flat3D1P(0d);

			if (ui != null) {
				ui.Dispose();
			} else {
				Show();
			}
		}

		private void btnDefault_Click(object sender, EventArgs e)
		{
			// These defaults change only the controls. Nothing is saved until OK.
			CtrlMinZ.Value		= 0.4m;
			CtrlMaxZ.Value		= 2.8m;
			CtrlSimp.Value		= 7;
			CtrlMaxNode.Value	= 350;
		}
	}
}
