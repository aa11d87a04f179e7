using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Class.TakeOff;

namespace ZenriTra.Dialogs.TakeOff
{
    /// <summary>
    /// Abaco delle quantità: gli oggetti scelti nel disegno sono computati per layer (numero,
    /// lunghezza, area) da TakeOffMngr; Tabella disegna la tabella delle quantità nel punto
    /// indicato.
    /// </summary>
    public partial class AnTakeOffAbacoDlg : AnpBaseDlg
    {
        private readonly TakeOffMngr m_cTakeOff = new TakeOffMngr();

        public AnTakeOffAbacoDlg()
        {
            InitializeComponent();
        }

        private void FillItems()
        {
            m_lvItems.Items.Clear();
            foreach (TakeOffNode cNode in m_cTakeOff.Dic.Values)
            {
                ListViewItem cItem = m_lvItems.Items.Add(cNode.Layer);
                cItem.SubItems.Add(cNode.Instances.ToString());
                cItem.SubItems.Add(cNode.Length.ToString("f3"));
                cItem.SubItems.Add(cNode.Area.ToString("f3"));
            }
        }

        private void m_btnSelect_Click(object sender, EventArgs e)
        {
            Hide();
            try
            {
                AnpPromptMng.SelectEntities("", Properties.AnpCustomResource.msgSelEntities, out ObjectId[] aIds);
                if (aIds == null || aIds.Length == 0) return;
                Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (cDoc.LockDocument())
                using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in aIds)
                    {
                        if (cTr.GetObject(cId, OpenMode.ForRead) is Entity cEnt)
                            m_cTakeOff.AddEntity(cEnt);
                    }
                    cTr.Commit();
                }
            }
            finally
            {
                Show();
                FillItems();
            }
        }

        private void m_btnClear_Click(object sender, EventArgs e)
        {
            m_cTakeOff.Clear();
            FillItems();
        }

        private void m_btnPlot_Click(object sender, EventArgs e)
        {
            if (m_cTakeOff.Dic.Count == 0) return;
            Hide();
            try
            {
                m_cTakeOff.PlotTable();
            }
            finally
            {
                Show();
            }
        }
    }
}
