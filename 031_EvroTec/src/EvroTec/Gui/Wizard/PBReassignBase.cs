using System;
using System.Windows.Forms;
using EvroTec.Support.Manager;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Gui.Wizard
{
    public partial class PBReassignBase : Form
    {
        public PBReassignBase(string currentLevelName, LevelData currentLevelData)
        {
            InitializeComponent();
            this._currentLevelName = currentLevelName;
            this._currentLevelData = currentLevelData;

            // Computed once at construction; the dialog then never shows values and OK never
            // closes it when the level name is empty, the data is null, or the level is not a BIM
            // level.
            isInError = string.IsNullOrEmpty(_currentLevelName)
                    || currentLevelData == null
                    || !AnLevelMngr.IsBIM(_currentLevelName);
        }

        public bool isInError { get; private set; }
        private string _currentLevelName { get; set; } = string.Empty;
        private LevelData _currentLevelData { get; set; }

        /// <summary>
        /// Called when the dialog is first shown.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
        protected override void OnShown(EventArgs e)
        {
            // here we will initialise the fields which we want to expose to the user of the form.
            // we have added fields to the User interface of the form. 
            PopulateItems();

            // Default processing to show the form.
            base.OnShown(e);
        }

        private void PopulateItems()
        {
            if (isInError) return;
            // Shown with two decimals to match the two decimal places of the numeric input, e.g.
            // 3.456 shows as 3.46.
            PBLblCurrBaseValue.Text = _currentLevelData.BaseElevation.ToString("F2");
            // The numeric input has a minimum of -1000 and the default maximum of 100; the
            // range is widened to hold an elevation outside it before the value is set.
            decimal currentBase = Convert.ToDecimal(_currentLevelData.BaseElevation);
            PBNmrUpDwnNewBase.Minimum = Math.Min(PBNmrUpDwnNewBase.Minimum, currentBase);
            PBNmrUpDwnNewBase.Maximum = Math.Max(PBNmrUpDwnNewBase.Maximum, currentBase);
            PBNmrUpDwnNewBase.Value = currentBase;
        }

        private void OKbutton_Click(object sender, EventArgs e)
        {
            if (isInError)
            {
                // Overrides the designer DialogResult of OK on the button so the form stays open
                // while in error.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }
            else
            {
                try
                {
                    double selectedNewBase = Convert.ToDouble(PBNmrUpDwnNewBase.Value);

                    // I have to update the elevation
                    if (selectedNewBase != _currentLevelData.BaseElevation)
                    {
                        LevelManager.Set(_currentLevelName, selectedNewBase, _currentLevelData.LevelHeight);
                    }

                    // Reached only if LevelManager.Set did not throw; on an exception the form
                    // stays open and the error is shown.
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                catch (Exception ex)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    MessageBox.Show(this, ex.Message);
                }

            }
        }

        private void Annullabutton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Method for selecting the Text under the <see cref="NumericUpDown"/> when that <see cref="NumericUpDown"/> is entered
        /// </summary>
        /// <param name="sender">The <see cref="object"/> which has raised the <see cref="Control.Enter"/> <see cref="EventArgs"/>.</param>
        /// <param name="e">The arguments of the <see cref="Control.Enter"/> <see cref="EventArgs"/>.</param>
        private void PBNmrUpDwnNewBase_Enter(object sender, EventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                this.PBNmrUpDwnNewBase.Select(0, this.PBNmrUpDwnNewBase.Text.Length);
            }));
        }
    }
}
