using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Proietta sul modello i punti del disegno che cadono nel poligono scelto: ogni punto prende
    /// la quota delle facce del modello nella sua posizione.
    /// </summary>
    public partial class AnpProjectsPointInPolyDlg : AnpBaseDlg
    {
        private List<AnpModel> m_cModels;
        private ObjectId m_cPolyId = ObjectId.Null;

        public AnpProjectsPointInPolyDlg()
        {
            InitializeComponent();
            Program.AnpDocument.Database.LoadModelsFromDb(out m_cModels);
            foreach (AnpModel cModel in m_cModels)
                m_cmbModel.Items.Add(cModel.Name);
            if (m_cmbModel.Items.Count > 0)
                m_cmbModel.SelectedIndex = 0;
        }

        private void m_btnSelPoly_Click(object sender, EventArgs e)
        {
            Hide();
            try
            {
                if (AnpPromptMng.SelectEntity(out Entity cEnt, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyCont, "") == 0 && cEnt != null)
                    m_cPolyId = cEnt.ObjectId;
            }
            finally
            {
                Show();
                m_lblInfo.Text = m_cPolyId.IsNull ? "" : "Poligono scelto";
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModel.SelectedIndex < 0 || m_cPolyId.IsNull)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgSelPolyCont);
                return;
            }
            AnpModelMng.GetFaces3DFromModel(m_cModels[m_cmbModel.SelectedIndex], out List<AnpEntity> cFaces);
            List<Point3d> cVertex = AnpPolylineMng.GetPoints3DFromPolyline(m_cPolyId);
            AnpPromptMng.GetEntitiesIdByType("POINT", out ObjectId[] aIds);
            int nProj = ProjectPoints(aIds ?? new ObjectId[0], cVertex, p => AnpFacesMng.FindElevation(cFaces, p));
            AnpPromptMng.WriteMessage("\n" + nProj + " punti proiettati sul modello");
            AnpPromptMng.Regen();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Dà ai punti dentro il poligono la quota calcolata; restituisce quanti ne ha spostati.
        /// </summary>
        internal static int ProjectPoints(IEnumerable<ObjectId> cIds, List<Point3d> cPolygon, Func<Point3d, double> cQuota)
        {
            int nProj = 0;
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (cDoc.LockDocument())
            using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId cId in cIds)
                {
                    if (!(cTr.GetObject(cId, OpenMode.ForRead) is DBPoint cPt)) continue;
                    AnpPoint cTest = new AnpPoint("", cPt.Position, AnpPointType.MODELPOINT);
                    if (!cTest.IsPointInPolygon(cPolygon)) continue;
                    cPt.UpgradeOpen();
                    cPt.Position = new Point3d(cPt.Position.X, cPt.Position.Y, cQuota(cPt.Position));
                    nProj++;
                }
                cTr.Commit();
            }
            return nProj;
        }
    }
}
