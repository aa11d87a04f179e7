/*
 * Shows a modal preview of image files to attach, together with an intent text that applies to all
 * of them, and exposes the readable paths and that text once it closes. The constructor removes
 * duplicate paths, sorts the rest by file name, reads each file's size and checks its format, and
 * adds one list item per file with a placeholder tile. After the form is shown, thumbnails are
 * decoded one at a time on the thread pool and swapped in on the UI thread. A file that fails its
 * format check or its decoding is marked unreadable. Every change to readability refreshes the
 * status text and the Add button. Closing the form cancels the remaining thumbnail work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Storage;

namespace EvroTec.UI.Dialogs
{
    /// <summary>
    /// Aggancio di immagini: anteprima dei file da inviare a ProDoc con il testo che il
    /// progettista associa a tutti. I testi vengono letti da <see cref="ProDocTexts"/>.
    /// I file non leggibili sono segnalati nell'elenco e non vengono aggiunti all'elenco finale.
    /// </summary>
    public sealed class AttachImagesForm : Form
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AttachImagesForm));

        /// <summary>Dimensione oltre cui un file viene segnalato come potenzialmente pesante (20 MB).</summary>
        public const long LargeFileWarningBytes = 20L * 1024 * 1024;

        /// <summary>
        /// Size in logical pixels. The constructor scales it with LogicalToDeviceUnits, so at 150%
        /// DPI the tiles are 192×192.
        /// </summary>
        private const int TileLogicalSide = 128;
        /// <summary>
        /// The image-list keys for the two placeholder tiles; the per-file keys start with "f", so
        /// they never collide with these.
        /// </summary>
        private const string LoadingKey = "loading";
        private const string ErrorKey = "error";

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mainLayoutPanel;
        private ListView lvFiles;
        private ImageList imlThumbnails;
        private TableLayoutPanel pnlBottom;
        private Label lblStatus;
        private IntentEditor intentEditor;
        private TableLayoutPanel pnlButtons;
        private Button btnAdd;
        private Button btnCancel;

        /// <summary>
        /// Kept in the same order as lvFiles.Items; an entry's index in this list also names its
        /// thumbnail key.
        /// </summary>
        private readonly List<FileEntry> _entries = new List<FileEntry>();
        /// <summary>
        /// Cancelled in OnFormClosed and disposed in Dispose, so any thumbnail loading still
        /// running stops after the form closes.
        /// </summary>
        private readonly CancellationTokenSource _loading = new CancellationTokenSource();

        public AttachImagesForm(IReadOnlyList<string> paths, IIntentCatalog catalog)
        {
            if (paths == null) throw new ArgumentNullException(nameof(paths));
            if (catalog == null) throw new ArgumentNullException(nameof(catalog));

            InitializeComponent();
            // This overrides the logical size set in InitializeComponent; the placeholders are
            // drawn at the final device size.
            int side = LogicalToDeviceUnits(TileLogicalSide);
            imlThumbnails.ImageSize = new Size(side, side);
            imlThumbnails.Images.Add(LoadingKey, CreatePlaceholder(side, SystemColors.ControlLight));
            imlThumbnails.Images.Add(ErrorKey, CreatePlaceholder(side, SystemColors.ControlDark));

            // The entries must exist before UpdateStatus and UpdateAddButton run, because both are
            // computed from _entries.
            AddEntries(paths);
            intentEditor.Bind(catalog, null);
            UpdateStatus();
            UpdateAddButton();
        }

        public string Intent => intentEditor.Intent;

        public bool HasIntent => intentEditor.HasIntent;

        /// <summary>Percorsi leggibili presenti nella selezione, nell'ordine dell'elenco.</summary>
        public IReadOnlyList<string> AcceptedPaths
        {
            get
            {
                // Entries that became unreadable while loading are skipped here too, so reading
                // this after the dialog closes reflects the decoding results.
                var result = new List<string>(_entries.Count);
                foreach (FileEntry entry in _entries)
                {
                    if (entry.Readable) result.Add(entry.Path);
                }
                return result;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus goes to the intent field so the user can type straight away instead of landing
            // in the file list.
            ActiveControl = intentEditor.IntentInput;
            intentEditor.FocusIntent();
            // Not awaited. Loading starts only once the form is visible, so the list first appears
            // with loading placeholders and tiles fill in one by one.
            _ = LoadThumbnailsAsync(_loading.Token);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _loading.Cancel();
            base.OnFormClosed(e);
        }

        protected override bool ProcessDialogChar(char charCode)
        {
            // Senza Ctrl i caratteri restano al controllo attivo e non attivano i tasti di scelta rapida.
            bool temporaryCopy = (ModifierKeys & Keys.Control) == Keys.Control;
            if (!temporaryCopy) return false;

            return base.ProcessDialogChar(charCode);
        }

        private void intentEditor_IntentChanged(object sender, EventArgs e)
        {
            UpdateAddButton();
        }

        private void AddEntries(IReadOnlyList<string> paths)
        {
            var ordered = new List<string>();
            // Duplicates are found by full path, ignoring case, and the first spelling is kept;
            // "C:\a\X.png" and "c:\A\x.PNG" yield one entry.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string path in paths)
            {
                if (string.IsNullOrWhiteSpace(path)) continue;
                if (!seen.Add(Path.GetFullPath(path))) continue;
                ordered.Add(path);
            }
            // Sorting happens after duplicates are removed, by file name only and in the current
            // culture ignoring case, so files from different folders are mixed by name.
            ordered.Sort((a, b) => string.Compare(Path.GetFileName(a), Path.GetFileName(b), StringComparison.CurrentCultureIgnoreCase));

            lvFiles.BeginUpdate();
            try
            {
                foreach (string path in ordered)
                {
                    var item = new ListViewItem(Path.GetFileName(path))
                    {
                        ImageKey = LoadingKey,
                        ToolTipText = path
                    };
                    var entry = new FileEntry(path, item);
                    item.Tag = entry;

                    // Left at 0 when the size can't be read, so such a file never counts as large.
                    long length = 0L;
                    try
                    {
                        length = new FileInfo(path).Length;
                    }
                    catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                    {
                        // La lettura immagine mostrerà l'errore se il file non è accessibile.
                    }
                    entry.Length = length;

                    // Vengono accettate solo immagini PNG e JPG leggibili.
                    bool readable = SupportedImageFormats.TryReadInfo(path) != null;
                    entry.Readable = readable;
                    if (!readable)
                    {
                        MarkUnreadable(entry);
                    }
                    else if (length > LargeFileWarningBytes)
                    {
                        // An example: a file of 26,214,400 bytes exceeds the 20,971,520-byte limit
                        // and gets a second caption line, "25 MB"; 20,971,521 bytes formats as "20
                        // MB" because of "0.#".
                        item.Text = item.Text + "\n" + ResFormat("Attach_ItemSizeFormat", "{0:0.#} MB", length / (1024.0 * 1024.0));
                    }

                    _entries.Add(entry);
                    lvFiles.Items.Add(item);
                }
            }
            finally
            {
                lvFiles.EndUpdate();
            }
        }

        private async Task LoadThumbnailsAsync(CancellationToken cancellationToken)
        {
            // The side is read back from the image list so tiles match the DPI-scaled size set in
            // the constructor.
            int side = imlThumbnails.ImageSize.Width;
            foreach (FileEntry entry in _entries)
            {
                // The await resumes on the UI thread, and by then the form may have closed, so
                // cancellation and disposal are both checked before each file.
                if (cancellationToken.IsCancellationRequested || IsDisposed) return;
                if (!entry.Readable) continue;

                Bitmap thumbnail = null;
                try
                {
                    // Decoding and drawing run on the thread pool. The token only keeps a task
                    // from starting; it does not interrupt a decode already in progress.
                    thumbnail = await Task.Run(() => CreateTile(entry.Path, side), cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception exception)
                {
                    // Only logged here; thumbnail stays null and the entry is marked unreadable
                    // below.
                    Log.Warn("Attach: cannot decode " + entry.Path + ".", exception);
                }

                // A tile that finished after the form closed is disposed rather than added to a
                // disposed image list.
                if (cancellationToken.IsCancellationRequested || IsDisposed)
                {
                    thumbnail?.Dispose();
                    return;
                }

                // A file can pass the format check but fail to decode; it then leaves the accepted
                // set, which may disable Add.
                if (thumbnail == null)
                {
                    MarkUnreadable(entry);
                    UpdateStatus();
                    UpdateAddButton();
                    continue;
                }

                try
                {
                    // The key is the entry's list index, so the third entry uses "f2".
                    string key = "f" + _entries.IndexOf(entry).ToString(CultureInfo.InvariantCulture);
                    imlThumbnails.Images.Add(key, thumbnail);
                    entry.Item.ImageKey = key;
                }
                finally
                {
                    // The tile is disposed whether or not adding it to the image list succeeded.
                    thumbnail?.Dispose();
                }
            }
        }

        private void MarkUnreadable(FileEntry entry)
        {
            // Clearing Readable removes the file from AcceptedPaths, counts it as excluded in the
            // status text, and stops it counting toward enabling Add.
            entry.Readable = false;
            entry.Item.ImageKey = ErrorKey;
            entry.Item.ForeColor = SystemColors.GrayText;
            entry.Item.Text = Path.GetFileName(entry.Path) + "\n" + Res("Attach_ItemUnreadable", "not readable");
        }

        private void UpdateStatus()
        {
            // Unreadable files count only as excluded, never also as heavy, because of the
            // else-if.
            int excluded = 0;
            int heavy = 0;
            foreach (FileEntry entry in _entries)
            {
                if (!entry.Readable) excluded++;
                else if (entry.Length > LargeFileWarningBytes) heavy++;
            }

            var messages = new List<string>(2);
            if (excluded > 0)
            {
                messages.Add(ResFormat("Attach_ExcludedFormat",
                    "{0} file(s) will not be added because they are not readable PNG or JPG images.",
                    excluded));
            }
            if (heavy > 0)
            {
                messages.Add(ResFormat("Attach_LargeFormat",
                    "{0} file(s) are larger than {1} MB: sending may take longer.",
                    heavy, LargeFileWarningBytes / (1024 * 1024)));
            }
            // With no messages the label is hidden, so it takes no space in the layout.
            lblStatus.Text = string.Join(Environment.NewLine, messages);
            lblStatus.Visible = messages.Count > 0;
        }

        private void UpdateAddButton()
        {
            bool anyReadable = false;
            foreach (FileEntry entry in _entries)
            {
                if (entry.Readable) { anyReadable = true; break; }
            }
            // Add requires both a non-empty intent and at least one file still readable.
            btnAdd.Enabled = intentEditor.HasIntent && anyReadable;
        }

        private static Bitmap CreateTile(string path, int side)
        {
            // The helper's thumbnail can be smaller than the tile on one side. It is centred on a
            // transparent square: a 128×96 thumbnail in a 128 tile is drawn at (0, 16).
            using (Bitmap thumb = ThumbnailHelper.CreateThumbnailBitmap(path, side))
            {
                var tile = new Bitmap(side, side, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var graphics = Graphics.FromImage(tile))
                {
                    graphics.Clear(Color.Transparent);
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(thumb, (side - thumb.Width) / 2, (side - thumb.Height) / 2, thumb.Width, thumb.Height);
                }
                return tile;
            }
        }

        private static Bitmap CreatePlaceholder(int side, Color color)
        {
            var tile = new Bitmap(side, side, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var graphics = Graphics.FromImage(tile))
            {
                graphics.Clear(Color.Transparent);
                // Margin is an eighth of the side, but at least 2 pixels; for side 128 that is 16,
                // which leaves a 96×96 filled square.
                int margin = Math.Max(2, side / 8);
                using (var brush = new SolidBrush(color))
                {
                    graphics.FillRectangle(brush, margin, margin, side - 2 * margin, side - 2 * margin);
                }
            }
            return tile;
        }

        private static string Res(string key, string fallback)
        {
            // The English fallback is used when ProDocTexts has no text for the key.
            return ProDocTexts.GetString(key) ?? fallback;
        }

        private static string ResFormat(string key, string fallback, params object[] args)
        {
            // Both the looked-up text and the fallback are formatted with the current culture,
            // which sets the decimal separator in the MB size.
            return string.Format(CultureInfo.CurrentCulture, Res(key, fallback), args);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // The token source is disposed only after OnFormClosed has already cancelled it.
                _loading.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. ImageSize set here is the logical size, which the constructor replaces
        /// with the DPI-scaled size.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachImagesForm));
            mainLayoutPanel = new TableLayoutPanel();
            lvFiles = new ListView();
            imlThumbnails = new ImageList(components);
            pnlBottom = new TableLayoutPanel();
            lblStatus = new Label();
            intentEditor = new IntentEditor();
            pnlButtons = new TableLayoutPanel();
            btnAdd = new Button();
            btnCancel = new Button();
            mainLayoutPanel.SuspendLayout();
            pnlBottom.SuspendLayout();
            pnlButtons.SuspendLayout();
            SuspendLayout();
            //
            // mainLayoutPanel
            //
            resources.ApplyResources(mainLayoutPanel, "mainLayoutPanel");
            mainLayoutPanel.Controls.Add(lvFiles, 0, 0);
            mainLayoutPanel.Controls.Add(pnlBottom, 0, 1);
            mainLayoutPanel.Name = "mainLayoutPanel";
            //
            // lvFiles
            //
            resources.ApplyResources(lvFiles, "lvFiles");
            lvFiles.LargeImageList = imlThumbnails;
            lvFiles.Name = "lvFiles";
            lvFiles.ShowItemToolTips = true;
            lvFiles.UseCompatibleStateImageBehavior = false;
            lvFiles.View = View.LargeIcon;
            //
            // imlThumbnails
            //
            imlThumbnails.ColorDepth = ColorDepth.Depth32Bit;
            imlThumbnails.ImageSize = new Size(TileLogicalSide, TileLogicalSide);
            imlThumbnails.TransparentColor = Color.Transparent;
            //
            // pnlBottom
            //
            resources.ApplyResources(pnlBottom, "pnlBottom");
            pnlBottom.Controls.Add(lblStatus, 0, 0);
            pnlBottom.Controls.Add(intentEditor, 0, 1);
            pnlBottom.Controls.Add(pnlButtons, 0, 2);
            pnlBottom.Name = "pnlBottom";
            //
            // lblStatus
            //
            resources.ApplyResources(lblStatus, "lblStatus");
            lblStatus.ForeColor = Color.FromArgb(160, 80, 0);
            lblStatus.Name = "lblStatus";
            //
            // intentEditor
            //
            intentEditor.AutoSize = true;
            intentEditor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            intentEditor.Dock = DockStyle.Fill;
            intentEditor.Margin = new Padding(0, 0, 0, 10);
            intentEditor.Name = "intentEditor";
            intentEditor.TabIndex = 1;
            intentEditor.IntentChanged += intentEditor_IntentChanged;
            //
            // pnlButtons
            //
            resources.ApplyResources(pnlButtons, "pnlButtons");
            pnlButtons.Controls.Add(btnAdd, 1, 0);
            pnlButtons.Controls.Add(btnCancel, 2, 0);
            pnlButtons.Name = "pnlButtons";
            //
            // btnAdd
            //
            resources.ApplyResources(btnAdd, "btnAdd");
            btnAdd.DialogResult = DialogResult.OK;
            btnAdd.Name = "btnAdd";
            btnAdd.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            //
            // AttachImagesForm
            //
            AcceptButton = btnAdd;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            Controls.Add(mainLayoutPanel);
            MinimizeBox = false;
            Name = "AttachImagesForm";
            ShowInTaskbar = false;
            mainLayoutPanel.ResumeLayout(false);
            mainLayoutPanel.PerformLayout();
            pnlBottom.ResumeLayout(false);
            pnlBottom.PerformLayout();
            pnlButtons.ResumeLayout(false);
            pnlButtons.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Per-file state. The list item's Tag points back to its entry, and its caption and icon
        /// are rewritten when readability changes.
        /// </summary>
        private sealed class FileEntry
        {
            public FileEntry(string path, ListViewItem item)
            {
                Path = path;
                Item = item;
            }

            public string Path { get; }

            public ListViewItem Item { get; }

            public long Length { get; set; }

            public bool Readable { get; set; }
        }
    }
}
