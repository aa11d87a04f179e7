using Autodesk.AutoCAD.ApplicationServices;
using static EvroTec.Gui.Wizard.PBFloorFamilyCreateDialog;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EvroTec.Gui.Wizard.PBFloorAddAndEditDialog
{
    /// <summary>
    /// Name and thickness of one floor family offered in the dialog; the thickness is what the
    /// dialog shows and copies into the DTO when the family is picked.
    /// </summary>
    public record FloorFamilyInfo(
        string name,
        double thickness,
        bool isNew);

    /// <summary>
    /// Modello dati immutabile che rappresenta i dati della struttura piana:
    /// famiglia, offset superiore, spessore e tipo di operazione.
    /// </summary>
    /// <param name="family"> Family name</param>
    /// <param name="upperOffset"> value of upper offset of the floor</param>
    /// <param name="thickness"> thickness of the floor family</param>
    /// <param name="opType"> tipo di operazione del dialogo</param>
    public record PBFloorAddAndEditDialogDTO(
string family,
double upperOffset,
double thickness,
PBFloorAddAndEditTypeOP opType)
    {
        /// <summary>
        /// Classe statica di utilità per la validazione dei dati
        /// </summary>
        public static class PBFloorAddAndEditDialogValidator
        {
            /// <summary>
            /// Metodo per validare i dati prima della creazione del DTO.
            /// </summary>
            /// <param name="candidateDTO"> Dto su cui va fatta la validazione</param>
            /// <param name="error">out con null se non vi è alcun errore, altrimenti il messaggio
            /// di errore (nome della famiglia mancante o spessore non valido).</param>
            public static bool Validate(PBFloorAddAndEditDialogDTO candidateDTO, out string error)
            {
                error = null;
                if (string.IsNullOrEmpty(candidateDTO.family))
                {
                    error = Resource.strErrFloorInvalidName;
                }

                // Zero counts as invalid, not only negatives. This check runs after the name
                // check, so when both fail the thickness message is the one returned.
                if (candidateDTO.thickness <= 0)
                {
                    error = Resource.strErrFloorInvalidThickness;
                }
                // True only when neither check set a message.
                return (error is null);
            }
        }
    }

    /// <summary>
    /// Record per la configurazione dell'interfaccia grafica di aggiunta e modifica della struttura piane
    /// </summary>
    /// <param name="availableFamilies">Lista delle struttura piane con nome e spessore.</param>
    public record PBFloorAddAndEditDialogOptions(
        IList<FloorFamilyInfo> availableFamilies);

    public partial class PBFloorAddAndEditDialog : Form
    {
        // ── Campi ──────────────────────────────────────────────────────

        private PBFloorAddAndEditDialogDTO current;        // Lo stato modificabile del dialogo
        private PBFloorAddAndEditDialogOptions availableOptions; // Opzioni disponibili
        private AnUpdateUIMngr updateUIMngr = new();

        // ── Proprietà pubblica ─────────────────────────────────────────

        public PBFloorAddAndEditDialogDTO result { get; private set; }

        // ── Costruttore ────────────────────────────────────────────────

        public PBFloorAddAndEditDialog(
            PBFloorAddAndEditDialogDTO current,
            PBFloorAddAndEditDialogOptions availableOptions)
        {
            InitializeComponent();
            this.current = current;
            this.availableOptions = availableOptions;
            if (current.opType == PBFloorAddAndEditTypeOP.OP_TYPE_ADD)
            {
                this.Text = Resource.strNameDialogForFloorAdd;
            }
            else
            {
                this.Text = Resource.strNameDialogForFloorEdit;
            }
            toolTipFloorAdd.SetToolTip(cmbFamilies, Resource.strSelectFamilyFloorTip);
            toolTipFloorAdd.SetToolTip(lblFamilies, Resource.strSelectFamilyFloorTip);

            toolTipFloorAdd.SetToolTip(lblUpperOffset, Resource.strUpperOffsetForFloorTip);
            toolTipFloorAdd.SetToolTip(nmrUpperOffset, Resource.strUpperOffsetForFloorTip);

            toolTipFloorAdd.SetToolTip(lblThicknessValue, Resource.strThicknessOfFloorFamilyTip);
            toolTipFloorAdd.SetToolTip(lblThickness, Resource.strThicknessOfFloorFamilyTip);
            toolTipFloorAdd.SetToolTip(btnDuplicate, Resource.strDuplicateFloorFamilyTip);
            UpdateUI();
        }

        // ── Sincronizzazione UI ────────────────────────────────────────



        private void UpdateUI()
        {
            // Paired with EndUpdateUI in finally so the guard is lifted even if filling a control
            // throws.
            updateUIMngr.BeginUpdateUI();
            try
            {                // Famiglie disponibili
                cmbFamilies.Items.Clear();
                cmbFamilies.Items.AddRange(availableOptions.availableFamilies.Select(f => f.name).ToArray());

                // The item must equal one of the names just added for the combo to show a
                // selection; otherwise the name is empty and validation rejects OK.
                cmbFamilies.SelectedItem = current.family;

                // The spinner allows values from -1 upward in steps of 0.01 with two decimals; a
                // value outside its Minimum or Maximum makes this assignment throw.
                nmrUpperOffset.Value = (decimal)current.upperOffset;

                // Two decimals in the current culture, e.g. 0.3 shows as "0.30".
                lblThicknessValue.Text = string.Format("{0:N2}", current.thickness);
            }
            finally
            {
                updateUIMngr.EndUpdateUI();
            }
        }

        // ── Event handler ──────────────────────────────────────────────


        private void OKbutton_Click(object sender, EventArgs e)
        {
            // Thickness is taken from current, not from a control, because the user cannot edit
            // it; it only changes through a family pick or a duplicate.
            var candidateDTO = new PBFloorAddAndEditDialogDTO(cmbFamilies.SelectedItem as string, (double)nmrUpperOffset.Value, current.thickness, PBFloorAddAndEditTypeOP.OP_TYPE_ADD);
            if (!PBFloorAddAndEditDialogDTO.PBFloorAddAndEditDialogValidator.Validate(
                    candidateDTO, out var error))
            {
                if (error != null)
                {
                    MessageBox.Show(string.Join(Environment.NewLine, error), Resource.msgError,
             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // OKbutton has DialogResult.OK set in the designer, so without resetting to None
                // the form would close even though validation failed.
                this.DialogResult = DialogResult.None;
                return;
            }

            result = candidateDTO;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void PBDuplicateButton_Click(object sender, EventArgs e)
        {
            // The sub-dialog gets the current state marked as a family-add operation plus the same
            // list of families.
            var floorFamilyCreateDialog = new PBFloorFamilyCreateDialog(new PBFloorAddAndEditDialogDTO(current.family, current.upperOffset, current.thickness, PBFloorAddAndEditTypeOP.OP_TYPE_ADD_FAMILY),
                availableOptions);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(floorFamilyCreateDialog) != DialogResult.OK)
            {
                // When the sub-dialog is not confirmed, current and the controls are left
                // unchanged and this dialog stays open.
                this.DialogResult = DialogResult.None;
                return;
            }
            var newDTO = floorFamilyCreateDialog.result;
            // The sub-dialog's result replaces the whole state, so the new family name and
            // thickness show after UpdateUI.
            current = newDTO;
            UpdateUI();
        }

        // ── cmbFamilies ────────────────────────────────────────────────

        private void cmbFamilies_SelectedIndexChanged(object sender, EventArgs e)
        {
            // UpdateUI clears and refills the combo, which raises SelectedIndexChanged; the guard
            // stops those programmatic changes from rebuilding current from half-filled controls.
            if (updateUIMngr.isUpdatingUI()) return;

            var selectedFamilyName = cmbFamilies.SelectedItem as string;
            // 2. Cerchiamo l'oggetto completo nella nostra lista in memoria
            foreach (var family in availableOptions.availableFamilies)
            {
                if (family.name.Equals(selectedFamilyName))
                {
                    // The offset is read from the spinner so a value typed before changing family
                    // is kept. If no family matches, current stays as it was.
                    current = new PBFloorAddAndEditDialogDTO(family.name, (double)nmrUpperOffset.Value, family.thickness, PBFloorAddAndEditTypeOP.OP_TYPE_ADD);
                    break;
                }
            }
            // 3. Aggiorniamo la label del thickness
            lblThicknessValue.Text = string.Format("{0:N2}", current.thickness);
        }

        // ── nmrUpperOffset ─────────────────────────────────────────────

        private void nmrUpperOffset_Enter(object sender, EventArgs e)
            => BeginInvoke(() => nmrUpperOffset.Select(0, nmrUpperOffset.Text.Length));
    }
}
