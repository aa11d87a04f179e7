/*
 * Modal preview dialog that shows a captured or existing image next to an intent editor and turns
 * the user's button choice into a CaptureResult. The constructor loads a detached, size-limited,
 * EXIF-rotated copy of the image file. OnLoad then sizes the dialog from that copy and the
 * screen's working area. On close, DialogResult maps to a decision: OK is Continue, Retry is one
 * of two replace choices picked from a lazily built menu, and anything else is Cancel. The intent
 * is checked both in the Continue click and in OnFormClosing, so an OK close needs a valid intent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EvroTec.ProDoc.Domain;
using EvroTec.Support.Manager;
using EvroTec.UI.Dialogs;
using Autodesk.AutoCAD.ApplicationServices;

namespace EvroTec.UI.Panels;

/// <summary>
/// EditIntent changes the title and Continue text and tolerates an unreadable image; Capture lets
/// load errors reach the caller.
/// </summary>
public enum CapturePreviewMode
{
    Capture,
    EditIntent
}

/// <summary>
/// Dialogo modale Continua | Annulla | Sostituisci con lo screenshot dell'area catturata e il campo di indirizzo
/// dell'intent. Il menu di sostituzione propone di acquisire una nuova area o di selezionare un file.
/// </summary>
public sealed class CapturePreviewForm : Form
{
    /// <summary>
    /// Owned by the form: the detached copy shown in the picture box, disposed in Dispose; in
    /// EditIntent mode it may be a 1x1 placeholder.
    /// </summary>
    private readonly Bitmap _image;

    /// <summary>
    /// Read by Decision when DialogResult is OK; the Continue handler sets it to Continue, which is
    /// also the enum's default value.
    /// </summary>
    private CaptureDecision _acceptDecision;

    /// <summary>
    /// Lato massimo dell'immagine mostrata: oltre e' ridotta in una copia della dimensione da mostrare,
    /// cosi' il file intero resta aperto per poco. Costruita con <see cref="System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic"/>.
    /// </summary>
    private const int MaxShownSide = 4096;

    /// <summary>Tag EXIF 274 — orientamento dell'immagine da applicare alla copia mostrata.</summary>
    private const int ExifOrientationTag = 274;

    private IContainer? components;
    private PictureBox picture;
    private Panel pnlBottom;
    private Label lblWarning;
    private IntentEditor intentEditor;
    private Panel pnlButtons;
    private FlowLayoutPanel flpButtonsLeft;
    private Button btnReplace;
    private FlowLayoutPanel flpButtonsRight;
    private Button btnContinue;
    private Button btnCancel;
    private Button btnCopyClipboard;
    private ToolTip toolTipCapturePreview;

    public CapturePreviewMode Mode { get; }

    /// <summary>Decisione dell'utente, valida dopo la chiusura del dialogo.</summary>
    public CaptureDecision Decision => DialogResult switch
    {
        DialogResult.OK => _acceptDecision,
        DialogResult.Retry => _replaceDecision,
        _ => CaptureDecision.Cancel
    };

    /// <summary>
    /// Current text of the editor, returned even when HasIntent is false, so Replace results carry
    /// it unchecked.
    /// </summary>
    public string Intent => intentEditor.Intent;

    /// <summary>
    /// Esito per chi chiama: Continua e Sostituisci portano l'intent; Continua senza intent diventa Annulla,
    /// ogni altro esito e' senza immagine.
    /// </summary>
    public CaptureResult Result =>
        Decision is CaptureDecision.Continue
            ? intentEditor.HasIntent
                ? new CaptureResult(Decision, Intent)
                : CaptureResult.WithoutImage(CaptureDecision.Cancel)
            : Decision is CaptureDecision.ReplaceFromCapture or CaptureDecision.ReplaceFromFile
                ? new CaptureResult(Decision, Intent)
                : CaptureResult.WithoutImage(Decision);

    /// <summary>
    /// The getter returns null while the label is hidden; setting null, empty or whitespace hides
    /// the label, and any other text shows it.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string? Warning
    {
        get => lblWarning.Visible ? lblWarning.Text : null;
        set
        {
            lblWarning.Text = value ?? "";
            lblWarning.Visible = !string.IsNullOrWhiteSpace(value);
        }
    }

    /// <summary>
    /// The Replace button's visibility changes only when this setter runs.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AllowReplace
    {
        get => _allowReplace;
        set
        {
            _allowReplace = value;
            btnReplace.Visible = value;
        }
    }

    /// <summary>
    /// Capture-mode shortcut: no starting intent, and a failure to read the image is thrown to the
    /// caller.
    /// </summary>
    public CapturePreviewForm(string imagePath, IIntentCatalog catalog)
        : this(imagePath, catalog, intent: null, CapturePreviewMode.Capture) { }

    private bool _allowReplace;

    /// <summary>
    /// Created on the first Replace click and disposed in Dispose, since it is not registered in
    /// components.
    /// </summary>
    private ContextMenuStrip? _replaceMenu;

    /// <summary>Decisione di sostituzione restituita dal dialogo.</summary>
    private CaptureDecision _replaceDecision = CaptureDecision.ReplaceFromFile;

    public CapturePreviewForm(
        string imagePath,
        IIntentCatalog catalog,
        string? intent,
        CapturePreviewMode mode)
    {
        // Checked before InitializeComponent, so a null catalog fails before any control is
        // created.
        ArgumentNullException.ThrowIfNull(catalog);
        Mode = mode;
        InitializeComponent();
        // In Capture mode a read error propagates out of the constructor; in EditIntent mode it
        // yields a 1x1 placeholder and sets missing.
        _image = LoadImage(imagePath, mode, out var missing);
        picture.Image = _image;
        var editMode = mode == CapturePreviewMode.EditIntent;
        // The passed intent is used only in EditIntent mode; a capture binds null instead.
        intentEditor.Bind(catalog, editMode ? intent : null);
        if (editMode)
            ApplyEditMode();
        // Runs after ApplyEditMode, which clears Warning, so the unavailable-image notice is still
        // shown in edit mode.
        if (missing)
            Warning = Res("Preview_ImageUnavailable",
                "The image could not be loaded: you can still change the intent.");
        UpdateAcceptButtons();
    }

    protected override void OnLoad(EventArgs e)
    {
        // Sizing and centering use the working area of the screen the form is on, which excludes
        // the taskbar.
        var wa = Screen.FromControl(this).WorkingArea;
        ClientSize = ComputeInitialClientSize(_image.Size, wa);
        // Layout esplicito prima di leggere le dimensioni dipendenti dal contenuto.
        PerformLayout();
        // Compares the image with the picture box's client size, so it must follow PerformLayout.
        UpdatePictureSizeMode();
        base.OnLoad(e);
        // Centers in the working area after base.OnLoad; Math.Max(0, ...) keeps the top-left
        // corner inside the area when the dialog is larger than it.
        Location = new Point(
            wa.Left + Math.Max(0, (wa.Width - Width) / 2),
            wa.Top + Math.Max(0, (wa.Height - Height) / 2));
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        ActiveControl = intentEditor.IntentInput;
        intentEditor.FocusIntent();
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        // La chiusura non puo' confermare senza un intent valido.
        if (DialogResult == DialogResult.OK && !intentEditor.HasIntent)
        {
            // Resetting DialogResult keeps Decision from reading as Continue while the dialog
            // stays open.
            e.Cancel = true;
            DialogResult = DialogResult.None;
        }

        base.OnFormClosing(e);
    }

    protected override bool ProcessDialogChar(char charCode)
    {
        // Mnemonics fire only with Alt held, so typing letters in the intent field cannot trigger
        // underlined shortcuts such as &Save.
        if ((ModifierKeys & Keys.Alt) != Keys.Alt) return false;
        return base.ProcessDialogChar(charCode);
    }

    private void btnContinue_Click(object? sender, EventArgs e)
    {
        // The button's DialogResult of OK reaches the form before Click handlers run, so
        // EnsureIntent cancels the close by resetting it to None.
        if (!EnsureIntent())
            return;
        _acceptDecision = CaptureDecision.Continue;
    }

    private bool EnsureIntent()
    {
        if (intentEditor.HasIntent)
            return true;

        DialogResult = DialogResult.None;
        // An empty intent gets the required message; a non-empty one that still fails HasIntent
        // gets the too-long message, with 1000 filled in as the limit.
        var text = Intent.Length == 0
            ? Res("Preview_IntentRequired",
                "Specify the intent to continue: write what to do with the image or add a template.")
            : string.Format(CultureInfo.CurrentCulture,
                Res("Preview_IntentTooLongFormat",
                    "The intent is longer than {0} characters: shorten it to continue."),
                1000);
        System.Windows.Forms.MessageBox.Show(this, text, Text,
            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        intentEditor.FocusIntent();
        return false;
    }

    private void btnReplace_Click(object? sender, EventArgs e)
    {
        // Built once and reused on later clicks.
        _replaceMenu ??= CreateReplaceMenu();
        // Opens just below the button's bottom-left corner, in the button's coordinates.
        _replaceMenu.Show(btnReplace, new Point(0, btnReplace.Height));
    }

    private ContextMenuStrip CreateReplaceMenu()
    {
        var menu = new ContextMenuStrip { ShowImageMargin = false };
        menu.Items.Add(
            Res("Preview_ReplaceCapture", "&Capture an area"),
            image: null,
            delegate { CloseForReplace(CaptureDecision.ReplaceFromCapture); });
        menu.Items.Add(
            Res("Preview_ReplaceFile", "Choose a &file..."),
            image: null,
            delegate { CloseForReplace(CaptureDecision.ReplaceFromFile); });
        return menu;
    }

    private void CloseForReplace(CaptureDecision decision)
    {
        _replaceDecision = decision;
        // Retry closes the modal dialog and Decision maps it back to the stored choice;
        // OnFormClosing lets it through without an intent because it checks only OK.
        DialogResult = DialogResult.Retry;
    }

    private void intentEditor_IntentChanged(object? sender, EventArgs e) => UpdateAcceptButtons();

    private void ApplyEditMode()
    {
        Text = Res("Preview_EditTitle", "Edit intent");
        btnContinue.Text = Res("Preview_SaveButton", "&Save");
        Warning = null;
    }

    /// <summary>
    /// Localized text from ProDocTexts, or the English fallback when the lookup returns null.
    /// </summary>
    private static string Res(string key, string fallback) =>
        ProDocTexts.GetString(key) ?? fallback;

    private void UpdateAcceptButtons()
    {
        // Continue is always enabled; the intent is checked on click and again when the form
        // closes.
        btnContinue.Enabled = true;
    }

    private static Bitmap LoadImage(string path, CapturePreviewMode mode, out bool missing)
    {
        missing = false;
        if (mode == CapturePreviewMode.Capture)
            return LoadUnlocked(path);
        try
        {
            return LoadUnlocked(path);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException
                                    or ExternalException)
        {
            // The placeholder keeps _image non-null for the picture box, sizing and Dispose; a 1x1
            // image makes the dialog open at its minimum size.
            missing = true;
            return new Bitmap(1, 1, PixelFormat.Format32bppArgb);
        }
    }

    /// <summary>
    /// Carica l'immagine tenendo il file <b>aperto il minimo indispensabile</b>: Image.FromFile lo blocca
    /// per l'intera vita della Bitmap, e un blocco di sola lettura fa fallire l'eliminazione.
    /// Qui il file resta aperto solo mentre descrittore e pixel vengono copiati.
    /// </summary>
    private static Bitmap LoadUnlocked(string path)
    {
        // ShareRead/ShareWrite/ShareDelete: lo scanner o un sincronizzatore possono lavorare sul file mentre
        // è mostrato nella preview.
        using var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read,
            FileShare.ReadWrite | FileShare.Delete);
        // Image.FromStream needs its stream for the image's whole life, so both are disposed on
        // return only after CreateShownCopy has made an independent bitmap.
        using var source = Image.FromStream(fileStream);
        var rotation = GetExifRotation(source);
        var shown = CreateShownCopy(source);
        // Rotation is applied to the copy, leaving the source untouched while its stream closes.
        if (rotation != RotateFlipType.RotateNoneFlipNone)
            shown.RotateFlip(rotation);
        return shown;
    }

    /// <summary>
    /// Copia dell'immagine della dimensione da mostrare (immagini enormi vengono ridotte con
    /// <see cref="System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic"/>): con questa l'originale si chiude subito.
    /// </summary>
    private static Bitmap CreateShownCopy(Image source)
    {
        var side = Math.Max(source.Width, source.Height);
        // At or under 4096 on the longer side the copy keeps the original size.
        if (side <= MaxShownSide)
            return new Bitmap(source);
        // An 8000x6000 image has side 8000 and scale 0.512, so it becomes 4096x3072.
        var scale = (double)MaxShownSide / side;
        // Math.Max(1, ...) prevents a zero dimension: a 10000x1 image would otherwise round its
        // height to 0.
        var width = Math.Max(1, (int)Math.Round(source.Width * scale));
        var height = Math.Max(1, (int)Math.Round(source.Height * scale));
        var shown = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        using var graphics = Graphics.FromImage(shown);
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
        graphics.DrawImage(source, 0, 0, width, height);
        return shown;
    }

    private static RotateFlipType GetExifRotation(Image image)
    {
        try
        {
            // GetPropertyItem throws for an absent tag, so the id list is checked first; no tag
            // means no rotation.
            if (Array.IndexOf(image.PropertyIdList, ExifOrientationTag) < 0)
                return RotateFlipType.RotateNoneFlipNone;
            var value = image.GetPropertyItem(ExifOrientationTag)?.Value;
            // Only the first byte of the value is read; a missing or empty value counts as 1,
            // which, like any value outside 2 to 8, applies nothing.
            var orientation = value is { Length: > 0 } ? value[0] : (byte)1;
            return orientation switch
            {
                2 => RotateFlipType.RotateNoneFlipX,
                3 => RotateFlipType.Rotate180FlipNone,
                4 => RotateFlipType.Rotate180FlipX,
                5 => RotateFlipType.Rotate90FlipX,
                6 => RotateFlipType.Rotate90FlipNone,
                7 => RotateFlipType.Rotate270FlipX,
                8 => RotateFlipType.Rotate270FlipNone,
                _ => RotateFlipType.RotateNoneFlipNone
            };
        }
        catch (Exception ex) when (ex is ArgumentException or ExternalException)
        {
            // Unreadable metadata falls back to showing the image unrotated.
            return RotateFlipType.RotateNoneFlipNone;
        }
    }

    /// <summary>
    /// Dimensione iniziale del dialogo: l'immagine alla sua dimensione naturale se ci sta nella working area
    /// (entro i tetti massimi), ridotta in modo proporzionale (senza ingrandirla) se altrimenti sforerebbe; la superficie
    /// di bottoni e intent ha pero' un minimo riservato che l'immagine non puo' erodere. Dimensioni e tetti sono
    /// scalati in base al DPI.
    /// </summary>
    private Size ComputeInitialClientSize(Size img, Rectangle wa)
    {
        // Design sizes are for 96 DPI: at 144 DPI the factor is 1.5, so the 640 minimum width
        // becomes 960.
        var dpiScale = DeviceDpi / 96f;                 // il design e' a 96 DPI
        // Sets the warning's wrap width before measuring, so a long warning's extra lines count in
        // the bottom panel's height.
        UpdateWarningWrap(panelWidth: (int)(640 * dpiScale)); // larghezza di riferimento per il wrap (come al primo layout)
        var preferred = pnlBottom.GetPreferredSize(Size.Empty);
        var bottomHeight = preferred.Height;            // pnlBottom si alza col wrap del messaggio
        var maxW = Math.Min((int)(wa.Width * 0.6), (int)(1600 * dpiScale));
        // The bottom panel's height is subtracted so the image area plus the panel stays within
        // 60% of the working area's height.
        var maxH = Math.Min((int)(wa.Height * 0.6) - bottomHeight, (int)(1000 * dpiScale));
        var minW = Math.Min(Math.Max((int)(640 * dpiScale), preferred.Width), maxW);
        var minH = Math.Min((int)(400 * dpiScale), maxH);
        // Never enlarges: scale is capped at 1, and taking the tighter ratio keeps the aspect
        // until a minimum applies.
        var scale = Math.Min(1.0, Math.Min((double)maxW / img.Width, (double)maxH / img.Height));
        // At 96 DPI, with a 1920x1040 working area, a 150-pixel bottom panel and a preferred width
        // under 640, the limits are maxW 1152, maxH 474, minW 640 and minH 400. An 800x300 image
        // keeps scale 1, its width stays 800 and its height rises to 400, giving a client size of
        // 800x550.
        var w = Clamp((int)(img.Width * scale), minW, maxW);
        var h = Clamp((int)(img.Height * scale), minH, maxH);
        return new Size(w, h + bottomHeight);
    }

    /// <summary>
    /// Re-wraps the warning whenever the panel's width changes.
    /// </summary>
    private void pnlBottom_Resize(object? sender, EventArgs e) => UpdateWarningWrap(pnlBottom.ClientSize.Width);

    private void UpdateWarningWrap(int panelWidth)
    {
        // The panel's horizontal padding is removed and the result kept at least 1; a MaximumSize
        // height of 0 leaves the height unlimited, so the label grows downward as it wraps.
        var wrapWidth = Math.Max(1, panelWidth - pnlBottom.Padding.Horizontal);
        // Assigned only when the width differs.
        if (lblWarning.MaximumSize.Width != wrapWidth)
            lblWarning.MaximumSize = new Size(wrapWidth, 0);
    }

    private void UpdatePictureSizeMode()
    {
        // Immagine piu' piccola dell'area -> CenterImage; immagine piu' grande -> Zoom.
        var fitsInside = _image.Width <= picture.ClientSize.Width && _image.Height <= picture.ClientSize.Height;
        // CenterImage shows a fitting image at natural size without enlarging it; Zoom shrinks a
        // larger one and keeps its proportions.
        picture.SizeMode = fitsInside ? PictureBoxSizeMode.CenterImage : PictureBoxSizeMode.Zoom;
    }

    /// <summary>
    /// The minimum is checked first, so when min exceeds max the result is min.
    /// </summary>
    private static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            components?.Dispose();
            // Frees the shown copy that the picture box displays.
            _image?.Dispose();
            _replaceMenu?.Dispose();
        }
        base.Dispose(disposing);
    }

    private void btnCopyClipboard_Click(object? sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        // Without an active AutoCAD document the click does nothing, since its messages go to that
        // document's editor.
        if (doc is null)
            return;
        var editor = doc.Editor;
        try
        {
            if (this._image == null) return;
            // Uses the WPF clipboard with copy set to true, so the data stays available after this
            // process exits.
            System.Windows.Clipboard.SetDataObject(this._image, copy: true);
            editor.WriteMessage("Contenuto copiato negli appunti");
        }
        catch (Exception ex)
        {
            // Any failure is written in full to the command line instead of being thrown.
            editor.WriteMessage(ex.ToString());
        }
    }

    /// <summary>
    /// Sizes, texts and positions come from the form's resources. Continue returns OK and Cancel
    /// returns Cancel, also through Enter and Esc via AcceptButton and CancelButton. Replace has no
    /// DialogResult, so clicking it only opens its menu.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        var resources = new ComponentResourceManager(typeof(CapturePreviewForm));
        picture = new PictureBox();
        pnlBottom = new Panel();
        pnlButtons = new Panel();
        flpButtonsRight = new FlowLayoutPanel();
        btnCancel = new Button();
        btnContinue = new Button();
        btnCopyClipboard = new Button();
        flpButtonsLeft = new FlowLayoutPanel();
        btnReplace = new Button();
        intentEditor = new IntentEditor();
        lblWarning = new Label();
        toolTipCapturePreview = new ToolTip(components);
        ((ISupportInitialize)picture).BeginInit();
        pnlBottom.SuspendLayout();
        pnlButtons.SuspendLayout();
        flpButtonsRight.SuspendLayout();
        flpButtonsLeft.SuspendLayout();
        SuspendLayout();
        //
        // picture
        //
        picture.BackColor = SystemColors.ControlDark;
        resources.ApplyResources(picture, "picture");
        picture.Name = "picture";
        picture.TabStop = false;
        //
        // pnlBottom
        //
        resources.ApplyResources(pnlBottom, "pnlBottom");
        pnlBottom.Controls.Add(pnlButtons);
        pnlBottom.Controls.Add(intentEditor);
        pnlBottom.Controls.Add(lblWarning);
        pnlBottom.Name = "pnlBottom";
        pnlBottom.Resize += pnlBottom_Resize;
        //
        // pnlButtons
        //
        resources.ApplyResources(pnlButtons, "pnlButtons");
        pnlButtons.Controls.Add(flpButtonsRight);
        pnlButtons.Controls.Add(flpButtonsLeft);
        pnlButtons.Name = "pnlButtons";
        //
        // flpButtonsRight
        //
        resources.ApplyResources(flpButtonsRight, "flpButtonsRight");
        flpButtonsRight.Controls.Add(btnCancel);
        flpButtonsRight.Controls.Add(btnContinue);
        flpButtonsRight.Controls.Add(btnCopyClipboard);
        flpButtonsRight.Name = "flpButtonsRight";
        //
        // btnCancel
        //
        resources.ApplyResources(btnCancel, "btnCancel");
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Name = "btnCancel";
        btnCancel.UseVisualStyleBackColor = true;
        //
        // btnContinue
        //
        resources.ApplyResources(btnContinue, "btnContinue");
        btnContinue.DialogResult = DialogResult.OK;
        btnContinue.Name = "btnContinue";
        btnContinue.UseVisualStyleBackColor = true;
        btnContinue.Click += btnContinue_Click;
        //
        // btnCopyClipboard
        //
        resources.ApplyResources(btnCopyClipboard, "btnCopyClipboard");
        btnCopyClipboard.Name = "btnCopyClipboard";
        toolTipCapturePreview.SetToolTip(btnCopyClipboard, resources.GetString("btnCopyClipboard.ToolTip"));
        btnCopyClipboard.UseVisualStyleBackColor = true;
        btnCopyClipboard.Click += btnCopyClipboard_Click;
        //
        // flpButtonsLeft
        //
        resources.ApplyResources(flpButtonsLeft, "flpButtonsLeft");
        flpButtonsLeft.Controls.Add(btnReplace);
        flpButtonsLeft.Name = "flpButtonsLeft";
        //
        // btnReplace
        //
        resources.ApplyResources(btnReplace, "btnReplace");
        btnReplace.Name = "btnReplace";
        btnReplace.UseVisualStyleBackColor = true;
        btnReplace.Click += btnReplace_Click;
        //
        // intentEditor
        //
        resources.ApplyResources(intentEditor, "intentEditor");
        intentEditor.Name = "intentEditor";
        intentEditor.IntentChanged += intentEditor_IntentChanged;
        //
        // lblWarning
        //
        resources.ApplyResources(lblWarning, "lblWarning");
        lblWarning.ForeColor = Color.FromArgb(160, 80, 0);
        lblWarning.Name = "lblWarning";
        //
        // CapturePreviewForm
        //
        AcceptButton = btnContinue;
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Dpi;
        CancelButton = btnCancel;
        Controls.Add(picture);
        Controls.Add(pnlBottom);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MinimizeBox = false;
        Name = "CapturePreviewForm";
        ShowInTaskbar = false;
        ((ISupportInitialize)picture).EndInit();
        pnlBottom.ResumeLayout(false);
        pnlBottom.PerformLayout();
        pnlButtons.ResumeLayout(false);
        pnlButtons.PerformLayout();
        flpButtonsRight.ResumeLayout(false);
        flpButtonsRight.PerformLayout();
        flpButtonsLeft.ResumeLayout(false);
        flpButtonsLeft.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
