using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpSectionsMng
    {
        //Tracce di sezione ogni dDistTr lungo i punti del tracciato (ed ai vertici se richiesto, o dove la polilinea scelta taglia il tracciato)
        public bool DrawSectionsGroupLine(bool bIntersPoly, ObjectId cPolyId, string csLayer, AnpProfile cProfile, List<Point3d> cPolyPoints, double dDistTr, double dProfSin, double dProfDex,
            short nColorIndex, string csPrefix, int nSectNum, List<AnpSection> cSections, double dScale, double dHeightText, bool bDrawVertex, ref List<string> cNotDrawn)
        {
            if (cPolyPoints == null || cPolyPoints.Count < 2) return false;
            List<Tuple<Point3d, int>> cCenters = new List<Tuple<Point3d, int>>();
            if (bIntersPoly && cPolyId.IsValid)
            {
                List<Point3d> cCut = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
                for (int j = 1; j < cCut.Count; j++)
                {
                    AnpPolylineMng.GetIntersectPoints2D(cPolyPoints, cCut[j - 1], cCut[j], out List<Point3d> cPts);
                    foreach (Point3d p in cPts ?? new List<Point3d>())
                        for (int i = 1; i < cPolyPoints.Count; i++)
                            if (AnpUtil.PointInSegmentAndVertex(p, cPolyPoints[i - 1], cPolyPoints[i])) { cCenters.Add(Tuple.Create(p, i)); break; }
                }
            }
            else
            {
                double dNext = 0, dProgr = 0;
                for (int i = 1; i < cPolyPoints.Count; i++)
                {
                    Point3d a = cPolyPoints[i - 1], b = cPolyPoints[i];
                    double dLen = new Point2d(a.X, a.Y).GetDistanceTo(new Point2d(b.X, b.Y));
                    if (bDrawVertex && i > 1) cCenters.Add(Tuple.Create(a, i));
                    while (dDistTr > 0 && dNext <= dProgr + dLen + 1e-9)
                    {
                        double t = dLen > 0 ? (dNext - dProgr) / dLen : 0;
                        cCenters.Add(Tuple.Create(a + (b - a) * t, i));
                        dNext += dDistTr;
                    }
                    dProgr += dLen;
                }
            }
            List<string> cTxtExport = new List<string>();
            bool bDrawn = false;
            foreach (var cCenter in cCenters)
            {
                string csName = GetSectionName(csPrefix, nSectNum, cSections);
                if (DrawSectionLine(csName, cProfile, cPolyPoints[cCenter.Item2 - 1], cCenter.Item1, cPolyPoints[cCenter.Item2], dProfSin, dProfDex, nColorIndex,
                    cProfile.Handle.ToString(), out Point3d cStart, out Point3d cEnd, out ObjectId _, ref cTxtExport))
                {
                    cSections.Add(new AnpSection(csName, cCenter.Item1, cStart, cEnd));
                    nSectNum++;
                    bDrawn = true;
                }
                else
                    cNotDrawn.Add(csName);
            }
            return bDrawn;
        }

        public bool DrawSectionsGroupLineTr(bool bIntersPoly, ObjectId cPolyId, string csLayer, AnpProfile cProfile, List<Point3d> cPolyPoints, double dDistTr, double dProfSin, double dProfDex,
            short nColorIndex, string csPrefix, int nSectNum, List<AnpSection> cSections, double dScale, double dHeightText, bool bDrawVertex, ref List<string> cNotDrawn)
        {
            return DrawSectionsGroupLine(bIntersPoly, cPolyId, csLayer, cProfile, cPolyPoints, dDistTr, dProfSin, dProfDex, nColorIndex, csPrefix, nSectNum, cSections, dScale, dHeightText, bDrawVertex, ref cNotDrawn);
        }
    }
}
