using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Georeferenziazione di un'immagine: l'immagine, due punti sull'immagine (mappa) e le coordinate reali
    /// (X, Y) dei due punti.
    /// </summary>
    public class AnGeorefImageDlg : Form
    {
        public Entity m_cImage;
        public Point3d m_cP1Mappa = Point3d.Origin;
        public Point3d m_cP2Mappa = Point3d.Origin;
        public Point3d m_cP1Reale = Point3d.Origin;
        public Point3d m_cP2Reale = Point3d.Origin;

        private Button m_btnImage = new Button();
        private Button m_btnP1 = new Button();
        private Button m_btnP2 = new Button();
        private Label m_lblImage = new Label();
        private Label m_lblP1 = new Label();
        private Label m_lblP2 = new Label();
        private TextBox m_txtX1 = new TextBox();
        private TextBox m_txtY1 = new TextBox();
        private TextBox m_txtX2 = new TextBox();
        private TextBox m_txtY2 = new TextBox();
        private Button m_btnOk = new Button();
        private Button m_btnCancel = new Button();

        public AnGeorefImageDlg()
        {
            Text = "Georeferenzia immagine";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 190);
            m_btnImage.Text = "Immagine"; m_btnImage.SetBounds(10, 10, 110, 24);
            m_lblImage.SetBounds(130, 14, 280, 20);
            m_btnP1.Text = "Punto 1 mappa"; m_btnP1.SetBounds(10, 45, 110, 24);
            m_lblP1.SetBounds(130, 49, 120, 20);
            m_txtX1.SetBounds(255, 47, 75, 20); m_txtY1.SetBounds(335, 47, 75, 20);
            m_btnP2.Text = "Punto 2 mappa"; m_btnP2.SetBounds(10, 80, 110, 24);
            m_lblP2.SetBounds(130, 84, 120, 20);
            m_txtX2.SetBounds(255, 82, 75, 20); m_txtY2.SetBounds(335, 82, 75, 20);
            m_btnOk.Text = "OK"; m_btnOk.SetBounds(250, 150, 75, 26);
            m_btnCancel.Text = "Annulla"; m_btnCancel.SetBounds(335, 150, 75, 26);
            m_btnCancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { m_btnImage, m_lblImage, m_btnP1, m_lblP1, m_txtX1, m_txtY1, m_btnP2, m_lblP2, m_txtX2, m_txtY2, m_btnOk, m_btnCancel });
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            m_btnImage.Click += m_btnImage_Click;
            m_btnP1.Click += (s, e) => { if (PickPoint(1, out m_cP1Mappa)) m_lblP1.Text = Format(m_cP1Mappa); };
            m_btnP2.Click += (s, e) => { if (PickPoint(2, out m_cP2Mappa)) m_lblP2.Text = Format(m_cP2Mappa); };
            m_btnOk.Click += m_btnOk_Click;
        }

        private static string Format(Point3d p)
        {
            return p.X.ToString("0.###") + " ; " + p.Y.ToString("0.###");
        }

        private void m_btnImage_Click(object sender, EventArgs e)
        {
            Hide();
            Entity cEntity;
            if (AnpPromptMng.SelectEntity(out cEntity, "IMAGE", "Selezionare l'immagine") == 0)
            {
                m_cImage = cEntity;
                m_lblImage.Text = cEntity.GetType().Name + " " + cEntity.Handle;
            }
            Show();
        }

        private bool PickPoint(int nPoint, out Point3d cPoint)
        {
            Hide();
            bool bOk = AnpPromptMng.SelectPoint(out cPoint, "Punto " + nPoint + " sull'immagine") == 0;
            Show();
            return bOk;
        }

        /// <summary>
        /// Le coordinate reali vengono dai campi X, Y dei due punti.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            m_cP1Reale = new Point3d(AnpUtil.ConvertToDouble(m_txtX1.Text), AnpUtil.ConvertToDouble(m_txtY1.Text), 0);
            m_cP2Reale = new Point3d(AnpUtil.ConvertToDouble(m_txtX2.Text), AnpUtil.ConvertToDouble(m_txtY2.Text), 0);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
