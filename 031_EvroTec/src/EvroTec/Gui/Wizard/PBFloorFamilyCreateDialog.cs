/*
 * Creates a new floor family from a name and thickness, starting from the values in the current
 * DTO. The OK handler rejects a name already in the shared options list. It then builds an
 * ADD-type DTO that keeps the current upper offset and runs it through the DTO validator. Only
 * after both checks pass does it append the family to that list and expose the DTO through result.
 * Any rejection leaves the dialog open.
 */
using EvroTec;
using EvroTec.Core.BIM.Model;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Windows.Forms;
using EvroTec.Gui.Wizard.PBFloorAddAndEditDialog;

namespace EvroTec.Gui.Wizard
{
    public partial class PBFloorFamilyCreateDialog : Form
    {
        /// <summary>
        /// Supplies the initial name and thickness, and the upper offset carried into the new DTO.
        /// </summary>
        private readonly PBFloorAddAndEditDialogDTO current;
        /// <summary>
        /// Shared with the caller: a successful OK appends to its availableFamilies, so the caller
        /// and any later dialog given the same options see the new name.
        /// </summary>
        private readonly PBFloorAddAndEditDialogOptions createdFamilies;

        /// <summary>
        /// Stays null unless OK passes both the duplicate check and validation.
        /// </summary>
        public PBFloorAddAndEditDialogDTO result { get; private set; }

        private void UpdateUI()
        {
            txtBxFamilyName.Text = current.family;
            nmrThickness.Value = (decimal)current.thickness;
        }
        public PBFloorFamilyCreateDialog(PBFloorAddAndEditDialogDTO current,
                                         PBFloorAddAndEditDialogOptions createdFamiles)
        {
            InitializeComponent();

            toolTipNewFloorFamily.SetToolTip(txtBxFamilyName, Properties.Resource.strNewFloorFamilyNameTip);
            toolTipNewFloorFamily.SetToolTip(lblNewFamilyName, Properties.Resource.strNewFloorFamilyNameTip);
            toolTipNewFloorFamily.SetToolTip(lblThickness, Properties.Resource.strThicknessOfFloorFamilyTip);
            toolTipNewFloorFamily.SetToolTip(nmrThickness, Properties.Resource.strThicknessOfFloorFamilyTip);

            this.current = current;
            this.createdFamilies = createdFamiles;

            UpdateUI();
        }

        private void OKbutton_Click(object sender, EventArgs e)
        {
            //check if the floor family already exists
            foreach (var fli in createdFamilies.availableFamilies)
            {
                // string.Compare is case-sensitive here, so "Slab" and "slab" count as different
                // families.
                if (string.Compare(fli.name, txtBxFamilyName.Text) == 0)
                {
                    MessageBox.Show(
                        Properties.Resource.strErrFlorrFamilyAlreadyexists,
                        Properties.Resource.msgError,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    // The OK button's own DialogResult would close the form; resetting to None
                    // keeps it open so the name can be corrected.
                    DialogResult = DialogResult.None;
                    return;
                }
            }


            var new_generation = new PBFloorAddAndEditDialogDTO(
                txtBxFamilyName.Text,
                current.upperOffset,
                (double)nmrThickness.Value,
                PBFloorAddAndEditTypeOP.OP_TYPE_ADD);


            string error;
            if (PBFloorAddAndEditDialogDTO.PBFloorAddAndEditDialogValidator.Validate(new_generation, out error) == false)
            {
                // A false result with a null error still keeps the dialog open, just without a
                // message.
                if (error != null)
                {
                    MessageBox.Show(
                        string.Join(Environment.NewLine, error),
                        Properties.Resource.msgError,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                DialogResult = DialogResult.None;
                return;
            }

            createdFamilies.availableFamilies.Add(
                new FloorFamilyInfo(
                    new_generation.family, new_generation.thickness, true));

            this.result = new_generation;

            DialogResult = DialogResult.OK;
            this.Close();    
        }

        private void txtBxFamilyName_Enter(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() => txtBxFamilyName.Select(0, txtBxFamilyName.Text.Length)));
        }

        private void nmrThickness_Enter(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() => nmrThickness.Select(0, nmrThickness.Text.Length)));
        }

    }
}
