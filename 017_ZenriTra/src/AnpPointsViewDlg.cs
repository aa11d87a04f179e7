using System;
using System.Windows.Forms;

namespace ZenriTra
{
    // Vista dei punti di un gruppo (dialogo non modale tenuto da Program): nome, coordinate e
    // codice di ogni punto letto dal disegno; il doppio clic va al punto nel disegno.
    public partial class AnpPointsViewDlg : AnpBaseDlg
    {
        private AnpGroupPoints m_cGroupPoints;

        public AnpPointsViewDlg(AnpGroupPoints cGroupPoints)
        {
            InitializeComponent();
            m_cGroupPoints = cGroupPoints;
            if (cGroupPoints == null) return;
            Text = Text + " - " + cGroupPoints.Name;
            foreach (AnpPoint cPoint in new AnpPointsMng().GetPointsFromLayer(ref m_cGroupPoints))
            {
                ListViewItem cItem = m_lvPoints.Items.Add(cPoint.Name);
                cItem.SubItems.Add(cPoint.Point.X.ToString("f3"));
                cItem.SubItems.Add(cPoint.Point.Y.ToString("f3"));
                cItem.SubItems.Add(cPoint.Point.Z.ToString("f3"));
                cItem.SubItems.Add(cPoint.Codice);
                cItem.Tag = cPoint;
            }
        }

        // dialogo non modale: Chiudi lo chiude
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void m_lvPoints_DoubleClick(object sender, EventArgs e)
        {
            AnpPoint cPoint = m_lvPoints.SelectedItems.Count > 0 ? m_lvPoints.SelectedItems[0].Tag as AnpPoint : null;
            if (cPoint == null || !cPoint.ObjectId.IsValid) return;
            AnpPromptMng.ZoomToEntity(cPoint.ObjectId, 10);
        }
    }
}
