using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpBorder
    {
        //Trasforma il bordo: i punti e la polilinea nel disegno
        public void TransformBy(Matrix3d cMatrix)
        {
            for (int i = 0; i < m_cPointsList.Count; i++)
                m_cPointsList[i] = m_cPointsList[i].TransformBy(cMatrix);
            if (!m_cPolyId.IsValid || m_cPolyId.IsErased) return;
            Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction cTr = cDb.TransactionManager.StartTransaction())
            {
                if (cTr.GetObject(m_cPolyId, OpenMode.ForWrite) is Entity cEnt)
                    cEnt.TransformBy(cMatrix);
                cTr.Commit();
            }
        }
    }
}
