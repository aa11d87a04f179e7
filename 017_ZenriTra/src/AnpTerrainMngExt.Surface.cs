using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        //Salva la superficie (blocco e dati) come AnpTerrainMng
        private void SaveSurface(ref ObjectId cSurfaceId, string csSurfName, int nIndex, string csLayerName, List<AcadEntity> cEntitiesList, long cModelHandle, short nColorIndex,
            string csRptName, double dMaxLato, bool bEsclTriangles, bool bVerifyIntersects, AnpBorder cBorderExt, List<AnpBorder> cBordersHide, bool bIsProj, bool bCreatePolyFace)
        {
            new AnpTerrainMng().SaveSurface(ref cSurfaceId, csSurfName, nIndex, csLayerName, cEntitiesList, cModelHandle, nColorIndex, csRptName, dMaxLato, bEsclTriangles,
                bVerifyIntersects, cBorderExt, cBordersHide, bIsProj, bCreatePolyFace);
        }

        //Concatena in una poligonale i segmenti che si toccano a partire dal primo; i segmenti usati sono tolti dalla lista
        private void OrderLines(ref List<AnpLine> cLines, out List<Point3d> cPoints)
        {
            cPoints = new List<Point3d>();
            if (cLines.Count == 0) return;
            AnpLine cFirst = cLines[0];
            cLines.RemoveAt(0);
            cPoints.Add(cFirst.PointStart);
            cPoints.Add(cFirst.PointEnd);
            bool bFound = true;
            while (bFound && cLines.Count > 0)
            {
                bFound = false;
                Point3d cStart = cPoints[0], cEnd = cPoints[cPoints.Count - 1];
                for (int i = 0; i < cLines.Count; i++)
                {
                    AnpLine cLine = cLines[i];
                    if (cLine.PointStart.IsEqualTo(cEnd, m_cTollerance)) cPoints.Add(cLine.PointEnd);
                    else if (cLine.PointEnd.IsEqualTo(cEnd, m_cTollerance)) cPoints.Add(cLine.PointStart);
                    else if (cLine.PointEnd.IsEqualTo(cStart, m_cTollerance)) cPoints.Insert(0, cLine.PointStart);
                    else if (cLine.PointStart.IsEqualTo(cStart, m_cTollerance)) cPoints.Insert(0, cLine.PointEnd);
                    else continue;
                    cLines.RemoveAt(i);
                    bFound = true;
                    break;
                }
            }
        }
    }
}
