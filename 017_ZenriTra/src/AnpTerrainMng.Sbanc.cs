using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        //Prova l'intersezione della scarpata (angolo dAngle, verso l'alto o il basso) con una faccia del terreno:
        //la linea vale solo dal lato esterno del contorno (interno se inverso) o su un vertice del contorno
        private bool TryIntersectSbanc(List<Point3d> cFacePoints, Point3d cPoint, Point3d cPEnd, double dAngle, bool bUp, List<Point3d> cPolyPoints, bool bIsInverse,
            ref List<AnpLine> cLines, ref List<AnpLine> cLinesVertex)
        {
            Point3d cIntPoint;
            if (!AnpFacesMng.FindElevation(cFacePoints, cPoint, cPoint, cPEnd, dAngle, bUp, 100, out cIntPoint))
                return false;
            bool bPointIn = AnpUtil.PointInPolygon(cIntPoint, cPolyPoints);
            if ((!bPointIn && !bIsInverse) || (bPointIn && bIsInverse) || cPolyPoints.Contains(cIntPoint))
            {
                cLines.Add(new AnpLine(cPoint, cIntPoint));
                return true;
            }
            return false;
        }
    }
}
