using System;
using System.Windows.Forms;

using ZenriTra;

namespace ZenriTra.Dialogs.Modelli
{
    /// <summary>
    /// Triangolazione del modello in superficie: sceglie il colore (indice AutoCAD) del layer
    /// della superficie creata.
    /// </summary>
    public partial class AnpModelTriangulateDlg : AnpBaseDlg
    {
        public short ColorIndex { get; private set; }

        public AnpModelTriangulateDlg()
        {
            InitializeComponent();
            SetColor(3);
        }

        void SetColor(short nColor)
        {
            ColorIndex = nColor;
            m_btnColor.BackColor = AnpUtil.GetColor(ColorIndex);
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.Windows.ColorDialog cColorDlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (cColorDlg.ShowDialog() == DialogResult.OK)
            {
                SetColor(cColorDlg.Color.ColorIndex);
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
