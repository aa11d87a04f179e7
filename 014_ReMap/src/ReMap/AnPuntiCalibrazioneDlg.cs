using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// I due punti di calibrazione: posizione nel disegno e latitudine/longitudine (gradi decimali o gg°pp'ss").
    /// Con OK ogni punto diventa un cerchio e un testo sul layer delle coordinate con gli XData SG_PUNTO,
    /// SG_LATITUDINE e SG_LONGITUDINE (gradi decimali), come li legge Program.GetCoordinates.
    /// </summary>
    public class AnPuntiCalibrazioneDlg : Form
    {
        private readonly TextBox[] m_txtLat = { new TextBox(), new TextBox() };
        private readonly TextBox[] m_txtLong = { new TextBox(), new TextBox() };
        private readonly Label[] m_lblPos = { new Label(), new Label() };
        private readonly Point3d?[] m_cPos = new Point3d?[2];
        private Button m_btnOk = new Button();
        private Button m_btnCancel = new Button();

        public AnPuntiCalibrazioneDlg()
        {
            Text = "Punti di calibrazione";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(470, 130);
            for (int i = 0; i < 2; i++)
            {
                int n = i;
                int y = 10 + 35 * i;
                Button cBtn = new Button();
                cBtn.Text = "Punto " + (i + 1);
                cBtn.SetBounds(10, y, 80, 24);
                cBtn.Click += (s, e) => PickPoint(n);
                m_lblPos[i].SetBounds(95, y + 4, 130, 20);
                m_txtLat[i].SetBounds(230, y + 2, 110, 20);
                m_txtLong[i].SetBounds(350, y + 2, 110, 20);
                Controls.AddRange(new Control[] { cBtn, m_lblPos[i], m_txtLat[i], m_txtLong[i] });
            }
            m_btnOk.Text = "OK"; m_btnOk.SetBounds(300, 95, 75, 26);
            m_btnCancel.Text = "Annulla"; m_btnCancel.SetBounds(385, 95, 75, 26);
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnOk.Click += m_btnOk_Click;
            Controls.AddRange(new Control[] { m_btnOk, m_btnCancel });
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            Load += (s, e) => LoadPositions();
        }

        public void SetLatLong1(double dLat, double dLong)
        {
            SetLatLong(0, dLat, dLong);
        }

        public void SetLatLong2(double dLat, double dLong)
        {
            SetLatLong(1, dLat, dLong);
        }

        private void SetLatLong(int i, double dLat, double dLong)
        {
            m_txtLat[i].Text = AnpConvertAngle.DegToDms(dLat);
            m_txtLong[i].Text = AnpConvertAngle.DegToDms(dLong);
        }

        /// <summary>
        /// Posizioni dei punti già nel disegno (centri dei cerchi numerati).
        /// </summary>
        private void LoadPositions()
        {
            for (int i = 0; i < 2; i++)
            {
                ObjectId cId;
                if (m_cPos[i] == null && Program.GetCircleObj(i + 1, out cId))
                {
                    DBObject cObj;
                    if (AnpPromptMng.GetEntityById(cId, out cObj) && cObj is Circle)
                        SetPosition(i, ((Circle)cObj).Center);
                }
            }
        }

        private void SetPosition(int i, Point3d cPoint)
        {
            m_cPos[i] = cPoint;
            m_lblPos[i].Text = cPoint.X.ToString("0.###") + " ; " + cPoint.Y.ToString("0.###");
        }

        private void PickPoint(int i)
        {
            Hide();
            Point3d cPoint;
            if (AnpPromptMng.SelectPoint(out cPoint, "Posizione del punto " + (i + 1)) == 0)
                SetPosition(i, cPoint);
            Show();
        }

        /// <summary>
        /// Gradi decimali da testo in gradi decimali o in gradi, primi e secondi.
        /// </summary>
        private static double ToDeg(string csAngle)
        {
            return AnpUtil.IsNumeric(csAngle) ? AnpUtil.ConvertToDouble(csAngle) : AnpConvertAngle.DmsToDeg(csAngle);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cPos[0] == null || m_cPos[1] == null)
            {
                MessageBox.Show(AnpCustomResource.msgSelTwoMapPoint);
                return;
            }
            Program.DeleteCoordinates();
            ObjectId cLayerId;
            new SgLayerMng().Create(SgCommon.SgLayerCoords, true, null, out cLayerId);
            for (int i = 0; i < 2; i++)
            {
                Point3d cPoint = m_cPos[i].Value;
                string csPunto = (i + 1).ToString();
                ObjectId cCircleId, cTextId;
                AnpPromptMng.AddEntityToDatabase(new Circle(cPoint, Vector3d.ZAxis, 1.0), SgCommon.SgLayerCoords, out cCircleId);
                DBText cText = new DBText();
                cText.Position = new Point3d(cPoint.X + 1, cPoint.Y + 1, 0);
                cText.Height = 1.0;
                cText.TextString = "PUNTO " + csPunto;
                AnpPromptMng.AddEntityToDatabase(cText, SgCommon.SgLayerCoords, out cTextId);
                Program.Document.Database.SetXData(cTextId, SgCommon.AppXDataName, "SG_PUNTO", csPunto);
                Program.Document.Database.SetXData(cCircleId, SgCommon.AppXDataName, "SG_PUNTO", csPunto);
                Program.Document.Database.SetXData(cCircleId, SgCommon.AppXDataName, "SG_LATITUDINE", ToDeg(m_txtLat[i].Text).ToString());
                Program.Document.Database.SetXData(cCircleId, SgCommon.AppXDataName, "SG_LONGITUDINE", ToDeg(m_txtLong[i].Text).ToString());
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
