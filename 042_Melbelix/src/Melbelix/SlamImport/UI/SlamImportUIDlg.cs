/*
 * Lets the user pick a folder holding a lidar*.bag, fills the output LAS path from the service's
 * discovery, turns the detail choice into a voxel size and runs the service's ImportAsync with
 * progress and cancellation. One service instance lives for the whole dialog, and its log lines
 * are queued onto the UI thread. _cts is non-null only while an import runs, and the closing,
 * cancel and close handlers all decide what to do from it.
 */
using Melbelix.SlamImport.EvroTec;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Melbelix.SlamImport.UI
{
    public partial class SlamImportUIDlg : Form
    {
        public SlamImportUIDlg()
        {
            InitializeComponent();
            // The handler never touches the text box directly; OnUi queues the append with
            // BeginInvoke, whichever thread raises LogMessage.
            _svc.LogMessage += line => OnUi(() => AppendLog(line));
            // Both boxes stay hidden until BrowseLidar finds an image*.bag next to the lidar bag.
            _chkColor.Visible = false;
            _chkPhotos.Visible = false;
            // Index 0 is the finest detail, 0.01 m in ImportAsync.
            CmbRes.SelectedIndex = 0;
        }

        public string OutputLasPath { get { return _txtLas.Text; } }
        void AppendLog(string line) { _txtLog.AppendText(line + Environment.NewLine); }
        void OnUi(Action action)
        {
            // BeginInvoke throws without a window handle; the catches cover the form being
            // disposed between this check and the call.
            if (IsDisposed || !IsHandleCreated)
                return;
            try { BeginInvoke(action); }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        void _btnBrowseLidar_Click(object sender, EventArgs e) { BrowseLidar(); }

        /// <summary>
        /// Searches only the chosen folder, not its subfolders, ignoring case and skipping
        /// inaccessible entries; returns null on no match. With several matches, the one returned
        /// follows file system enumeration order.
        /// </summary>
        static string? FindFirstLidarBag(string folder, string csPattern = "lidar*.bag")
        {
            var options = new EnumerationOptions
            {
                MatchCasing = MatchCasing.CaseInsensitive,
                RecurseSubdirectories = false,
                IgnoreInaccessible = true
            };
            return Directory.EnumerateFiles(folder, csPattern, options).FirstOrDefault();
        }

        void BrowseLidar()
        {
            using var fb = new FolderBrowserDialog { Description = "Seleziona una cartella" };
            if (fb.ShowDialog() != DialogResult.OK)
                return;

            string? f = FindFirstLidarBag(fb.SelectedPath);
            if (string.IsNullOrEmpty(f))
            {
                System.Windows.Forms.MessageBox.Show("Non ci sono progetti validi");
                return;
            }
            // The image bag only controls visibility here; ScanFolder then sets Enabled and
            // Checked from what Discover reports.
            var img = FindFirstLidarBag(fb.SelectedPath, "image*.bag");
            if (string.IsNullOrEmpty(img))
            {
                _chkColor.Visible = false;
                _chkPhotos.Visible = false;
            }
            else
            {
                _chkColor.Visible = true;
                _chkPhotos.Visible = true;
            }
            _txtLidar.Text = f;
            ScanFolder();
        }

        void ScanFolder()
        {
            // Also reached from the Leave handler, where the typed path may not exist.
            if (!File.Exists(_txtLidar.Text))
                return;
            ScanFiles s = EvroTecSlamService.Discover(_txtLidar.Text);
            _lblFiles.Text = $"Immagini: {(s.ImageBag ?? "non trovate")}   |   Calibrazione: {(s.Calibration ?? "non trovata")}";
            // Colouring needs both the image bag and the calibration; without either, both boxes
            // are disabled and unchecked.
            bool f = s.ImageBag != null && s.Calibration != null;
            _chkColor.Enabled = _chkPhotos.Enabled = f;
            _chkColor.Checked = f;
            if (!f)
                _chkPhotos.Checked = false;
            // An existing path is never replaced, so a typed path, or the first suggestion,
            // survives later scans.
            if (string.IsNullOrWhiteSpace(_txtLas.Text))
                _txtLas.Text = s.SuggestedLas;
        }

        void _txtLidar_Leave(object sender, EventArgs e) { ScanFolder(); }

        async void _btnImport_Click(object sender, EventArgs e) { await ImportAsync(); }

        async Task ImportAsync()
        {
            // Stops a second import from starting while one is still running.
            if (_svc.IsBusy)
                return;
            bool bRet = false;
            if (!File.Exists(_txtLidar.Text))
            {
                MessageBox.Show(this, "Scegli un file LiDAR (.bag) esistente.", Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (string.IsNullOrWhiteSpace(_txtLas.Text))
            {
                MessageBox.Show(this, "Indica il file LAS di uscita.", Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (File.Exists(_txtLas.Text) &&
                MessageBox.Show(this, "Il file LAS esiste già e verrà sovrascritto. Continuare?", Text,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            double vsm;
            // Index n gives (n+1) cm voxels, e.g. index 2 gives 0.03 m; default covers no
            // selection (-1).
            switch (CmbRes.SelectedIndex)
            {
                case 0: vsm = 0.01; break;
                case 1: vsm = 0.02; break;
                case 2: vsm = 0.03; break;
                case 3: vsm = 0.04; break;
                case 4: vsm = 0.05; break;
                default: vsm = 0.01; break;
            }
            // Photos are located only when colouring is on; their folder is the LAS path without
            // extension plus "_foto", e.g. C:\out\scan.las gives C:\out\scan_foto.
            var req = new ImportRequest
            {
                VoxelSizeM = vsm,
                LidarBagPath = _txtLidar.Text,
                OutputLasPath = _txtLas.Text,
                Color = _chkColor.Checked ? ColorPolicy.Auto : ColorPolicy.Off,
                LocatePhotos = _chkColor.Checked && _chkPhotos.Checked,
                PhotosDirectory = _chkColor.Checked && _chkPhotos.Checked
                    ? Path.ChangeExtension(_txtLas.Text, null) + "_foto"
                    : null
            };
            SetBusy(true);
            _txtLog.Clear();
            _cts = new CancellationTokenSource();
            // Progress created here posts its callback to the UI thread; Fraction runs 0 to 1,
            // e.g. 0.456 rounds to 46 and the clamp keeps the bar within 0–100.
            var progress = new Progress<ImportProgress>(p =>
            {
                _bar.Value = Math.Clamp((int)Math.Round(p.Fraction * 100), 0, 100);
                _lblStatus.Text = $"{p.Fraction:P0}  {p.Message}";
            });

            try
            {
                ImportResult r = await _svc.ImportAsync(req, progress, _cts.Token);
                AppendLog("");
                AppendLog(r.SummaryIt());
                // Error if the import failed or its quality is Failed, Warning if Degraded,
                // otherwise Information.
                var icon = !r.Success || r.Quality == ImportQuality.Failed
                    ? MessageBoxIcon.Error
                    : r.Quality == ImportQuality.Degraded
                        ? MessageBoxIcon.Warning
                        : MessageBoxIcon.Information;

                MessageBox.Show(this, r.SummaryIt(), Text, MessageBoxButtons.OK, icon);
                if (r.Success && r.PhotosCsv != null)
                    AppendLog(
                        $"Foto: {EvroTecSlamService.ReadPhotos(r.PhotosCsv).Count} posizioni in {Path.GetFileName(r.PhotosCsv)}");
                if (r.Success)
                    bRet = true;
            }
            catch (OperationCanceledException)
            {
                _bar.Value = 0;
                _lblStatus.Text = "Annullato";
                AppendLog("Importazione annullata dall'utente.");
            }
            catch (Exception ex)
            {
                AppendLog("ERRORE: " + ex);
                MessageBox.Show(this, "Errore imprevisto durante l'importazione:\n" + ex.Message, Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Clearing _cts here is what lets the later Close pass through FormClosing instead
                // of being deferred again.
                _cts.Dispose();
                _cts = null;
                SetBusy(false);
            }

            // The dialog closes with OK only after a successful import; failures and cancellations
            // leave it open for another attempt, unless a close was asked for while it ran.
            if (bRet)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (_closeAfterImport)
            {
                // This second Close now finds _cts null, so FormClosing disposes the service.
                Close();
            }
        }

        /// <summary>
        /// The bar is reset only when becoming busy, so the last progress value stays shown
        /// afterwards; the detail combo and check boxes are left enabled.
        /// </summary>
        void SetBusy(bool busy)
        {
            _btnImport.Enabled = !busy;
            _btnCancel.Enabled = busy;
            _txtLidar.Enabled = _txtLas.Enabled = !busy;
            _btnBrowseLidar.Enabled = _btnBrowseLas.Enabled = !busy;
            if (busy)
            {
                _bar.Value = 0;
                _lblStatus.Text = "Avvio...";
            }
        }

        void Form2_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A running import is cancelled and the close is deferred until it has finished;
            // the service is disposed only once no import is running.
            if (_cts != null)
            {
                _cts.Cancel();
                _closeAfterImport = true;
                e.Cancel = true;
                return;
            }
            _svc.Dispose();
        }

        void _btnCancel_Click(object sender, EventArgs e)
        {
            _cts?.Cancel();
            // The import ends only when the service observes the token and throws
            // OperationCanceledException, so the button is disabled meanwhile.
            _btnCancel.Enabled = false;
            _lblStatus.Text = "Annullamento in corso...";
        }

        void button1_Click(object sender, EventArgs e)
        {
            _cts?.Cancel();
            // Setting DialogResult on a form shown with ShowDialog starts a close, which goes
            // through FormClosing and is deferred if an import is running.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Disposed in FormClosing once no import is running.
        /// </summary>
        readonly EvroTecSlamService _svc = new EvroTecSlamService();
        /// <summary>
        /// Set only by a close requested during an import.
        /// </summary>
        bool _closeAfterImport;
    }
}
