using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpSectionsMng
    {
        //Ultimo errore delle funzioni delle sezioni
        public static string LastError { get; set; } = "";

        #region Punti delle sezioni

        //Punti di intersezione delle linee di sezione con il modello, per sezione (chiave AnpSection)
        public static bool GetSectionsPoints(AnpProfile cProfile, AnpModel cModel, ref List<AnpSection> cSections, string csProgressText, int nProgressNum,
            bool bGetSectionsPoints, bool bGetFaceInt, bool bIsProfile, out Hashtable cSectionsPoints)
        {
            return GetSectionsPointsEx(cProfile, cModel, ref cSections, csProgressText, nProgressNum, bGetSectionsPoints, bGetFaceInt, bIsProfile, false, out cSectionsPoints);
        }

        public static bool GetSectionsPointsTr(AnpProfile cProfile, AnpModel cModel, ref List<AnpSection> cSections, string csProgressText, int nProgressNum,
            bool bGetSectionsPoints, bool bGetFaceInt, bool bIsProfile, out Hashtable cSectionsPoints)
        {
            return GetSectionsPointsEx(cProfile, cModel, ref cSections, csProgressText, nProgressNum, bGetSectionsPoints, bGetFaceInt, bIsProfile, true, out cSectionsPoints);
        }

        private static bool GetSectionsPointsEx(AnpProfile cProfile, AnpModel cModel, ref List<AnpSection> cSections, string csProgressText, int nProgressNum,
            bool bGetSectionsPoints, bool bGetFaceInt, bool bIsProfile, bool bTr, out Hashtable cSectionsPoints)
        {
            cSectionsPoints = new Hashtable();
            if (cModel == null || cSections == null || cSections.Count == 0)
            {
                LastError = "GetSectionsPoints: nessun modello o sezione";
                return false;
            }
            List<AnpEntity> cEntitiesList;
            GetEntities(cSections, cModel, bIsProfile, out cEntitiesList);
            foreach (AnpSection cSection in cSections)
            {
                List<Point3d> cPointsSection = new List<Point3d>();
                if (cSection.SectionLine != null)
                {
                    Point3d cPointSezStart = cSection.SectionLine.StartPoint;
                    Point3d cPointSezEnd = cSection.SectionLine.EndPoint;
                    Plane cPlane = new Plane(cPointSezEnd, cPointSezStart, new Point3d(cPointSezEnd.X, cPointSezEnd.Y, cPointSezEnd.Z + 100000));
                    foreach (AnpEntity cEntity in cEntitiesList)
                    {
                        bool bIsCurveLiv = true;
                        List<Point3d> cPointsIntersect;
                        if (bTr)
                            GetPlaneIntersectPointsTr(cPlane, cPointSezStart, cPointSezEnd, cEntity, bGetFaceInt, out cPointsIntersect, ref bIsCurveLiv);
                        else
                            GetPlaneIntersectPoints(cPlane, cPointSezStart, cPointSezEnd, cEntity, bGetFaceInt, out cPointsIntersect, ref bIsCurveLiv);
                        for (int i = 0; i < cPointsIntersect.Count; i++)
                        {
                            Point3d cPoint = cPointsIntersect[i];
                            if (!PointInList(ref cPoint, ref cPointsSection))
                                cPointsSection.Add(cPoint);
                        }
                    }
                }
                cSectionsPoints[cSection] = cPointsSection;
            }
            if (bGetSectionsPoints && cProfile != null)
            {
                AnpSectionsMng cMng = new AnpSectionsMng();
                if (bTr)
                    cMng.GetAssePointSectionsElevationTr(cProfile, ref cSections, ref cSectionsPoints);
                else
                    cMng.GetAssePointSectionsElevation(cProfile, ref cSections, ref cSectionsPoints);
            }
            GetVertexElevation(bGetSectionsPoints, cSections, cEntitiesList, ref cSectionsPoints, nProgressNum, csProgressText);
            SortSectionsPoints(ref cSectionsPoints);
            return true;
        }

        //Punti del profilo (vertici del tracciato) con inseriti i punti di intersezione delle sezioni
        public List<AnpPoint> GetPolyAndIntersectPoints(List<AnpSection> cSections, AnpProfile cProfile, bool bPointDuplicate)
        {
            List<AnpPoint> cPointsPolyList = new List<AnpPoint>();
            foreach (Point3d cPoint in cProfile.GetPoints3DFromPolyline3D())
                cPointsPolyList.Add(new AnpPoint("", cPoint, AnpPointType.PROFILEPOINT));
            List<AnpPoint> cPointsIntList = new List<AnpPoint>();
            foreach (AnpSection cSection in OrderSections(cProfile, cSections))
            {
                AnpPoint cPointInt = new AnpPoint(cSection.Name, cSection.AssePointLine, AnpPointType.SECTIONPOINT);
                cPointInt.ColorIndex = cSection.LineColorIndex;
                cPointsIntList.Add(cPointInt);
            }
            if (cPointsIntList.Count == 0)
                return cPointsPolyList;
            GetPolyAndIntersectionPoints(cPointsPolyList, cPointsIntList, bPointDuplicate, out List<AnpPoint> cPointsPolyOut);
            return cPointsPolyOut;
        }

        public List<AnpPoint> GetPolyAndIntersectPointsTr(List<AnpSection> cSections, AnpProfile cProfile, bool bPointDuplicate)
        {
            return GetPolyAndIntersectPoints(cSections, cProfile, bPointDuplicate);
        }

        //Ordina le sezioni secondo la progressiva del punto d'asse lungo il tracciato
        public List<AnpSection> OrderSections(List<Point3d> cPointsTracciato, List<AnpSection> cSections)
        {
            if (cSections == null) return new List<AnpSection>();
            if (cPointsTracciato == null || cPointsTracciato.Count < 2) return cSections;
            return cSections.OrderBy(s => GetProgressiva(cPointsTracciato, s.AssePointLine)).ToList();
        }

        public List<AnpSection> OrderSections(AnpProfile cProfile, List<AnpSection> cSections)
        {
            return OrderSections(cProfile.GetPoints3DFromPolyline3D(), cSections);
        }

        //Progressiva in pianta della proiezione del punto sulla poligonale
        private static double GetProgressiva(List<Point3d> cPoints, Point3d cPoint)
        {
            double dBestDist = double.MaxValue, dBestProgr = 0, dProgr = 0;
            Point2d p = new Point2d(cPoint.X, cPoint.Y);
            for (int i = 1; i < cPoints.Count; i++)
            {
                Point2d a = new Point2d(cPoints[i - 1].X, cPoints[i - 1].Y);
                Point2d b = new Point2d(cPoints[i].X, cPoints[i].Y);
                Vector2d v = b - a;
                double dLen = v.Length;
                double t = dLen > 0 ? Math.Max(0, Math.Min(1, (p - a).DotProduct(v) / (dLen * dLen))) : 0;
                Point2d cProj = a + v * t;
                double dDist = cProj.GetDistanceTo(p);
                if (dDist < dBestDist)
                {
                    dBestDist = dDist;
                    dBestProgr = dProgr + dLen * t;
                }
                dProgr += dLen;
            }
            return dBestProgr;
        }

        //Sezione il cui riquadro disegnato contiene il punto
        public bool GetSectionFromPoint(Point3d cPoint, List<AnpSection> cSections, out AnpSection cSection)
        {
            cSection = null;
            foreach (AnpSection cSect in cSections)
            {
                double dXMin = Math.Min(cSect.BordoLeftTop.X, cSect.BordoRightBottom.X);
                double dXMax = Math.Max(cSect.BordoLeftTop.X, cSect.BordoRightBottom.X);
                double dYMin = Math.Min(cSect.BordoLeftTop.Y, cSect.BordoRightBottom.Y);
                double dYMax = Math.Max(cSect.BordoLeftTop.Y, cSect.BordoRightBottom.Y);
                if (cPoint.X >= dXMin && cPoint.X <= dXMax && cPoint.Y >= dYMin && cPoint.Y <= dYMax)
                {
                    cSection = cSect;
                    return true;
                }
            }
            return false;
        }

        //Nome della nuova sezione: prefisso + numero, il primo numero non ancora usato
        public string GetSectionName(string csPrefix, int nNumSection, List<AnpSection> cSections)
        {
            string csName = csPrefix + nNumSection.ToString();
            while (cSections != null && cSections.Any(s => s.Name == csName))
            {
                nNumSection++;
                csName = csPrefix + nNumSection.ToString();
            }
            return csName;
        }

        //Gruppo della sezione
        public bool GetSectionGroup(AnpSection cSection, out Group cGroup)
        {
            cGroup = null;
            if (cSection == null || !cSection.GroupId.IsValid || cSection.GroupId.IsErased) return false;
            return AnpGroupMng.GetGroup(cSection.GroupId, out cGroup);
        }

        public bool GetSectionGroupTr(AnpSection cSection, out Group cGroup)
        {
            cGroup = null;
            if (cSection == null || !cSection.GroupId.IsValid || cSection.GroupId.IsErased) return false;
            return AnpGroupMng.GetGroupTr(cSection.GroupId, out cGroup);
        }

        //Punto di inserimento del disegno della sezione (linea di riferimento o punto scelto)
        public bool GetSectionPointPlot(AnpSection cSection, out Point3d cPointPlot)
        {
            cPointPlot = cSection.PointRef;
            if (cSection.PointRefId.IsValid && !cSection.PointRefId.IsErased)
            {
                DBObject cDbObj;
                if (AnpPromptMng.GetEntityById(cSection.PointRefId, out cDbObj) && cDbObj is Line cLine)
                {
                    cPointPlot = cLine.StartPoint;
                    return true;
                }
            }
            return cPointPlot != Point3d.Origin;
        }

        //Unisce i gruppi sterro/riporto consecutivi dello stesso tipo ed i gruppi vuoti al precedente
        private void GetJoinGroups(List<AnpGroupPoints> cGroups, out List<AnpGroupPoints> cGroupsOut)
        {
            cGroupsOut = new List<AnpGroupPoints>();
            foreach (AnpGroupPoints cGroup in cGroups)
            {
                AnpGroupPoints cLast = cGroupsOut.Count > 0 ? cGroupsOut[cGroupsOut.Count - 1] : null;
                if (cLast != null && (cLast.SterroRiporto == cGroup.SterroRiporto || cGroup.SterroRiporto == 0))
                {
                    foreach (AnpPoint cPoint in cGroup.Points)
                    {
                        if (cLast.Points.Count > 0 && cLast.Points[cLast.Points.Count - 1].Point.IsEqualTo(cPoint.Point))
                            continue;
                        cLast.Points.Add(cPoint);
                    }
                }
                else if (cLast != null && cLast.SterroRiporto == 0)
                {
                    cGroup.Points.InsertRange(0, cLast.Points.Where(p => !cGroup.Points.Any(q => q.Point.IsEqualTo(p.Point))));
                    cGroupsOut[cGroupsOut.Count - 1] = cGroup;
                }
                else
                {
                    cGroupsOut.Add(cGroup);
                }
            }
        }

        //Estende i punti della sagoma fino alle polilinee d'ingombro sinistra e destra
        private void GetPointsIngombro(AnpSection cSection, List<Point3d> cIngombroSin, List<Point3d> cIngombroDex, ref List<Point3d> cPoints, out Point3d cPointLeft, out Point3d cPointRight)
        {
            cPointLeft = Point3d.Origin;
            cPointRight = Point3d.Origin;
            if (cPoints.Count == 0) return;
            if (cIngombroSin != null && cIngombroSin.Count > 0)
            {
                Point3d cFirst = cPoints[0];
                Point3d cMin = cIngombroSin.OrderBy(p => p.X).First();
                cPointLeft = new Point3d(cSection.AssePointSectionProj.X - Math.Abs(cSection.AssePointSectionProj.X - cMin.X), cFirst.Y, 0);
                if (cPointLeft.X < cFirst.X)
                    cPoints.Insert(0, cPointLeft);
            }
            if (cIngombroDex != null && cIngombroDex.Count > 0)
            {
                Point3d cLast = cPoints[cPoints.Count - 1];
                Point3d cMax = cIngombroDex.OrderBy(p => p.X).Last();
                cPointRight = new Point3d(cSection.AssePointSectionProj.X + Math.Abs(cMax.X - cSection.AssePointSectionProj.X), cLast.Y, 0);
                if (cPointRight.X > cLast.X)
                    cPoints.Add(cPointRight);
            }
        }
        #endregion
    }
}
