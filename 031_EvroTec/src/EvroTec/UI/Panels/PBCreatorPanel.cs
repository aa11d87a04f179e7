using Autodesk.AutoCAD.ApplicationServices;
using EvroTec.Properties;
using EvroTec.Support.Imaging;
using EvroTec.UI.Dialogs;
using System.Windows.Forms;

namespace EvroTec.UI.Panels
{
    /// <summary>
    /// Pannello "creator": cattura un'area della vista (AnpImagingMng.AskImage) e la apre nel
    /// dialogo di elaborazione immagine PBIACreatorDlg.
    /// </summary>
    public class PBCreatorPanel : BIMPanelBase
    {
        public const string Key = "creator";

        private readonly Button _btnCapture;

        public PBCreatorPanel()
        {
            ShowInTaskbar = false;
            MinimizeBox = false;
            _btnCapture = new Button { Dock = DockStyle.Top, Height = 32 };
            _btnCapture.Click += (s, e) => CaptureAndOpen();
            Controls.Add(_btnCapture);
            OnRefreshLocalization();
        }

        public override string PanelKey => Key;
        public override string Caption => Resource.cmdCreator;

        public override void Initialize() => UpdateUI();

        public override void UpdateUI() => _btnCapture.Enabled = Bim?.ActiveDocument != null;

        protected override void OnRefreshLocalization()
        {
            _btnCapture.Text = Resource.cmdCreator;
            Text = Resource.cmdCreator;
        }

        protected override void OnDocumentChanged(object sender, Document doc) => UpdateUI();

        private void CaptureAndOpen()
        {
            string? image = AnpImagingMng.AskImage();
            if (string.IsNullOrEmpty(image)) return;
            using var dlg = new PBIACreatorDlg(image!);
            dlg.ShowDialog(this);
        }
    }
}
