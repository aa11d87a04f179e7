/*
 * Edits one AnAbacosCell passed in by the caller: its template, template name and Subtract flag.
 * The constructor copies the cell's values into the controls, the Wbs button may replace the
 * template path, and only Ok writes the values back into the same object. Cancel leaves the cell
 * unchanged.
 */
using System;
using System.Windows.Forms;
using System.IO;
using AnTakeOffData;
using ZenriTra.Class;

namespace ZenriTra.Dialogs.Abacos
{
    public partial class CAnAbacosWbsDlg : Form
    {
        /// <summary>
        /// This is the caller's object, not a copy, so BtnOk_Click changes it in place.
        /// </summary>
        public AnAbacosCell CurCell;
        String CellWidth = String.Empty;
        String CellHeight = String.Empty;
        String CurTemplate { get; set; }

        public CAnAbacosWbsDlg(AnAbacosCell cCell)
        {
            InitializeComponent();
            CurCell = cCell;
            CkSubtract.Checked = CurCell.Sub;
            CurTemplate = CurCell.TemplatePath;
            LblWbs.Text = cCell.Template;
            // {0,15} right-aligns the description in 15 characters and N2 gives two decimals: a
            // length of 3.5 shows as "L=3.50".
            LblData.Text = String.Format("{0,15} L={1:N2} A={2:N2}", CurCell.Descr, CurCell.Len, CurCell.Area);
            String Ext = cCell.GetCustomData("ext");
            if(!String.IsNullOrEmpty(Ext))
            {
                // The "ext" value must hold at least one '|', width first and then height:
                // "1.20|0.80" gives W=1.20 H=0.80. Without a '|', Dims[1] throws.
                var Dims = Ext.Split('|');
                CellWidth = Dims[0];
                CellHeight = Dims[1];
                LblExt.Text = String.Format("{0,15} W={1} H={2}", "Dim", CellWidth, CellHeight);
            }
            DoEnableControls();
        }

        private void DoEnableControls()
        {
            bool Check = CkSubtract.Checked;
        }

        private void BtnWbs_Click(object sender, EventArgs e)
        {
            String CurDefaultDir = "C:\\Melbelix Group\\TakeOff\\Templates";
            var CurOpenFileDlg = new OpenFileDialog();
            CurOpenFileDlg.Filter = "Melbelix TakeOff|*.qxml";
            CurOpenFileDlg.InitialDirectory = CurDefaultDir;
            CurOpenFileDlg.Title = "Load Template";
            if (CurOpenFileDlg.ShowDialog() != DialogResult.OK)
                return;
            CurTemplate = CurOpenFileDlg.FileName;
            LblWbs.Text = Path.GetFileNameWithoutExtension(CurTemplate);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Writes all three values at once, so the template path and its display name always
            // change together.
            CurCell.TemplatePath = CurTemplate;
            CurCell.Template = Path.GetFileNameWithoutExtension(CurTemplate);
            CurCell.Sub = CkSubtract.Checked;
        }

        private void CkSubtract_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
