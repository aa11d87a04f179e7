/*
 * Lets the user pick a template from a drop-down list and appends its label to a multi-line intent
 * box, with a live character counter beside the box. Bind fills the list from a catalog and sets
 * the text while _binding is set, so the text box raises no IntentChanged of its own and Bind
 * raises exactly one at the end. A choice is inserted either when the list closes (deferred
 * through BeginInvoke) or on Enter with the list closed. Escape, or leaving the combo, only clears
 * the selection. Layout is done by hand in two columns in DPI-scaled device units, and
 * _initialized keeps layout code idle until the constructor has finished.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Media;
using System.Windows.Forms;

using EvroTec.ProDoc.Domain;

namespace EvroTec.UI.Dialogs;

/// <summary>
/// Eingabe des Intents: Modell-ComboBox mit Label links, Intent-Label,
/// Zähler und mehrzeiliges PlaceholderText-Feld rechts. Die Auswahl eines
/// Modells hängt dessen Text per IntentText.TryAppend an den Intent an;
/// der Text bleibt danach frei editierbar.
/// </summary>
[ToolboxItem(true)]
[DesignerCategory("Code")]
public sealed class IntentEditor : UserControl
{
    /// <summary>Logische Breite der Modell-Auswahl (DPI-skaliert).</summary>
    private const int ComboLogicalWidth = 220;

    /// <summary>Logische Mindestbreite des Intent-Felds.</summary>
    private const int IntentMinLogicalWidth = 200;

    /// <summary>Abstand zwischen den Spalten.</summary>
    private const int GapLogical = 12;

    /// <summary>Abstand zwischen den Labels und den Feldern darunter.</summary>
    private const int LabelSpacingLogical = 3;

    private const int IntentLines = 3;

    /// <summary>
    /// Counter colour while the limit flag is set or the text is longer than 1000 characters.
    /// </summary>
    private static readonly Color WarningColor = Color.FromArgb(160, 80, 0);

    private readonly Label lblModels;
    private readonly ModelComboBox cboModels;
    private readonly Label lblIntent;
    private readonly Label lblCounter;
    private readonly TextBox txtIntent;
    /// <summary>
    /// Set only inside Bind, so that its own text assignment does not raise IntentChanged through
    /// the TextChanged handler.
    /// </summary>
    private bool _binding;
    /// <summary>
    /// Set last in the constructor; until then GetPreferredSize uses the base result, and OnLayout
    /// and RequestParentLayout do nothing.
    /// </summary>
    private bool _initialized;

    /// <summary>Die Auswahlliste wurde mit Escape geschlossen.</summary>
    private bool _dropDownCancelled;
    /// <summary>
    /// Set when an append is refused and cleared by any later text change; it selects the counter's
    /// warning format and colour.
    /// </summary>
    private bool _limitReached;

    /// <summary>Wird ausgelöst, wenn sich der Intent-Text ändert.</summary>
    public event EventHandler IntentChanged;

    public IntentEditor()
    {
        lblModels = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, UseMnemonic = true, TabIndex = 0, Name = "lblModels" };
        cboModels = new ModelComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true, DisplayMember = nameof(IntentDescriptor.Label), TabIndex = 1, Name = "cboModels" };
        // Each new opening clears the flag, so an Escape from an earlier opening cannot cancel
        // this one.
        cboModels.DropDown += (_, _) => _dropDownCancelled = false;
        cboModels.DropDownClosed += cboModels_DropDownClosed;
        cboModels.KeyDown += cboModels_KeyDown;
        // The combo only acts as a picker, so its selection is cleared whenever focus leaves it.
        cboModels.Leave += (_, _) => ResetModel();
        lblIntent = new Label { AutoSize = false, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft, UseMnemonic = true, TabIndex = 2, Name = "lblIntent" };
        txtIntent = new TextBox
        {
            Multiline = true,
            AcceptsReturn = false,
            AcceptsTab = false,
            WordWrap = true,
            ScrollBars = ScrollBars.Vertical,
            MaxLength = 1000,
            TabIndex = 3,
            Name = "txtIntent",
        };
        // Any edit clears the limit warning, because the warning only refers to the last refused
        // insert.
        txtIntent.TextChanged += (_, _) => { _limitReached = false; UpdateCounter(); if (!_binding) OnIntentChanged(EventArgs.Empty); };
        lblCounter = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleRight, ForeColor = SystemColors.GrayText, UseMnemonic = false, TabStop = false, TabIndex = 4, Name = "lblCounter" };

        SuspendLayout();
        // Scaling is done by hand with LogicalToDeviceUnits in OnLayout and GetPreferredSize, not
        // by automatic form scaling.
        AutoScaleMode = AutoScaleMode.None;
        Controls.Add(lblModels); Controls.Add(cboModels);
        Controls.Add(lblIntent); Controls.Add(txtIntent); Controls.Add(lblCounter);
        ApplyTexts();
        UpdateCounter();
        // Set after ApplyTexts and UpdateCounter, so those calls do not start a layout pass during
        // construction.
        _initialized = true;
        ResumeLayout();
    }

    /// <summary>Der aktuelle, normalisierte Intent.</summary>
    public string Intent => IntentText.Normalize(txtIntent.Text);

    /// <summary>
    /// Measures the normalized text, not the raw box content, so an empty normalized result gives
    /// false.
    /// </summary>
    public bool HasIntent => Intent.Length is > 0 and <= 1000;

    internal Control IntentInput => txtIntent;

    internal Control ModelInput => cboModels;

    /// <summary>Füllt Modell-ComboBox und Intent-Feld.</summary>
    public void Bind(IIntentCatalog catalog, string intent)
    {
        if (catalog == null) throw new ArgumentNullException(nameof(catalog));
        _binding = true;
        try
        {
            cboModels.BeginUpdate();
            try
            {
                cboModels.Items.Clear();
                foreach (var model in catalog.GetAll()) cboModels.Items.Add(model);
                // No item is preselected, so nothing is appended until the user chooses an item.
                cboModels.SelectedIndex = -1;
            }
            finally
            {
                cboModels.EndUpdate();
            }
            txtIntent.Text = intent ?? "";
            txtIntent.Select(txtIntent.TextLength, 0);
        }
        finally
        {
            _binding = false;
        }
        // After _binding is cleared, the counter is refreshed and IntentChanged is raised once for
        // the whole bind.
        _limitReached = false;
        UpdateCounter();
        OnIntentChanged(EventArgs.Empty);
    }

    internal void FocusIntent()
    {
        txtIntent.Focus();
        txtIntent.Select(txtIntent.TextLength, 0);
        txtIntent.ScrollToCaret();
    }

    private void OnIntentChanged(EventArgs e) => IntentChanged?.Invoke(this, e);

    private void cboModels_DropDownClosed(object? sender, EventArgs e)
    {
        // The flag is copied and reset now; the queued call runs after the close handler returns
        // and uses the copy.
        var cancelled = _dropDownCancelled;
        _dropDownCancelled = false;
        BeginInvoke(new Action(() =>
        {
            // The control may have been disposed before the queued call runs.
            if (IsDisposed) return;
            if (cancelled) ResetModel();
            else InsertSelectedModel();
        }));
    }

    private void cboModels_KeyDown(object? sender, KeyEventArgs e)
    {
        if (cboModels.DroppedDown)
        {
            // While the list is open the keys belong to the list; Escape only marks the close as
            // cancelled for cboModels_DropDownClosed.
            if (e.KeyCode == Keys.Escape) _dropDownCancelled = true;
            return;
        }
        // KeyData must equal Enter exactly, so Enter with a modifier is ignored. Enter reaches
        // this handler only because ModelComboBox reports it as an input key.
        if (e.KeyData == Keys.Enter && cboModels.SelectedIndex >= 0)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
            InsertSelectedModel();
        }
    }

    private void InsertSelectedModel()
    {
        // The item is read before ResetModel, which clears the selection.
        var model = cboModels.SelectedItem as IntentDescriptor;
        ResetModel();
        if (model == null) return;
        // If TryAppend refuses, the text stays as it is; the user gets the limit warning in the
        // counter, a beep, and focus in the box.
        if (!IntentText.TryAppend(txtIntent.Text, model.Label, out var newText))
        {
            _limitReached = true;
            UpdateCounter();
            SystemSounds.Beep.Play();
            FocusIntent();
            return;
        }
        // Setting Text raises TextChanged, which clears _limitReached, updates the counter and
        // raises IntentChanged.
        txtIntent.Text = newText;
        FocusIntent();
    }

    private void ResetModel()
    {
        // The comparison avoids a redundant selection change when nothing is selected.
        if (cboModels.SelectedIndex != -1) cboModels.SelectedIndex = -1;
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
        if (!_initialized) return base.GetPreferredSize(proposedSize);
        // At 96 DPI with no padding this gives 220 + 12 + 200 = 432; at 144 DPI it gives 330 + 18
        // + 300 = 648.
        var width = Padding.Horizontal + LogicalToDeviceUnits(ComboLogicalWidth) + LogicalToDeviceUnits(GapLogical) + LogicalToDeviceUnits(IntentMinLogicalWidth);
        // The field row is as tall as the taller of the combo and the base height of the intent
        // box.
        var height = Padding.Vertical + LabelHeight() + LogicalToDeviceUnits(LabelSpacingLogical) + Math.Max(cboModels.Height, IntentHeight());
        return new Size(width, height);
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
        base.OnLayout(e);
        if (!_initialized) return;
        var client = ClientRectangle;
        var area = new Rectangle(client.Left + Padding.Left, client.Top + Padding.Top,
            Math.Max(0, client.Width - Padding.Horizontal), Math.Max(0, client.Height - Padding.Vertical));
        var gap = LogicalToDeviceUnits(GapLogical);
        var spacing = LogicalToDeviceUnits(LabelSpacingLogical);
        var labelHeight = LabelHeight();
        var fieldTop = area.Top + labelHeight + spacing;

        // Modellspalte: feste Breite, höchstens die Hälfte der Fläche.
        var modelWidth = Math.Min(LogicalToDeviceUnits(ComboLogicalWidth), Math.Max(0, (area.Width - gap) / 2));
        lblModels.SetBounds(area.Left, area.Top, modelWidth, labelHeight);
        cboModels.SetBounds(area.Left, fieldTop, modelWidth, cboModels.Height);

        // Rechte Spalte: Zähler rechtsbündig in seiner bevorzugten Breite, Intent-Label daneben.
        var rightLeft = area.Left + modelWidth + gap;
        var rightWidth = Math.Max(0, area.Right - rightLeft);
        var counterWidth = Math.Min(rightWidth, lblCounter.PreferredWidth);
        lblCounter.SetBounds(area.Right - counterWidth, area.Top, counterWidth, labelHeight);
        // The intent label takes the width left after the counter and one spacing; AutoEllipsis
        // shortens its text when space runs out.
        lblIntent.SetBounds(rightLeft, area.Top, Math.Max(0, rightWidth - counterWidth - spacing), labelHeight);
        // Das mehrzeilige Feld füllt die restliche Höhe, mindestens aber seine Grundhöhe.
        txtIntent.SetBounds(rightLeft, fieldTop, rightWidth, Math.Max(IntentHeight(), area.Bottom - fieldTop));
    }

    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        // A font or DPI change alters label and field heights, so the control lays itself out
        // again and asks its parent to query its preferred size.
        RequestParentLayout();
    }

    protected override void OnDpiChangedAfterParent(EventArgs e)
    {
        base.OnDpiChangedAfterParent(e);
        RequestParentLayout();
    }

    private void RequestParentLayout()
    {
        if (!_initialized) return;
        PerformLayout();
        Parent?.PerformLayout(this, "PreferredSize");
    }

    private int LabelHeight() => Math.Max(lblModels.PreferredHeight, Math.Max(lblIntent.PreferredHeight, lblCounter.PreferredHeight));

    /// <summary>
    /// The preferred height of one line plus two font heights, giving about three lines of text.
    /// </summary>
    private int IntentHeight() => txtIntent.PreferredHeight + (2 * txtIntent.Font.Height);

    private void ApplyTexts()
    {
        lblModels.Text = Res("IntentEditor_ModelLabel", "Add &template:");
        lblIntent.Text = Res("IntentEditor_IntentLabel", "&Intent:");
        txtIntent.PlaceholderText = Res("IntentEditor_IntentPlaceholder", "What to do with the image, e.g. rendering, brighter facade");
        // Screen readers get the label texts without mnemonic marks or a trailing colon.
        cboModels.AccessibleName = StripMnemonic(lblModels.Text);
        txtIntent.AccessibleName = StripMnemonic(lblIntent.Text);
    }

    private void UpdateCounter()
    {
        var length = txtIntent.TextLength;
        var format = _limitReached
            ? Res("IntentEditor_LimitReachedFormat", "{0}/{1} · limit reached")
            : Res("IntentEditor_CounterFormat", "{0}/{1}");
        // The counter shows the raw TextLength, not the normalized Intent, against a fixed 1000.
        lblCounter.Text = string.Format(CultureInfo.CurrentCulture, format, length, 1000);
        // Text set from code, as in Bind, is not limited by MaxLength, so length can be above
        // 1000.
        lblCounter.ForeColor = _limitReached || length > 1000 ? WarningColor : SystemColors.GrayText;
        // Neu anordnen nur, wenn das Control fertig initialisiert ist und ein Handle hat.
        if (_initialized && IsHandleCreated) PerformLayout();
    }

    private static string StripMnemonic(string text) => text.Replace("&&", "\u0001").Replace("&", "").Replace("\u0001", "&").TrimEnd(':', ' ');

    /// <summary>
    /// Falls back to the built-in English text when the lookup returns null.
    /// </summary>
    private static string Res(string key, string fallback) => ProDocTexts.GetString(key) ?? fallback;

    // Enter bei gewähltem Modell und geschlossener Liste bleibt in der ComboBox und fügt das Modell ein.
    private sealed class ModelComboBox : ComboBox
    {
        protected override bool IsInputKey(Keys keyData)
        {
            // Returning true delivers Enter to KeyDown instead of letting the form treat it as a
            // dialog key; with the list open or nothing selected, the default handling applies.
            if (keyData == Keys.Enter && SelectedIndex >= 0 && !DroppedDown)
                return true;
            return base.IsInputKey(keyData);
        }
    }
}
