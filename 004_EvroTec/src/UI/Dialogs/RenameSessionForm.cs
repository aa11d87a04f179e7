using System.ComponentModel;
using System.Windows.Forms;

namespace EvroTec.UI.Dialogs;

/// <summary>
/// Richiede il nuovo nome di una sessione ProDOC, entro il numero massimo di
/// caratteri indicato dal chiamante.
/// </summary>
public sealed partial class RenameSessionForm : Form
{
    /// <summary>
    /// Nome immesso dall'utente senza spazi agli estremi.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SessionName => txtName.Text.Trim();

    /// <summary>
    /// Inizializza la finestra con il nome corrente selezionato e il limite
    /// massimo dei caratteri utilizzabili.
    /// </summary>
    /// <param name="currentName">
    /// Nome attuale presente inizialmente nel campo di input.
    /// </param>
    /// <param name="maxLength">
    /// Numero massimo totale di caratteri accettati dal campo di testo.
    /// </param>
    public RenameSessionForm(string currentName, int maxLength)
    {
        InitializeComponent();
        // The limit is at least 1, so a limit of zero or below still allows one character.
        txtName.MaxLength = Math.Max(1, maxLength);
        // A null current name gives an empty field, which leaves OK disabled.
        txtName.Text = currentName ?? "";
        UpdateOkButton();
    }

    /// <inheritdoc/>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // The whole name is selected once the form is visible, so typing replaces it straight
        // away.
        txtName.SelectAll();
        txtName.Focus();
    }

    private void txtName_TextChanged(object sender, EventArgs e)
    {
        UpdateOkButton();
    }

    private void UpdateOkButton()
    {
        // A name of only spaces trims to empty and keeps OK disabled, since SessionName is checked
        // and not the raw text.
        btnOk.Enabled = SessionName.Length > 0;
    }
}
