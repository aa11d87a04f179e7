using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra.Dialogs.Modelli
{
    /// <summary>
    /// Blocchi inseriti sui layer del modello, raggruppati per nome con la loro quantità; il
    /// blocco scelto viene selezionato nel disegno.
    /// </summary>
    public partial class AnpModelBlockDlg : AnpBaseDlg
    {
        private readonly Dictionary<string, List<ObjectId>> m_cBlocks = new Dictionary<string, List<ObjectId>>();

        public AnpModelBlockDlg(List<string> cLayers)
        {
            InitializeComponent();
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (cDoc.LockDocument())
            using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
            {
                foreach (string csLayer in cLayers)
                {
                    AnpLayerMng.GetEntIdArrayFromLayer(csLayer, "INSERT", out ObjectId[] aIds);
                    foreach (ObjectId cId in aIds ?? new ObjectId[0])
                    {
                        if (!(cTr.GetObject(cId, OpenMode.ForRead) is BlockReference cRef)) continue;
                        if (!m_cBlocks.TryGetValue(cRef.Name, out List<ObjectId> cIds))
                            m_cBlocks[cRef.Name] = cIds = new List<ObjectId>();
                        cIds.Add(cId);
                    }
                }
                cTr.Commit();
            }
            foreach (KeyValuePair<string, List<ObjectId>> cPair in m_cBlocks)
            {
                ListViewItem cItem = m_lvBlocks.Items.Add(cPair.Key);
                cItem.SubItems.Add(cPair.Value.Count.ToString());
                cItem.Tag = cPair.Value;
            }
            m_lvBlocks.DoubleClick += m_btnSelect_Click;
        }

        private void m_btnSelect_Click(object sender, EventArgs e)
        {
            if (m_lvBlocks.SelectedItems.Count == 0) return;
            List<ObjectId> cIds = (List<ObjectId>)m_lvBlocks.SelectedItems[0].Tag;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection(cIds.ToArray());
            AnpPromptMng.WriteMessage("\n" + cIds.Count + " " + m_lvBlocks.SelectedItems[0].Text);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
