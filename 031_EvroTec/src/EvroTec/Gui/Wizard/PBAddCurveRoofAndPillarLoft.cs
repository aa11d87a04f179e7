/*
 * Dialog that collects one offset value, read back as a double through GetOffset once it closes;
 * its OK and Cancel buttons close it with the matching result.
 */
using System;
using System.Windows.Forms;

namespace EvroTec.Gui.Wizard
{
    public partial class PBAddCurveRoofAndPillarLoft : Form
    {
        public PBAddCurveRoofAndPillarLoft()
        {
            InitializeComponent();
        }
        public double GetOffset()
        {
            return (double)pbNmrOffset.Value;
        }
        private void pbNmrOffset_Enter(object sender, EventArgs e)
        {
            // BeginInvoke queues the select-all until the Enter event has finished, so the focus
            // handling that follows does not undo the selection.
            this.BeginInvoke(new Action(() => pbNmrOffset.Select(0, pbNmrOffset.Text.Length)));
        }

    }

}
