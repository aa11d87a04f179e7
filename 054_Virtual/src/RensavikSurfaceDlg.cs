using System;
using System.Drawing;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Proprieta' di una superficie secondaria della scena: colore e dettaglio (XData
    /// OTHERSURFACECOLOR e OTHERSURFACEDETAIL sull'entita' della superficie).
    /// </summary>
    public class RensavikSurfaceDlg : Form
    {
        private RensavikSurface m_cSurface;
        private Button m_btnColor;
        private TextBox m_cTxtDetail;
        private ColorDialog m_ColorDlg = new ColorDialog();

        public RensavikSurfaceDlg(ref RensavikSurface cSurface)
        {
            m_cSurface = cSurface;
            InitializeComponent();
            m_btnColor.BackColor = RensavikCommon.GetColorFromString(m_cSurface.Color, Color.White);
            m_cTxtDetail.Text = m_cSurface.Detail;
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            m_ColorDlg.Color = m_btnColor.BackColor;
            if (m_ColorDlg.ShowDialog(this) == DialogResult.OK)
            {
                m_btnColor.BackColor = m_ColorDlg.Color;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Color cColor = m_btnColor.BackColor;
            m_cSurface.Color = cColor.R.ToString() + " " + cColor.G.ToString() + " " + cColor.B.ToString();
            m_cSurface.Detail = m_cTxtDetail.Text;
            Program.LandDocument.Database.SetXData(m_cSurface.GetObjectId(), "VIRTUAL", "OTHERSURFACECOLOR", m_cSurface.Color);
            Program.LandDocument.Database.SetXData(m_cSurface.GetObjectId(), "VIRTUAL", "OTHERSURFACEDETAIL", m_cSurface.Detail);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void RensavikSurfaceDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.Owner is RensavikSceneMngDlg)
            {
                ((RensavikSceneMngDlg)this.Owner).FormSurfacesClosed();
                this.Owner.Opacity = 100;
            }
            RensavikUtil.AcSetFocus();
        }

        private void InitializeComponent()
        {
            RensavikDlgLayout.SetupDialog(this, m_cSurface.Name, 360, 110);
            TableLayoutPanel cGrid = RensavikDlgLayout.CreateGrid(this);
            m_btnColor = RensavikDlgLayout.AddRow(cGrid, "Colore", new Button());
            m_btnColor.Click += new EventHandler(m_btnColor_Click);
            m_cTxtDetail = RensavikDlgLayout.AddRow(cGrid, "Dettaglio", new TextBox());
            RensavikDlgLayout.AddButtons(this, new EventHandler(m_btnOk_Click));
            this.FormClosing += new FormClosingEventHandler(RensavikSurfaceDlg_FormClosing);
        }
    }
}
