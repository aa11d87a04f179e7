/*
 * Modal dialog for a floor's upper offset and thickness. The constructor takes the existing model
 * from the param object, and OnShown copies its values into the two spin boxes. The OK handler
 * writes into the caller's result object, never the original model, and derives the lower offset
 * instead of editing it.
 */
using EvroTec.Core.BIM.Model;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Windows.Forms;

namespace EvroTec.Gui.Wizard
{
    public partial class PBFloorAddModifyDialog : Form
    {
        public enum OperationType : int
        {
            OP_TYPE_ADD = 0,
            OP_TYPE_MODIFY,
        };

        private PBFloorModifyDialogResult _result;

        private FloorModel _orgModel { get; set; }

        private ObjectId _objectId { get; set; } = ObjectId.Null;
        public PBFloorAddModifyDialog(
              OperationType opType,
              PBFloorModifyDialogParam param,
              PBFloorModifyDialogResult output)
        {
            _objectId = param._objectId;
            _orgModel = param._floorModel;
            _result = output;

            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            // Setting Value throws if the model value lies outside the control's Minimum to
            // Maximum range, so _orgModel must be set and in range before showing.
            PBNmrUpperOffset.Value = (decimal)_orgModel.UpperOffset;
            PBNmrThickness.Value = (decimal)_orgModel.Thickness;
            base.OnShown(e);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void OKbutton_Click(object sender, EventArgs e)
        {
            _result._floorModel.UpperOffset = (double)PBNmrUpperOffset.Value;
            // The subtraction is done in decimal before converting: upper 3.00 with thickness 0.20
            // gives lower 2.80.
            _result._floorModel.LowerOffset = (double)(PBNmrUpperOffset.Value - PBNmrThickness.Value);

            DialogResult = DialogResult.OK;
        }

        private void PBNmrUpperOffset_Enter(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() => PBNmrUpperOffset.Select(0, PBNmrUpperOffset.Text.Length)));
        }

        private void PBNmrThickness_Enter(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() => PBNmrThickness.Select(0, PBNmrThickness.Text.Length)));
        }

    }
}
