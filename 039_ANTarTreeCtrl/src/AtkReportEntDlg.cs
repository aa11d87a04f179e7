/*
 * Shows a bitmap above a read-only grid of the given MovItem's measures.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AnTakeOffData;

namespace ANTarTreeCtrl
{
    public partial class AtkReportEntDlg : Form
    {
        MovItem MovItem { get; set; }

        public AtkReportEntDlg(Bitmap cBitmap, MovItem cMovItem)
        {
            InitializeComponent();
            MainPictureBox.Image = cBitmap;
            this.MovItem = cMovItem;
            MisGridControl.DataSource = cMovItem.Measures;
            // Columns 0 and 7 are hidden by position, so this depends on the order of the measure
            // type's properties.
            MisGridView.Columns[0].Visible = false;
            MisGridView.Columns[7].Visible = false;
            MisGridControl.RefreshDataSource();
        }

        private void BtnPrint_Click(object sender, EventArgs e)
        {

        }


    }
}
