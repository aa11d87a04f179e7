using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Scelta del comune: il dwg del comune (quadro d'unione delle tavole Lidar) viene inserito
    /// nel disegno come blocco all'origine, così le sue tavole si possono cercare e scaricare.
    /// </summary>
    public partial class AnpLidarComuniDlg : AnpBaseDlg
    {
        private List<AnpComune> m_cComuni;

        public AnpLidarComuniDlg(List<AnpComune> cComuni)
        {
            InitializeComponent();
            m_cComuni = cComuni ?? new List<AnpComune>();
            foreach (AnpComune cComune in m_cComuni)
                m_lstComuni.Items.Add(cComune.Nome);
            if (m_lstComuni.Items.Count > 0)
                m_lstComuni.SelectedIndex = 0;
            m_lstComuni.DoubleClick += m_btnOk_Click;
        }

        /// <summary>
        /// Comune inserito.
        /// </summary>
        public AnpComune ComuneSel { get; private set; }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_lstComuni.SelectedIndex < 0) return;
            ComuneSel = m_cComuni[m_lstComuni.SelectedIndex];
            try
            {
                InsertDwg(ComuneSel);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            AnpPromptMng.ZoomExtents();
            DialogResult = DialogResult.OK;
            Close();
        }

        private static void InsertDwg(AnpComune cComune)
        {
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database cDb = cDoc.Database;
            using (cDoc.LockDocument())
            using (Database cSrc = new Database(false, true))
            {
                cSrc.ReadDwgFile(cComune.Path, FileOpenMode.OpenForReadAndAllShare, true, "");
                string csBlock = AnpLayerMng.SanitizeLayerName("COMUNE_" + cComune.Nome.ToUpper());
                ObjectId cBlockId = cDb.Insert(csBlock, cSrc, true);
                using (Transaction cTr = cDb.TransactionManager.StartTransaction())
                {
                    BlockTable cBt = (BlockTable)cTr.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cMs = (BlockTableRecord)cTr.GetObject(cBt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    BlockReference cRef = new BlockReference(Point3d.Origin, cBlockId);
                    cMs.AppendEntity(cRef);
                    cTr.AddNewlyCreatedDBObject(cRef, true);
                    cTr.Commit();
                }
            }
        }
    }
}
