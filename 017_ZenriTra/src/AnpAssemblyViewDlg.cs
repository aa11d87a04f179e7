using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Definizione di una sezione tipo (assembly): gli elementi disegnati che la compongono
    /// diventano un gruppo, il punto asse un punto del disegno; nome, layer, gruppo e punto vanno
    /// nei dati estesi di un blocco ANP_ASSEMBLY, da cui li rilegge LoadAssembliesFromDb.
    /// </summary>
    public partial class AnpAssemblyViewDlg : AnpBaseDlg
    {
        private AnpAssembly m_cAssembly;
        private List<ObjectId> m_cEntities = new List<ObjectId>();
        private Point3d? m_cAxisPoint = null;

        public AnpAssemblyViewDlg(AnpAssembly cAssembly)
        {
            InitializeComponent();
            m_cAssembly = cAssembly;
            m_txtName.Text = cAssembly.Name;
            ShowInfo();
        }

        private void ShowInfo()
        {
            m_lblInfo.Text = m_cEntities.Count + " elementi" + (m_cAxisPoint.HasValue ? ", punto asse indicato" : ", punto asse da indicare");
        }

        private void m_btnSelEntities_Click(object sender, EventArgs e)
        {
            Hide();
            try
            {
                AnpPromptMng.SelectEntities("LINE,LWPOLYLINE,POLYLINE,ARC", Properties.AnpCustomResource.msgSelPolylines, out ObjectId[] aIds);
                if (aIds != null && aIds.Length > 0)
                    m_cEntities = new List<ObjectId>(aIds);
            }
            finally
            {
                Show();
                ShowInfo();
            }
        }

        private void m_btnSelPoint_Click(object sender, EventArgs e)
        {
            Hide();
            try
            {
                if (AnpPromptMng.SelectPoint(out Point3d cPoint, "\n" + Properties.AnpCustomResource.msgSelPoint) == 0)
                    m_cAxisPoint = cPoint;
            }
            finally
            {
                Show();
                ShowInfo();
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string csName = m_txtName.Text.Trim();
            if (string.IsNullOrEmpty(csName) || m_cEntities.Count == 0 || !m_cAxisPoint.HasValue)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNameRequired);
                return;
            }
            m_cAssembly.Name = csName;
            SaveAssembly(m_cAssembly, m_cEntities, m_cAxisPoint.Value);
            Program.MainPalette.InitializeControl();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Crea gruppo, punto asse e blocco della sezione tipo e ne scrive i dati estesi.
        /// </summary>
        internal static void SaveAssembly(AnpAssembly cAssembly, List<ObjectId> cEntities, Point3d cAxisPoint)
        {
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (cDoc.LockDocument())
            {
                using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
                {
                    Entity cFirst = (Entity)cTr.GetObject(cEntities[0], OpenMode.ForRead);
                    cAssembly.LayerName = cFirst.Layer;
                    BlockTable cBt = (BlockTable)cTr.GetObject(cDoc.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cMs = (BlockTableRecord)cTr.GetObject(cBt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    DBPoint cPoint = new DBPoint(cAxisPoint) { Layer = cFirst.Layer };
                    cAssembly.PointId = cMs.AppendEntity(cPoint);
                    cTr.AddNewlyCreatedDBObject(cPoint, true);
                    cTr.Commit();
                }
                // il gruppo si crea nella transazione condivisa di AnpTransactionMng
                AnpTransactionMng.StartTransaction();
                AnpGroupMng.CreateGroupTransaction(cAssembly.Name, cEntities, out ObjectId cGroupId);
                AnpTransactionMng.StopTransaction();
                cAssembly.GroupId = cGroupId;
                AnpBlockMng.CreateBlock("ANP_ASSEMBLY", out ObjectId cBlockId);
                cAssembly.ObjectId = cBlockId;
            }
            AnpDatabase cDb = Program.AnpDocument.Database;
            cDb.SetXData(cAssembly.ObjectId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_NAME", cAssembly.Name);
            cDb.SetXData(cAssembly.ObjectId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_LAYERNAME", cAssembly.LayerName);
            cDb.SetXData(cAssembly.ObjectId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_GPID", cAssembly.GroupId.Handle.Value.ToString());
            cDb.SetXData(cAssembly.ObjectId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_PNTID", cAssembly.PointId.Handle.Value.ToString());
        }
    }
}
