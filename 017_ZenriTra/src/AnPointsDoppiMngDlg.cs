using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    /// <summary>
    /// Punti ravvicinati (doppi) di un gruppo: per ciascuno si può andare al punto nel disegno o
    /// eliminarlo con le sue etichette.
    /// </summary>
    public partial class AnPointsDoppiMngDlg : AnpBaseDlg
    {
        private AnpGroupPoints m_cGroup;

        public AnPointsDoppiMngDlg(AnpGroupPoints cGroup, List<AnpPoint> cPointsDoppi)
        {
            InitializeComponent();
            m_cGroup = cGroup;
            Text = Text + " - " + cGroup?.Name;
            foreach (AnpPoint cPoint in cPointsDoppi)
            {
                ListViewItem cItem = m_lvPoints.Items.Add(cPoint.Name);
                cItem.SubItems.Add(cPoint.Point.X.ToString("f3"));
                cItem.SubItems.Add(cPoint.Point.Y.ToString("f3"));
                cItem.SubItems.Add(cPoint.Point.Z.ToString("f3"));
                cItem.SubItems.Add(cPoint.Codice);
                cItem.Tag = cPoint;
            }
            m_lvPoints.DoubleClick += m_btnZoom_Click;
        }

        private AnpPoint SelectedPoint()
        {
            return m_lvPoints.SelectedItems.Count > 0 ? m_lvPoints.SelectedItems[0].Tag as AnpPoint : null;
        }

        // dialogo non modale: Chiudi lo chiude
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void m_btnZoom_Click(object sender, EventArgs e)
        {
            AnpPoint cPoint = SelectedPoint();
            if (cPoint == null || !cPoint.ObjectId.IsValid) return;
            AnpPromptMng.ZoomToEntity(cPoint.ObjectId, 10);
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            AnpPoint cPoint = SelectedPoint();
            if (cPoint == null) return;
            if (MessageBox.Show(this, Properties.AnpCustomResource.msgSureDelObjectSel, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            foreach (ObjectId cId in new[] { cPoint.ObjectId, cPoint.NomeObjectId, cPoint.QuotaObjectId, cPoint.CodeObjectId })
            {
                if (cId.IsValid && !cId.IsErased)
                    AnpPromptMng.DeleteEntity(cId);
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            m_cGroup?.Points?.Remove(cPoint);
            m_lvPoints.Items.Remove(m_lvPoints.SelectedItems[0]);
            AnpPromptMng.Regen();
        }
    }
}
