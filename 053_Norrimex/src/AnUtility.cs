/*
 * Static helpers for number parsing, angle conversion, launching external programs and 2D geometry
 * on AnPoint3d and AnGlobalPoint; Z is carried along but every geometric test reads only X and Y.
 * Polygon union goes through PolygonModify, which moves by 0.01 an edge of one polygon that lies
 * on an edge of the other, using GetLinePerpendicolar and IsPointInPolygon, before Clipper builds
 * the even-odd union. Polygon splitting goes from PolygonDivide through
 * GetPointIntersectPolygonWithLine, which pairs GetLineIntersection with the rounded box test
 * IsPointInSegmentAndVertex, and through GetNewVertexName. The cVertexsNew list passed to
 * PolygonDivide carries state between calls, so later intersections at the same place reuse a
 * name.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using AnJobs;
using System.IO;

namespace Norrimex
{
   partial class AnUtility
   {
      //conert string to double
      public static double ConvertToDouble( string csExpression )
      {
         // Commas are turned into dots and the text is parsed with the en-US format, so "3,5" and
         // "3.5" both give 3.5. A grouped value such as "1,234.5" becomes "1.234.5" and fails.
         // Null input throws at Replace.
         System.Globalization.CultureInfo CI = new System.Globalization.CultureInfo("en-US");
         System.Globalization.NumberFormatInfo NumeberFormat = CI.NumberFormat;
         csExpression = csExpression.Replace(',', '.');
         double dRet = 0;
         // The TryParse result is ignored: on failure dRet is 0, so "abc" and "0" both return 0;
         // call IsNumber first when the difference matters.
         double.TryParse(System.Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, NumeberFormat, out dRet);

         return dRet;
      }

      // check if string is a number
      public static bool IsNumber( string csExpression )
      {
         // Uses the same comma-to-dot step and number format as ConvertToDouble, so it returns
         // true exactly when ConvertToDouble would parse the text rather than fall back to 0.
         System.Globalization.CultureInfo CI = new System.Globalization.CultureInfo( "en-US" );
         System.Globalization.NumberFormatInfo NumeberFormat = CI.NumberFormat;

         csExpression = csExpression.Replace( ',', '.' );
         double dD;
         return double.TryParse( System.Convert.ToString( csExpression ), System.Globalization.NumberStyles.Any, NumeberFormat, out dD );
      }

      /// <summary>
      /// Radians to degrees, e.g. Math.PI / 2 gives 90; GetRadianti is the inverse.
      /// </summary>
      public static double GetGradi(double dRad)
      {
         return dRad * 180 / Math.PI;
      }

      public static double GetRadianti(double dGradi)
      {
         return dGradi * Math.PI / 180;
      }

      public static void ProcessStart(string csFileName, string csArguments, bool bWaitForExit)
      {
         // A missing executable path is ignored without notice, and the catch below also swallows
         // any failure to start, so the caller cannot tell whether the program ran.
         if (!File.Exists(csFileName))
            return;

         try
         {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.CreateNoWindow = false;
            // With UseShellExecute false, FileName must name an executable file, not a document to
            // open with its associated program.
            startInfo.UseShellExecute = false;
            startInfo.FileName = csFileName;
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            if (!string.IsNullOrEmpty(csArguments))
            {
               startInfo.Arguments = csArguments;
            }

            // Start the process with the info we specified.
            // Call WaitForExit and then the using statement will close.
            using (System.Diagnostics.Process exeProcess = System.Diagnostics.Process.Start(startInfo))
            {
               // When bWaitForExit is true the calling thread blocks until the child exits;
               // otherwise disposing the Process object only releases its handle and the child
               // keeps running.
               if (bWaitForExit)
                  exeProcess.WaitForExit();
            }
         }
         catch
         {
         }
      }

      public static double GetDistance2d(double cP1X, double cP1Y, double cP2X, double cP2Y)
      {
         // Plain Euclidean distance in the XY plane, e.g. (0,0) to (3,4) gives 5.
         return Math.Sqrt((cP2X - cP1X) * (cP2X - cP1X) + (cP2Y - cP1Y) * (cP2Y - cP1Y));
      }

      /// <summary>
      /// Ray casting towards +X: counts the polygon edges crossed to the right of p, and an odd
      /// count means inside. The ring is closed by the modulo index below, so a repeated closing
      /// vertex is optional; it only adds a zero-length edge, which the a.Y != b.Y test skips.
      /// </summary>
      public static bool IsPointInPolygon(AnPoint3d p, List<AnPoint3d> vertices)
      {
         if (vertices.Count == 0)
         {
            return false;
         }

         int crossings = 0;
         double distance;

         int count = vertices.Count;
         AnPoint3d a = vertices[0];

         for (int i = 1; i <= count; ++i)
         {
            AnPoint3d b = vertices[i % count];

            // An edge counts only when p.Y lies in the half-open range (min Y, max Y], so a ray
            // through a shared vertex is counted once and not twice. Horizontal edges are skipped,
            // which also avoids a division by zero below.
            if (p.Y > Math.Min(a.Y, b.Y) && p.Y <= Math.Max(a.Y, b.Y) && p.X <= Math.Max(a.X, b.X) && a.Y != b.Y)
            {
               // X of the edge at height p.Y: for edge (0,0)-(2,2) and p = (1,1), distance =
               // (1-0)*(2-0)/(2-0)+0 = 1, and p.X <= 1 counts a crossing, so points lying on an
               // edge count as crossings.
               distance = (p.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y) + a.X;
               if (a.X == b.X || p.X <= distance)
               {
                  ++crossings;
               }
            }

            a = new AnPoint3d(b.X, b.Y, 0);
         }

         // Square (0,0),(2,0),(2,2),(0,2) with p = (1,1): only edge (2,0)-(2,2) is crossed, giving
         // 1 crossing, odd, so inside.
         if (crossings % 2 == 0)
         {
            return false;
         }
         else
         {
            return true;
         }
      }

      /// <summary>
      /// Both input lists can be changed in place by PolygonModify before the union, so callers see
      /// the shifted vertices afterwards. Returns true only when Clipper produced at least one
      /// polygon.
      /// </summary>
      public static bool GetPolygonUnion(List<AnPoint3d> cPolygonPoints1, List<AnPoint3d> cPolygonPoints2, out List<List<AnPoint3d>> cPolyesOut)
      {
         // creo l'unione dei 2 poligoni
         cPolyesOut = new List<List<AnPoint3d>>();

         // controllo se i segmenti dei 2 poligoni si sovrappongono e li sposto
         bool bIsIntersecting = PolygonModify(ref cPolygonPoints1, cPolygonPoints2);
         // At most one polygon is adjusted: the second is checked against the first only when the
         // first needed no change.
         if (!bIsIntersecting)
             PolygonModify(ref cPolygonPoints2, cPolygonPoints1);

         // lista dei vertici per il poligono 1
         List<Clipper.TDoublePoint> points1 = new List<Clipper.TDoublePoint>(cPolygonPoints1.Count);
         // Z is dropped here, and every output vertex gets Z = 0.
         foreach (AnPoint3d pPoint1 in cPolygonPoints1)
         {
            points1.Add(new Clipper.TDoublePoint(pPoint1.X, pPoint1.Y));
         }

         // lista dei vertici per il poligono 2
         List<Clipper.TDoublePoint> points2 = new List<Clipper.TDoublePoint>(cPolygonPoints2.Count);
         foreach (AnPoint3d pPoint2 in cPolygonPoints2)
         {
            points2.Add(new Clipper.TDoublePoint(pPoint2.X, pPoint2.Y));
         }

         // clip poligoni
         Clipper.TClipper clipz = new Clipper.TClipper();

         // add i poligoni
         clipz.AddPolygon(points1, Clipper.TPolyType.ptSubject);
         clipz.AddPolygon(points2, Clipper.TPolyType.ptClip);

         List<List<Clipper.TDoublePoint>> solution = new List<List<Clipper.TDoublePoint>>();


         // prendo l'unione dei poligoni
         if (clipz.Execute(Clipper.TClipType.ctUnion, solution, Clipper.TPolyFillType.pftEvenOdd, Clipper.TPolyFillType.pftEvenOdd))
         {
            // Each solution ring is converted back to AnPoint3d and closed by repeating its first
            // point, so output rings have first vertex equal to last.
            for (int i = 0; i < solution.Count; ++i)
            {
               List<Clipper.TDoublePoint> cPolyPointsnew = solution[i];
               List<AnPoint3d> points = new List<AnPoint3d>();
               for (int z = 0; z < cPolyPointsnew.Count; ++z)
               {
                  Clipper.TDoublePoint p = cPolyPointsnew[z];

                  points.Add(new AnPoint3d(p.X, p.Y, 0));
               }
               if (points.Count > 0)
               {
                  points.Add(points[0]);
               }
               cPolyesOut.Add(points);
            }
         }

         if (solution.Count > 0)
            return true;
         else
            return false;
      }

      // controllo se i segmenti di poligono si intersecano
      public static bool IsLineSegmentIntersects(AnPoint3d p1, AnPoint3d p2, AnPoint3d q1, AnPoint3d q2)
      {
         // Two segments intersect when each one's endpoints lie on opposite sides of, or on, the
         // other's line, i.e. both orientation products are <= 0. Through ccw's collinear cases,
         // touching and overlapping collinear segments also count.
         return ccw(p1, p2, q1) * ccw(p1, p2, q2) <= 0 && ccw(q1, q2, p1) * ccw(q1, q2, p2) <= 0;
      }


      // Check if three points are in counter clockwise order (google: line segment intersection)
      public static int ccw(AnPoint3d p0, AnPoint3d p1, AnPoint3d p2)
      {
         // The sign of the cross product dx1*dy2 - dy1*dx2 gives the turn: p0 (0,0), p1 (1,0), p2
         // (0,1) gives 1*1 > 0*0, so 1 (counter-clockwise); a clockwise turn gives -1.
         double dx1, dx2, dy1, dy2;
         dx1 = p1.X - p0.X;
         dy1 = p1.Y - p0.Y;
         dx2 = p2.X - p0.X;
         dy2 = p2.Y - p0.Y;
         if (dx1 * dy2 > dy1 * dx2)
            return 1;
         if (dx1 * dy2 < dy1 * dx2)
            return -1;
         // Collinear cases: p2 on the far side of p0 from p1 gives -1, p2 beyond p1 gives 1, and
         // p2 between p0 and p1 inclusive gives 0.
         if ((dx1 * dx2 < 0) || (dy1 * dy2 < 0))
            return -1;
         if ((dx1 * dx1 + dy1 * dy1) < (dx2 * dx2 + dy2 * dy2))
            return 1;
         return 0;
      }


      /// <summary>
      /// cPOut is always set; it is (0,0,0) when the lines do not meet.
      /// </summary>
      public static bool GetLineIntersection(AnGlobalPoint A, AnGlobalPoint B, AnGlobalPoint C, AnGlobalPoint D, out AnPoint3d cPOut)
      {
         double dOutX;
         double dOutY;
         bool bRes = GetLineIntersection(A.Position.X, A.Position.Y, B.Position.X, B.Position.Y, C.Position.X, C.Position.Y, D.Position.X, D.Position.Y, out dOutX, out dOutY);
         cPOut = new AnPoint3d(dOutX, dOutY, 0);

         return bRes;
      }

      /// <summary>
      /// Intersects the infinite lines through A-B and C-D, not the segments; callers must check
      /// the result lies within both segments. Returns false for a zero-length segment or parallel
      /// lines.
      /// </summary>
      public static bool GetLineIntersection(double cPointLineAX, double cPointLineAY, double cPointLineBX, double cPointLineBY, double cPointLineCX, double cPointLineCY, double cPointLineDX, double cPointLineDY, out double dPointOutX, out double dPointOutY)
      {
         double distAB, theCos, theSin, newX, ABpos;
         dPointOutX = 0;
         dPointOutY = 0;
         if ((cPointLineAX == cPointLineBX && cPointLineAY == cPointLineBY) || (cPointLineCX == cPointLineDX && cPointLineCY == cPointLineDY))
            return false;

         //  (1) Translate the system so that point A is on the origin.
         cPointLineBX -= cPointLineAX; cPointLineBY -= cPointLineAY;
         cPointLineCX -= cPointLineAX; cPointLineCY -= cPointLineAY;
         cPointLineDX -= cPointLineAX; cPointLineDY -= cPointLineAY;

         //  Discover the length of segment A-B.
         distAB = Math.Sqrt(cPointLineBX * cPointLineBX + cPointLineBY * cPointLineBY);

         //  (2) Rotate the system so that point B is on the positive X axis.
         theCos = cPointLineBX / distAB;
         theSin = cPointLineBY / distAB;
         newX = cPointLineCX * theCos + cPointLineCY * theSin;
         cPointLineCY = cPointLineCY * theCos - cPointLineCX * theSin;
         cPointLineCX = newX;
         newX = cPointLineDX * theCos + cPointLineDY * theSin;
         cPointLineDY = cPointLineDY * theCos - cPointLineDX * theSin;
         cPointLineDX = newX;

         //  Fail if the lines are parallel.
         if (cPointLineCY == cPointLineDY) return false;

         //  (3) Discover the position of the intersection point along line A-B.
         ABpos = cPointLineDX + (cPointLineCX - cPointLineDX) * cPointLineDY / (cPointLineDY - cPointLineCY);

         //  (4) Apply the discovered position to line A-B in the original coordinate system.
         dPointOutX = cPointLineAX + ABpos * theCos;
         dPointOutY = cPointLineAY + ABpos * theSin;

         //  Success.
         return true;
      }

      /// <summary>
      /// Finds the first edge of polygon 1 whose two endpoints both lie, within the rounded
      /// tolerance, on one edge of polygon 2 (overlapping edges). It then moves that edge by 0.01
      /// towards the side where a moved endpoint falls inside polygon 2. Returns true as soon as
      /// such an overlap is found, even if neither side lands inside and nothing is moved.
      /// </summary>
      private static bool PolygonModify(ref List<AnPoint3d> cPolygonPoints1, List<AnPoint3d> cPolygonPoints2)
      {
         // controllo se il segmento del poligono 2 interseca il poligono1 
         bool bModified = false;
         for (int i = 1; i < cPolygonPoints1.Count; ++i)
         {
            AnPoint3d cPP1 = cPolygonPoints1[i - 1];
            AnPoint3d cPP2 = cPolygonPoints1[i];
            for (int j = 1; j < cPolygonPoints2.Count; ++j)
            {
               AnPoint3d cPP20 = cPolygonPoints2[j - 1];
               AnPoint3d cPP21 = cPolygonPoints2[j];
               if (IsPointInSegmentAndVertex(cPP1, cPP20, cPP21) && IsPointInSegmentAndVertex(cPP2, cPP20, cPP21))
               {
                  bModified = true;
               }
               if (bModified)
               {
                  // spezzo il segmento e estendo e faccio ruotare la linea perpendicolare
                  AnGlobalLine cLineTest = GetLinePerpendicolar(cPP1, cPP2, 0.01, 0.01);
                  AnGlobalLine cLineTest2 = GetLinePerpendicolar(cPP2, cPP1, -0.01, -0.01);

                  // One moved endpoint inside polygon 2 is enough to choose that side; the Start
                  // side is tried first.
                  if (IsPointInPolygon(cLineTest.PointStart, cPolygonPoints2) || IsPointInPolygon(cLineTest2.PointStart, cPolygonPoints2))
                  {
                     cPolygonPoints1[i - 1] = cLineTest.PointStart;
                     cPolygonPoints1[i] = cLineTest2.PointStart;
                     break;
                  }
                  else if (IsPointInPolygon(cLineTest.PointEnd, cPolygonPoints2) || IsPointInPolygon(cLineTest2.PointEnd, cPolygonPoints2))
                  {
                     cPolygonPoints1[i - 1] = cLineTest.PointEnd;
                     cPolygonPoints1[i] = cLineTest2.PointEnd;
                     break;
                  }
               }
            }

            if (bModified)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// ritorna la linea perpendicolare ad un segmento
      /// </summary>
      /// <param name="cPointS"></param>
      /// <param name="cPointE"></param>
      /// <param name="dOffsetS"></param>
      /// <param name="dOffsetE"></param>
      /// <returns></returns>
      public static AnGlobalLine GetLinePerpendicolar(AnPoint3d cPointS, AnPoint3d cPointE, double dOffsetS, double dOffsetE)
      {
         // The normal is the segment angle plus 90 degrees. Both ends are placed around cPointS,
         // Start at dOffsetS back along the normal and End at dOffsetE forward; only End's Z comes
         // from cPointE. If the angle of S(0,0)-E(1,0) is 0, offsets 0.01 give (0,-0.01) and
         // (0,0.01).
         double dTheta = Program.PromptMng.GetLineAngle(cPointS, cPointE);

         dTheta += GetRadianti(90.0);
         double x = cPointS.X - dOffsetS * Math.Cos(dTheta);
         double y = cPointS.Y - dOffsetS * Math.Sin(dTheta);
         AnPoint3d cStart = new AnPoint3d(x, y, cPointS.Z);

         x = cPointS.X + dOffsetE * Math.Cos(dTheta);
         y = cPointS.Y + dOffsetE * Math.Sin(dTheta);
         AnPoint3d cEnd = new AnPoint3d(x, y, cPointE.Z);

         return new AnGlobalLine(cStart, cEnd);
      }

      public static AnPoint3d GetLineMiddlePoint(AnPoint3d cPointS, AnPoint3d cPointE)
      {
         double dX = (cPointS.X + cPointE.X) / 2;
         double dY = (cPointS.Y + cPointE.Y) / 2;
         double dZ = (cPointS.Z + cPointE.Z) / 2;
         return new AnPoint3d(dX, dY, dZ);
      }

      /// <summary>
      /// Tests only the segment's bounding box, inclusive, not that cP lies on the line: segment
      /// (0,0)-(2,2) and point (2,0) returns true.
      /// </summary>
      public static bool IsPointInSegment(AnPoint3d cP, AnPoint3d cPointSeg1, AnPoint3d cPointSeg2)
      {
         if ((cP.X >= (cPointSeg1.X < cPointSeg2.X ? cPointSeg1.X : cPointSeg2.X)) && (cP.X <= (cPointSeg1.X > cPointSeg2.X ? cPointSeg1.X : cPointSeg2.X)) &&
              (cP.Y >= (cPointSeg1.Y < cPointSeg2.Y ? cPointSeg1.Y : cPointSeg2.Y)) && (cP.Y <= (cPointSeg1.Y > cPointSeg2.Y ? cPointSeg1.Y : cPointSeg2.Y)))
         {
            return true;
         }

         return false;
      }


      /// <summary>
      /// The same box test with all values rounded to 2 decimals, which gives a tolerance of about
      /// 0.005: for a box from X 1.00 to 2.00, X = 2.004 rounds to 2.00 and passes, while 2.006
      /// rounds to 2.01 and fails. Callers pair it with a line intersection, so the point is
      /// already on the line.
      /// </summary>
      public static bool IsPointInSegmentAndVertex(AnPoint3d cP, AnPoint3d cPointSeg1, AnPoint3d cPointSeg2)
      {
         if (cPointSeg1.X < cPointSeg2.X)
         {
            if (Math.Round(cP.X, 2) > Math.Round(cPointSeg2.X, 2) || Math.Round(cP.X, 2) < Math.Round(cPointSeg1.X, 2))
            {
               return false;
            }
         }
         else if (Math.Round(cP.X, 2) > Math.Round(cPointSeg1.X, 2) || Math.Round(cP.X, 2) < Math.Round(cPointSeg2.X, 2))
         {
            return false;
         }
         if (cPointSeg1.Y < cPointSeg2.Y)
         {
            if (Math.Round(cP.Y, 2) > Math.Round(cPointSeg2.Y, 2) || Math.Round(cP.Y, 2) < Math.Round(cPointSeg1.Y, 2))
            {
               return false;
            }
         }
         else if (Math.Round(cP.Y, 2) > Math.Round(cPointSeg1.Y, 2) || Math.Round(cP.Y, 2) < Math.Round(cPointSeg2.Y, 2))
         {
            return false;
         }

         return true;
      }

      // trova la distanza di un punto rispetto alla retta e rispetto al segmento
      public static void GetDistanceFromLine(double cPointX, double cPointY, double ax, double ay,
                                            double bx, double by, out double distanceSegment, out double distanceLine)
      {
         // Compute length of line segment
         double r_numerator = (cPointX - ax) * (bx - ax) + (cPointY - ay) * (by - ay);
         double r_denomenator = (bx - ax) * (bx - ax) + (by - ay) * (by - ay);
         double r = r_numerator / r_denomenator;

         //
         double px = ax + r * (bx - ax);
         double py = ay + r * (by - ay);

         double s = ((ay - cPointY) * (bx - ax) - (ax - cPointX) * (by - ay)) / r_denomenator;
         distanceLine = Math.Abs(s) * Math.Sqrt(r_denomenator);

         //
         // (xx,yy) is the point on the lineSegment closest to (cPointX,cPointY)
         // Compute length of line segment
         if ((r >= 0) && (r <= 1))
         {
            distanceSegment = distanceLine;
            return;
         }
         else
         {
            // Outside [0,1] the segment distance is to the nearer endpoint: P(6,3) gives r = 1.5,
            // dist1 = 45 and dist2 = 13, so distanceSegment = sqrt(13), about 3.61, while
            // distanceLine stays 3.
            double dist1 = (cPointX - ax) * (cPointX - ax) + (cPointY - ay) * (cPointY - ay);
            double dist2 = (cPointX - bx) * (cPointX - bx) + (cPointY - by) * (cPointY - by);
            if (dist1 < dist2)
            {
               distanceSegment = Math.Sqrt(dist1);
               return;
            }
            else
            {
               distanceSegment = Math.Sqrt(dist2);
               return;
            }
         }
      }

      // get del punto che interseca la retta
      public static void GetClosesPoint(double cPointX, double cPointY, double ax, double ay,
                                          double bx, double by, out double dClosesPointX, out double dClosesPointY)
      {
         // Compute length of line segment
         double r_numerator = (cPointX - ax) * (bx - ax) + (cPointY - ay) * (by - ay);
         double r_denomenator = (bx - ax) * (bx - ax) + (by - ay) * (by - ay);
         double r = r_numerator / r_denomenator;

         //
         double px = ax + r * (bx - ax);
         double py = ay + r * (by - ay);

         double s = ((ay - cPointY) * (bx - ax) - (ax - cPointX) * (by - ay)) / r_denomenator;

         //
         // (xx,yy) is the point on the lineSegment closest to (cPointX,cPointY)
         // Compute length of line segment
         dClosesPointX = px;
         dClosesPointY = py;
         if ((r >= 0) && (r <= 1))
         {
            return;
         }
         else
         {
            double dist1 = (cPointX - ax) * (cPointX - ax) + (cPointY - ay) * (cPointY - ay);
            double dist2 = (cPointX - bx) * (cPointX - bx) + (cPointY - by) * (cPointY - by);
            if (dist1 < dist2)
            {
               dClosesPointX = ax;
               dClosesPointY = ay;
               return;
            }
            else
            {
               dClosesPointX = bx;
               dClosesPointY = by;
               return;
            }
         }

      }

      public static List<AnPoint3d> GetPoints3dList(List<AnGlobalPoint> cPointsIn)
      {
         List<AnPoint3d> cPointsOut = new List<AnPoint3d>();
         foreach (AnGlobalPoint cP in cPointsIn)
         {
            cPointsOut.Add(cP.Position);
         }

         return cPointsOut;
      }

      public static List<AnGlobalPoint> GetPointsList(System.Collections.ObjectModel.ObservableCollection<AnGlobalPoint> cPointsIn)
      {
         List<AnGlobalPoint> cPointsOut = new List<AnGlobalPoint>();
         foreach (AnGlobalPoint cP in cPointsIn)
         {
            cPointsOut.Add(cP);
         }

         return cPointsOut;
      }

      // build color from LayerIndex
      public static string GetColorFromIndex(short nColorIndex)
      {
         // Maps the AutoCAD color indexes 1, 3 and 4 to names; any other index, e.g. 2, gives an
         // empty string.
         switch (nColorIndex)
         {
            case 1:
               return ("red");
            case 3:
               return ("green");
            case 4:
               return ("cyan");
            default:
               break;
         }
         return string.Empty;
      }

      /// <summary>
      /// Splits a closed area polygon along a dividing polyline that enters and leaves it,
      /// producing the two parts. Returns false unless exactly two crossing points are found, but
      /// by then cAreaPolyPoints may already be closed and cVertexsNew may have grown.
      /// </summary>
      public static bool PolygonDivide(List<AnGlobalPoint> cAreaPolyPoints, List<AnGlobalPoint> cDivPolyPoints, 
                                       out List<AnGlobalPoint> cPointsPolyOut, out List<AnGlobalPoint> cPointsPolyOut2,
                                       ref List<AnGlobalPoint> cVertexsNew)
      {
         cPointsPolyOut = new List<AnGlobalPoint>();
         cPointsPolyOut2 = new List<AnGlobalPoint>();
         // The ring is closed by comparing names, not positions, and the caller's list is
         // extended; the closing edge is needed so the intersection search tests it.
         if (cAreaPolyPoints[0].Nome != cAreaPolyPoints[cAreaPolyPoints.Count - 1].Nome)
         {
            cAreaPolyPoints.Add(cAreaPolyPoints[0]);
         }

         AnPoint3d cPIn1;
         AnPoint3d cPIn2;

         int nIndexStart = -1;
         int nIndexEnd = -1;

         int nLoopPoints = 0;
         int nIndex1 = 0;
         int nIndex2 = 0;

         List<AnGlobalPoint> cDividePoints = new List<AnGlobalPoint>();

         // scorro l'array del poligono di divisione
         for (int i = 1; i < cDivPolyPoints.Count; ++i )
         {
            AnGlobalPoint cP1 = cDivPolyPoints[i - 1];
            AnGlobalPoint cP2 = cDivPolyPoints[i];

            // controllo se il segmento interseca un segmento del area poly
            int nResult = GetPointIntersectPolygonWithLine(cAreaPolyPoints, cP1, cP2, out cPIn1, out cPIn2, out nIndex1, out nIndex2);
            if (nResult >= 1)
            {
               string csInPointName1;

               bool bNewVertexToAdd = false;
               // A crossing within 0.002 of a dividing-line vertex reuses that vertex's name with
               // "*" appended; otherwise GetNewVertexName supplies one, and it is recorded in
               // cVertexsNew only when the name is new.
               if (Math.Abs(cP1.Position.X - cPIn1.X) < 0.002 && Math.Abs(cP1.Position.Y - cPIn1.Y) < 0.002)
               {
                  csInPointName1 = cP1.Nome + "*";
               }
               else if (Math.Abs(cP2.Position.X - cPIn1.X) < 0.002 && Math.Abs(cP2.Position.Y - cPIn1.Y) < 0.002)
               {
                  csInPointName1 = cP2.Nome + "*";
               }
               else
               {
                  bNewVertexToAdd = GetNewVertexName(cPIn1, cVertexsNew, out csInPointName1);
               }
               // se è il primo punto di intersezione allora continuo e salvo l'indece
               if (nLoopPoints == 0)
               {
                  AnGlobalPoint cPointToAdd = new AnGlobalPoint(csInPointName1, cPIn1);
                  cDividePoints.Add(cPointToAdd);
                  if (bNewVertexToAdd)
                     cVertexsNew.Add(cPointToAdd);
                  nIndexStart = nIndex1;
                  nLoopPoints++;

                  // One dividing segment crossing the boundary twice gives both points at once,
                  // ordered nearest to cP1 first, and ends the search.
                  if (nResult == 2)
                  {
                     bNewVertexToAdd = false;
                     string csInPointName2;
                     if (Math.Abs(cP1.Position.X - cPIn2.X) < 0.002 && Math.Abs(cP1.Position.Y - cPIn2.Y) < 0.002)
                     {
                        csInPointName2 = cP1.Nome + "*";
                     }
                     else if (Math.Abs(cP2.Position.X - cPIn2.X) < 0.002 && Math.Abs(cP2.Position.Y - cPIn2.Y) < 0.002)
                     {
                        csInPointName2 = cP2.Nome + "*";
                     }
                     else
                     {
                        bNewVertexToAdd = GetNewVertexName(cPIn2, cVertexsNew, out csInPointName2);
                     }
                     cPointToAdd = new AnGlobalPoint(csInPointName2, cPIn2);
                     cDividePoints.Add(cPointToAdd);
                     if (bNewVertexToAdd)
                        cVertexsNew.Add(cPointToAdd);
                     nIndexEnd = nIndex2;
                     nLoopPoints++;
                  
                     break;
                  }
               }
               // se è il secondo punto di intersezione allora scrivo l'indece
               else if (nLoopPoints == 1)
               {
                  AnGlobalPoint cPointToAdd = new AnGlobalPoint(csInPointName1, cPIn1);
                  cDividePoints.Add(cPointToAdd);
                  if (bNewVertexToAdd)
                     cVertexsNew.Add(cPointToAdd);
                  nIndexEnd = nIndex1;
                  nLoopPoints++;

                  break;
               }
            }

            // Between the entry and exit crossings, each dividing vertex is added to the cut path
            // with "*" appended to its name.
            if (nLoopPoints == 1)
            {
               cP2.Nome = cP2.Nome + "*";
               cDividePoints.Add(cP2);
            }
         }

         if (nLoopPoints != 2)
         {
            return false;
         }

         bool bInvertList = false;

         // nIndexStart and nIndexEnd are the area edge indexes of the entry and exit. When entry
         // comes after exit along the ring, the cut path is reversed so both outputs follow the
         // ring's order.
         if (nIndexStart > nIndexEnd)
         {
            bInvertList = true;
         }

         // aggiungo i punti del poligono di partenza prima di cPIn1
         for (int i = 0; i < cAreaPolyPoints.Count; ++i )
         {
            if (!bInvertList)
            {
               if (i <= nIndexStart)
               {
                  cPointsPolyOut.Add(cAreaPolyPoints[i]);
               }
               else
               {
                  break;
               }
            }
            else
            {
               if(!(i <= nIndexEnd))
               {
                  break;
               }
               cPointsPolyOut.Add(cAreaPolyPoints[i]);
            }
         } 
         
         // aggiungo il poligo di divisione sul poligono di partenza
         if (!bInvertList)
         {
            cPointsPolyOut.AddRange(cDividePoints);
         }
         else
         {
            List<AnGlobalPoint> cDividePointsInverted = InvertList(cDividePoints);
            cPointsPolyOut.AddRange(cDividePointsInverted);
         }

         // aggiungo i restanti punti di partenza
         for (int i = 0; i < cAreaPolyPoints.Count; ++i)
         {
            if (bInvertList && i > nIndexStart)
            {
               cPointsPolyOut.Add(cAreaPolyPoints[i]);
            }
            else if (!bInvertList && i > nIndexEnd)
            {
               cPointsPolyOut.Add(cAreaPolyPoints[i]);
            }
         }

         // creo il poligono di divisione
         for (int i = 0; i < cAreaPolyPoints.Count; ++i)
         {
            if (!bInvertList && i > nIndexStart && i <= nIndexEnd)
               cPointsPolyOut2.Add(cAreaPolyPoints[i]);
            else if (bInvertList && i <= nIndexStart && i > nIndexEnd)
               cPointsPolyOut2.Add(cAreaPolyPoints[i]);
         }

         if (bInvertList)
         {
            cPointsPolyOut2.AddRange(cDividePoints);
         }
         else
         {
            List<AnGlobalPoint> cDividePointsInverted = InvertList(cDividePoints);
            cPointsPolyOut2.AddRange(cDividePointsInverted);
         }

         return true;
      }

      /// <summary>
      /// Positions within 0.02 on both axes of a vertex already in cVertexsNew reuse its name and
      /// return false; otherwise a new name comes from the engine and true tells the caller to add
      /// the vertex.
      /// </summary>
      private static bool GetNewVertexName(AnPoint3d cPosition, List<AnGlobalPoint> cVertexsNew, out string csPointName)
      {
         foreach (AnGlobalPoint cPVertexNew in cVertexsNew)
         {
            if (Math.Abs(cPosition.X - cPVertexNew.Position.X) <= 0.02 && Math.Abs(cPosition.Y - cPVertexNew.Position.Y) <= 0.02)
            {
               csPointName = cPVertexNew.Nome;
               return false;
            }
         }
         AnJobs.Analist.GetNextName(Program.EngineMng.m_hEngine, "1001", "#", out csPointName);
         return true;
      }

      /// <summary>
      /// Returns how many boundary crossings the segment cP1-cP2 has, 0, 1 or 2, stopping at the
      /// second. Each line intersection must also pass the box test on both segments. Index outputs
      /// are the start index of the crossed edge, and -1 when not found.
      /// </summary>
      private static int GetPointIntersectPolygonWithLine(List<AnGlobalPoint> cPointsPolyArea, AnGlobalPoint cP1, AnGlobalPoint cP2, 
                                                          out AnPoint3d cPIntOut1, out AnPoint3d cPIntOut2, out int nIndex1, out int nIndex2)
      {
         // create params
         cPIntOut1 = new AnPoint3d(0,0,0);
         cPIntOut2 = new AnPoint3d(0,0,0);
         nIndex1 = -1;
         nIndex2 = -1;

         // math equaltion
         for (int i = 1; i < cPointsPolyArea.Count; ++i )
         {
            AnGlobalPoint cP3 = cPointsPolyArea[i-1];
            AnGlobalPoint cP4 = cPointsPolyArea[i];

            AnPoint3d cPIn;
            if (GetLineIntersection(cP1, cP2, cP3, cP4, out cPIn))
            {
               if (IsPointInSegmentAndVertex(cPIn, cP1.Position, cP2.Position) && IsPointInSegmentAndVertex(cPIn, cP3.Position, cP4.Position))
               {
                  if (nIndex1 == -1)
                  {
                     cPIntOut1 = cPIn;
                     nIndex1 = i - 1;
                  }
                  else 
                  {
                     if (nIndex2 == -1)
                     {
                        cPIntOut2 = cPIn;
                        nIndex2 = i - 1;
                        // sort
                        double dist1 = GetDistance2d(cP1.Position.X, cP1.Position.Y, cPIntOut1.X, cPIntOut1.Y);
                        double dist2 = GetDistance2d(cP1.Position.X, cP1.Position.Y, cPIntOut2.X, cPIntOut2.Y);
                        // Orders the pair so cPIntOut1 is nearer cP1; on equal distances the edge
                        // order is kept.
                        if (dist2 < dist1)
                        {
                           AnPoint3d cPIntTemp;
                           cPIntTemp = cPIntOut1;
                           cPIntOut1 = cPIntOut2;
                           cPIntOut2 = cPIntTemp;
                           int nIndexTemp = nIndex1;
                           nIndex1 = nIndex2;
                           nIndex2 = nIndexTemp;
                        }
                        return 2;
                     }
                  }
               }
            }
         }
         if (nIndex1 != -1)
            return 1;

         return 0;
      }

      /// <summary>
      /// Returns a new reversed list, but an empty input is returned as the same instance.
      /// </summary>
      public static List<AnGlobalPoint> InvertList(List<AnGlobalPoint> cPoints)
      {
         if (cPoints.Count > 0)
         {
            List<AnGlobalPoint> cPointsInvert = new List<AnGlobalPoint>();
            for (int i = cPoints.Count - 1; i >= 0; --i)
            {
               cPointsInvert.Add(cPoints[i]);
            }

            return cPointsInvert;
         }

         return cPoints;
      }

      /// <summary>
      /// ritorna il punto finale del segmento prolungato
      /// </summary>
      /// <param name="cPointS"></param>
      /// <param name="cPointE"></param>
      /// <param name="dOffsetE"></param>
      /// <returns></returns>
      public static AnPoint3d GetLineExtend(AnPoint3d cPointS, AnPoint3d cPointE, double dOffsetE)
      {
         // Moves dOffsetE beyond cPointE along the segment's angle; a negative offset shortens it.
         // If the angle is that of S towards E, S(0,0), E(3,4) with offset 5 gives (6,8).
         double dTheta = Program.PromptMng.GetLineAngle(cPointS, cPointE);

         double x = cPointE.X + dOffsetE * Math.Cos(dTheta);
         double y = cPointE.Y + dOffsetE * Math.Sin(dTheta);
         AnPoint3d cEnd = new AnPoint3d(x, y, cPointE.Z);

         return cEnd;
      }

      internal static bool IsPointPolygonVertex(AnPoint3d cPoint, List<AnPoint3d> cPointsPoly)
      {
         foreach (AnPoint3d cP in cPointsPoly)
         {
            // Square tolerance of 0.001 per axis, Z ignored; true on the first match.
            if (Math.Abs(cP.X - cPoint.X) <= 0.001 && Math.Abs(cP.Y - cPoint.Y) <= 0.001)
               return true;
         }
         return false;
      }

      /// <summary>
      /// Estremi (minimo e massimo di X, Y e Z) di una lista di punti.
      /// </summary>
      public static void GetMinMaxPoints(List<AnPoint3d> cPoints, out AnPoint3d cMinPoint, out AnPoint3d cMaxPoint)
      {
         // Each axis is tracked on its own, so (1,5,0) and (3,2,7) give min (1,2,0) and max
         // (3,5,7), points not in the input. An empty list leaves min at double.MaxValue and max
         // at double.MinValue.
         cMinPoint = new AnPoint3d(double.MaxValue, double.MaxValue, double.MaxValue);
         cMaxPoint = new AnPoint3d(double.MinValue, double.MinValue, double.MinValue);
         foreach (AnPoint3d cPt in cPoints)
         {
            cMinPoint = new AnPoint3d(Math.Min(cMinPoint.X, cPt.X), Math.Min(cMinPoint.Y, cPt.Y), Math.Min(cMinPoint.Z, cPt.Z));
            cMaxPoint = new AnPoint3d(Math.Max(cMaxPoint.X, cPt.X), Math.Max(cMaxPoint.Y, cPt.Y), Math.Max(cMaxPoint.Z, cPt.Z));
         }
      }
   }
}
