using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Forme brevi (metodi d'estensione) usate dalle superfici: vertici di polilinea, entità di un layer, punto nel poligono, lati di una spezzata
    internal static class AnpSurfacesMngExtensions
    {
        public static List<Point3d> GetPoints3DFromPolyline(this ObjectId cPolyId)
        {
            return AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
        }

        public static bool GetEntIdArrayFromLayer(this string csLayer, string csEntType, out ObjectId[] cIds)
        {
            bool bOk = AnpLayerMng.GetEntIdArrayFromLayer(csLayer, csEntType, out cIds);
            if (cIds == null) cIds = new ObjectId[0];
            return bOk;
        }

        public static bool PointInPolygon(this Point3d cPoint, List<Point3d> cPolygon)
        {
            return AnpUtil.PointInPolygon(cPoint, cPolygon);
        }

        public static bool PointOnPolygon(this Point3d cPoint, List<Point3d> cPolygon)
        {
            return AnpUtil.PointOnPolygon(cPoint, cPolygon);
        }

        //Lati della spezzata (in 3D o appiattiti a quota 0)
        public static bool GetLinesFromPolyline(this List<Point3d> cPoints, bool bPolyline3D, out List<AnpLine> cLinesList)
        {
            cLinesList = new List<AnpLine>();
            for (int i = 1; i < cPoints.Count; i++)
            {
                Point3d a = cPoints[i - 1], b = cPoints[i];
                if (!bPolyline3D)
                {
                    a = new Point3d(a.X, a.Y, 0);
                    b = new Point3d(b.X, b.Y, 0);
                }
                if (a.IsEqualTo(b)) continue;
                cLinesList.Add(new AnpLine(a, b));
            }
            return cLinesList.Count > 0;
        }
    }
}
