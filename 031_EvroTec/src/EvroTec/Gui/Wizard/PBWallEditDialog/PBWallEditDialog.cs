/*
 * Shows a modal editor for one wall's style, height and normal flip, prefilled from a given record
 * and a list of style names. The constructor stores both inputs and fills the controls once. OK
 * builds a new record from the controls and runs it through the nested validator. Only if that
 * passes is the record put in result and the dialog closed with DialogResult.OK; on Cancel, result
 * stays null.
 */
using System.Linq;
using System.Windows.Forms;

namespace EvroTec.Gui.Wizard.PBWallEditDialog
{
    public partial class PBWallEditDialog : Form
    {
        public PBWallEditDialogDTO result { get; private set; }
        private readonly PBWallEditDialogDTO current;
        private readonly PBWallEditDialogOptions availableOptions;

        void UpdateUI()
        {
            // AddRange appends, so this must run only once, as it does from the constructor.
            cmbWallStyle.Items.AddRange(availableOptions.AvailableStyles.ToArray());
            cmbWallStyle.SelectedItem = current.StyleName ?? string.Empty;
            // The NumericUpDown setter throws if the height lies outside the control's Minimum and
            // Maximum.
            nmrWallHeight.Value = (decimal)current.WallHeight;
        }

        public PBWallEditDialog(PBWallEditDialogDTO current, PBWallEditDialogOptions availableOptions)
        {
            InitializeComponent();
            this.current = current;
            this.availableOptions = availableOptions;
            UpdateUI();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The check box is relative to the incoming value: checked inverts current.FlipNormal
            // (true becomes false), unchecked keeps it. JustificationOffset is carried over
            // unchanged.
            var candidate = new PBWallEditDialogDTO(
                (string)cmbWallStyle.SelectedItem,
                (double)nmrWallHeight.Value,
                current.JustificationOffset,
                FlipNormal: chkBxFlipWallNormal.Checked ? !current.FlipNormal : current.FlipNormal);

            if (!PBWallEditDialogDTO.PBWallEditDialogValidator.Validate(candidate, out string? error))
            {
                if (error != null)
                    MessageBox.Show(string.Join(System.Environment.NewLine, error), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // On a failed check the dialog stays open and result stays unset.
                return;
            }

            result = candidate;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void nmrWallHeight_Enter(object sender, System.EventArgs e)
        {
            // Posted with BeginInvoke so the select-all runs after focus handling finishes instead
            // of being undone by it.
            this.BeginInvoke(() => nmrWallHeight.Select(0, this.nmrWallHeight.Text.Length));
        }
    }

    public record PBWallEditDialogDTO(
        string StyleName,
        double WallHeight,
        double JustificationOffset,
        bool FlipNormal)
    {
        public static class PBWallEditDialogValidator
        {
            public static bool Validate(PBWallEditDialogDTO candidateDTO, out string? error)
            {
                error = null;

                // Only positive heights pass: 0 or -1.5 set the resource message and make Validate
                // return false.
                if (candidateDTO.WallHeight <= 0d)
                {
                    error = EvroTec.Properties.Resource.strErrWallEditHeightPositive;
                }

                return error == null;
            }
        }
    }

    public record PBWallEditDialogOptions(
        System.Collections.Generic.IReadOnlyList<string> AvailableStyles);
}
