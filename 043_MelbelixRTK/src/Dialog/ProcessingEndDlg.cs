using System.Diagnostics;
using Melbelix.RTK.Processing;

namespace Melbelix.RTK.Dialog
{
    public partial class ProcessingEndDlg : Form
    {
        private string Path { get; set; }

        /// <summary>
        /// One shared timer hides the copy confirmation after 3000 ms; its Tick also decides
        /// whether the result folder opens.
        /// </summary>
        readonly System.Windows.Forms.Timer _copiedTimer = new() { Interval = 3000 };
        /// <summary>
        /// Set by each copy: true for the automatic copy at startup, false for the copy buttons,
        /// read when the timer fires.
        /// </summary>
        bool _bOpenFolder = true;
        public ProcessingEndDlg(string csPath)
        {
            Path = csPath;
            InitializeComponent();

            m_lblSuccess.Visible = false;

            // Callback evento Tick del timer
            _copiedTimer.Tick += (s, e) =>
            {
                // Fermio il timer e nascondo la label del copiato
                _copiedTimer.Stop();

                m_lblSuccess.Visible = false;

                // Si evita di riaprire la cartella risultato se il bottone premuto è "copia"
                if (_bOpenFolder)
                {
                    // Apro la cartella risultato
                    Openfolder();
                }
            };

            // Resource texts must be set before the copy, because the copy shows the confirmation
            // label right away.
            SetText();

            // Copio in automatico il path nei buffer
            DoCopyPath(true);

            // Comandi per far apparire la label con i ...
            labelPath.AutoEllipsis = true;
            toolTipCopy.SetToolTip(copyButton, Resource.lblCopiaPath);
        }

        private void SetText()
        {
            labelPath.Text = Path;
            labelMessage.Text = Resource.msgElaborazioneCompleta;
            buttonCopy.Text = Resource.lblCopiaPath;
            m_lblSuccess.Text = Resource.lblCopiato;
            buttonOpen.Text = Resource.lblApriPath;
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            DoCopyPath(false);
        }

        private void DoCopyPath(bool bOpenFolder)
        {
            // A null or empty path skips the copy, so the timer never starts and the folder never
            // opens on its own.
            if (string.IsNullOrEmpty(Path)) return;

            Clipboard.SetText(Path);
            m_lblSuccess.Text = Resource.lblCopiato;
            m_lblSuccess.Visible = true;

            // Il flag di apertura cartella è falso se il copiato del percorso arriva dal bottone copia
            _bOpenFolder = bOpenFolder;

            // Prima di far partire il timer, si verifica che non sia già in funzione
            _copiedTimer.Stop();

            _copiedTimer.Start();
        }

        private void buttonRayStudio_Click(object sender, EventArgs e)
        {
            OpenRayStudio();
        }

        private void OpenRayStudio()
        {
            // An empty result means the viewer is not installed; the user gets an info box instead
            // of a failed start.
            string raystudioExe = Utilities.GetFromAppPaths("RayStudio.exe");
            if (string.IsNullOrEmpty(raystudioExe))
            {
                Program.ShowInfoBox(Resource.msgRayStudioNonInstallato);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            {
                Process.Start(new ProcessStartInfo { FileName = raystudioExe, UseShellExecute = true });
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            Openfolder();
        }

        private void Openfolder()
        {
            // Apre la cartella contenente il risultato in Gestione Risorse
            ProcessStartInfo processStartInfo = new ProcessStartInfo { FileName = Path, UseShellExecute = true };
            Process.Start(processStartInfo);
        }
    }
}
