using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    partial class AnpPolylineMng
    {
        /// <summary>
        /// Prolunga la sezione: il poligono chiuso disegnato nella sezione (X progressiva, Y quota) è portato nel
        /// piano verticale del tracciato con il suo vertice minimo (X minore, poi Y) in cPoint4, X lungo il tracciato
        /// (a destra di normalVector) e Y in verticale, poi estruso di dExtents lungo normalVector: il solido va
        /// sul layer del poligono.
        /// </summary>
        public static bool ExtrudeAlongPath(Entity cPolyline, Point3d cPoint4, Vector3d normalVector, double dExtents)
        {
            if (cPolyline == null || normalVector.Length < 1e-12 || dExtents == 0) return false;
            List<Point3d> cPoints = GetPoints3DFromPolyline(cPolyline.ObjectId);
            if (cPoints == null || cPoints.Count < 3) return false;
            Point3d cPointMin = cPoints.OrderBy(p => p.X).ThenBy(p => p.Y).First();

            Vector3d vNormal = new Vector3d(normalVector.X, normalVector.Y, 0).GetNormal();
            Vector3d vAlong = new Vector3d(vNormal.Y, -vNormal.X, 0);
            Matrix3d cMat = Matrix3d.AlignCoordinateSystem(
                cPointMin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
                cPoint4, vAlong, Vector3d.ZAxis, vAlong.CrossProduct(Vector3d.ZAxis));

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                Curve cProfile = ta.GetObject(cPolyline.ObjectId, OpenMode.ForRead) as Curve;
                if (cProfile == null || !cProfile.Closed) return false;
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                using (Entity cMoved = cProfile.GetTransformedCopy(cMat))
                {
                    Solid3d cSolid = new Solid3d();
                    cSolid.CreateExtrudedSolid(cMoved, vNormal * dExtents, new SweepOptions());
                    cSolid.Layer = cProfile.Layer;
                    ms.AppendEntity(cSolid);
                    ta.AddNewlyCreatedDBObject(cSolid, true);
                }
                ta.Commit();
            }
            return true;
        }
    }
}
