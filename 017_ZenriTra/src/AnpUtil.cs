using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Funzioni di utilita' geometriche e di conversione usate dai gestori (lavorano in pianta, XY, salvo dove indicato)
    public static partial class AnpUtil
    {
        private const double TOL = 1e-9;

        #region conversioni
        public static double ConvertToDouble(string csValue)
        {
            return AnpCommon.ConvertToDouble(csValue);
        }

        public static int ConvertToInt(string csValue)
        {
            int nValue;
            int.TryParse(csValue, out nValue);
            return nValue;
        }

        //Gradi -> radianti
        public static double GetRadianti(double dGradi)
        {
            return dGradi * Math.PI / 180.0;
        }

        //Colore Windows -> indice colore AutoCAD piu' vicino
        public static short GetColorIndex(System.Drawing.Color cColor)
        {
            return EntityColor.LookUpAci(cColor.R, cColor.G, cColor.B);
        }

        //Indice colore AutoCAD -> colore Windows
        public static System.Drawing.Color GetColor(short nColorIndex)
        {
            return Color.FromColorIndex(ColorMethod.ByAci, nColorIndex).ColorValue;
        }

        //Nome valido per layer, blocchi e gruppi di AutoCAD
        public static bool IsCorrectName(string csName)
        {
            if (string.IsNullOrWhiteSpace(csName))
                return false;
            return csName.IndexOfAny("<>/\\\":;?*|,=`".ToCharArray()) < 0;
        }
        #endregion

        #region liste di punti
        public static List<T> InvertList<T>(List<T> cList)
        {
            List<T> cInverted = new List<T>(cList);
            cInverted.Reverse();
            return cInverted;
        }

        //Toglie i punti consecutivi coincidenti
        public static void DeleteDoublePoints(ref List<Point3d> cPoints)
        {
            List<Point3d> cOut = new List<Point3d>();
            foreach (Point3d cPoint in cPoints)
            {
                if (cOut.Count == 0 || cOut[cOut.Count - 1].DistanceTo(cPoint) > TOL)
                    cOut.Add(cPoint);
            }
            cPoints = cOut;
        }

        //Toglie i punti consecutivi coincidenti in pianta
        public static void DeleteDoublePointsXY(ref List<Point3d> cPoints)
        {
            List<Point3d> cOut = new List<Point3d>();
            foreach (Point3d cPoint in cPoints)
            {
                if (cOut.Count == 0 || GetDistance2d(cOut[cOut.Count - 1], cPoint) > TOL)
                    cOut.Add(cPoint);
            }
            cPoints = cOut;
        }

        public static Point3d GetMinPointX(List<Point3d> cPoints) { return Extreme(cPoints, p => p.X, false); }
        public static Point3d GetMaxPointX(List<Point3d> cPoints) { return Extreme(cPoints, p => p.X, true); }
        public static Point3d GetMinPointY(List<Point3d> cPoints) { return Extreme(cPoints, p => p.Y, false); }
        public static Point3d GetMaxPointY(List<Point3d> cPoints) { return Extreme(cPoints, p => p.Y, true); }
        public static Point3d GetMinPointZ(List<Point3d> cPoints) { return Extreme(cPoints, p => p.Z, false); }
        public static Point3d GetMaxPointZ(List<Point3d> cPoints) { return Extreme(cPoints, p => p.Z, true); }

        //Quota minima e massima dei punti
        public static double GetQuotaMin(List<Point3d> cPoints) { return GetMinPointZ(cPoints).Z; }
        public static double GetQuotaMax(List<Point3d> cPoints) { return GetMaxPointZ(cPoints).Z; }

        private static Point3d Extreme(List<Point3d> cPoints, Func<Point3d, double> fValue, bool bMax)
        {
            Point3d cBest = cPoints[0];
            foreach (Point3d cPoint in cPoints)
            {
                if (bMax ? fValue(cPoint) > fValue(cBest) : fValue(cPoint) < fValue(cBest))
                    cBest = cPoint;
            }
            return cBest;
        }

        //Baricentro (media dei punti)
        public static Point3d GetBaricentro(IList<Point3d> cPoints)
        {
            double x = 0, y = 0, z = 0;
            foreach (Point3d cPoint in cPoints)
            {
                x += cPoint.X;
                y += cPoint.Y;
                z += cPoint.Z;
            }
            return new Point3d(x / cPoints.Count, y / cPoints.Count, z / cPoints.Count);
        }

        public static Point3d GetBaricentro(Point3d cP1, Point3d cP2, Point3d cP3)
        {
            return GetBaricentro(new[] { cP1, cP2, cP3 });
        }
        #endregion

        #region geometria in pianta
        public static double GetDistance2d(Point3d cP1, Point3d cP2)
        {
            return Math.Sqrt((cP2.X - cP1.X) * (cP2.X - cP1.X) + (cP2.Y - cP1.Y) * (cP2.Y - cP1.Y));
        }

        //Angolo della direzione da cP1 a cP2, in radianti dall'asse X
        public static double GetAzimut(Point3d cP1, Point3d cP2)
        {
            return Math.Atan2(cP2.Y - cP1.Y, cP2.X - cP1.X);
        }

        //Coefficiente angolare della retta per i due punti
        public static double GetMRetta(Point3d cP1, Point3d cP2)
        {
            return (cP1.Y - cP2.Y) / (cP1.X - cP2.X);
        }

        //Verso della terna: 1 antiorario, -1 orario, 0 allineati
        public static int ccw(Point3d cP1, Point3d cP2, Point3d cP3)
        {
            double d = (cP2.X - cP1.X) * (cP3.Y - cP1.Y) - (cP2.Y - cP1.Y) * (cP3.X - cP1.X);
            return d > TOL ? 1 : (d < -TOL ? -1 : 0);
        }

        //Il punto cP sta a sinistra della direzione cA -> cB
        public static bool IsPointLeft(Point3d cA, Point3d cB, Point3d cP)
        {
            return ccw(cA, cB, cP) > 0;
        }

        //Punto su segmento, estremi compresi
        public static bool PointInSegmentAndVertex(Point3d cP, Point3d cA, Point3d cB)
        {
            double dLen = GetDistance2d(cA, cB);
            return Math.Abs(GetDistance2d(cA, cP) + GetDistance2d(cP, cB) - dLen) <= 1e-6;
        }

        //Punto su segmento, estremi esclusi
        public static bool PointInSegment2(Point3d cP, Point3d cA, Point3d cB)
        {
            return PointInSegmentAndVertex(cP, cA, cB) && GetDistance2d(cP, cA) > 1e-6 && GetDistance2d(cP, cB) > 1e-6;
        }

        //Posizione del punto nel triangolo: 0 fuori, 1 dentro, 2 sul bordo
        public static int PointInTriangle(Point3d cP1, Point3d cP2, Point3d cP3, Point3d cP)
        {
            if (PointInSegmentAndVertex(cP, cP1, cP2) || PointInSegmentAndVertex(cP, cP2, cP3) || PointInSegmentAndVertex(cP, cP3, cP1))
                return 2;
            int n1 = ccw(cP1, cP2, cP), n2 = ccw(cP2, cP3, cP), n3 = ccw(cP3, cP1, cP);
            return (n1 == n2 && n2 == n3) ? 1 : 0;
        }

        //Punto interno al poligono (regola pari/dispari)
        public static bool PointInPolygon(Point3d cP, List<Point3d> cPolygon)
        {
            bool bInside = false;
            for (int i = 0, j = cPolygon.Count - 1; i < cPolygon.Count; j = i++)
            {
                if (((cPolygon[i].Y > cP.Y) != (cPolygon[j].Y > cP.Y)) &&
                    (cP.X < (cPolygon[j].X - cPolygon[i].X) * (cP.Y - cPolygon[i].Y) / (cPolygon[j].Y - cPolygon[i].Y) + cPolygon[i].X))
                    bInside = !bInside;
            }
            return bInside;
        }

        //Punto sul contorno del poligono
        public static bool PointOnPolygon(Point3d cP, List<Point3d> cPolygon)
        {
            for (int i = 0, j = cPolygon.Count - 1; i < cPolygon.Count; j = i++)
            {
                if (PointInSegmentAndVertex(cP, cPolygon[j], cPolygon[i]))
                    return true;
            }
            return false;
        }

        //I segmenti AB e CD si intersecano
        public static bool LineSegmentIntersects(Point3d cA, Point3d cB, Point3d cC, Point3d cD)
        {
            int d1 = ccw(cC, cD, cA), d2 = ccw(cC, cD, cB), d3 = ccw(cA, cB, cC), d4 = ccw(cA, cB, cD);
            if (d1 != d2 && d3 != d4)
                return true;
            return (d1 == 0 && PointInSegmentAndVertex(cA, cC, cD)) || (d2 == 0 && PointInSegmentAndVertex(cB, cC, cD)) ||
                   (d3 == 0 && PointInSegmentAndVertex(cC, cA, cB)) || (d4 == 0 && PointInSegmentAndVertex(cD, cA, cB));
        }

        //Intersezione delle rette (bSegment: solo se cade su entrambi i segmenti); Z interpolata sul primo
        public static bool LineIntersection(Point3d cA, Point3d cB, Point3d cC, Point3d cD, bool bSegment, out Point3d cI)
        {
            cI = Point3d.Origin;
            double dDen = (cB.X - cA.X) * (cD.Y - cC.Y) - (cB.Y - cA.Y) * (cD.X - cC.X);
            if (Math.Abs(dDen) < TOL)
                return false;
            double t = ((cC.X - cA.X) * (cD.Y - cC.Y) - (cC.Y - cA.Y) * (cD.X - cC.X)) / dDen;
            double u = ((cC.X - cA.X) * (cB.Y - cA.Y) - (cC.Y - cA.Y) * (cB.X - cA.X)) / dDen;
            if (bSegment && (t < -TOL || t > 1 + TOL || u < -TOL || u > 1 + TOL))
                return false;
            cI = new Point3d(cA.X + t * (cB.X - cA.X), cA.Y + t * (cB.Y - cA.Y), cA.Z + t * (cB.Z - cA.Z));
            return true;
        }

        //Punto oltre cP2, alla distanza dDist, sulla direzione cP1 -> cP2
        public static Point3d GetLineExtention(Point3d cP1, Point3d cP2, double dDist)
        {
            Vector3d v = (cP2 - cP1).GetNormal();
            return cP2 + v * dDist;
        }

        //Linea allungata di dStart prima dell'inizio e di dEnd dopo la fine
        public static AnpLine LineExtend(Point3d cStart, Point3d cEnd, double dStart, double dEnd)
        {
            Vector3d v = (cEnd - cStart).GetNormal();
            return new AnpLine(cStart - v * dStart, cEnd + v * dEnd);
        }
        #endregion
    }
}
