/*
 * Reads vertex lists and areas from AutoCAD polylines and does 2D geometry with them for the
 * application's own AnPoint3d type. Long ids are turned into ObjectIds through the prompt manager,
 * each polyline kind gets its own reader, and all readers return points that repeat the first
 * vertex when the polyline is closed. Line extension opens and edits a real drawing entity inside
 * a document lock and transaction. Polygon division builds temporary in-memory entities, cuts them
 * with a line, and can then splice a longer division path into both resulting parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Windows;

using AnJobs;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
   public static class AnPolylineMng
   {
      /// <summary>
      /// Converts the numeric id through Program.PromptMng and delegates to the ObjectId overload,
      /// so the area is computed and then thrown away.
      /// </summary>
      public static bool GetPoints3DFromPolylineId(long nPolyId,
         out List<AnJobs.AnPoint3d> cAnPolyPoints)
      {
         Autodesk.AutoCAD.DatabaseServices.ObjectId cPolyId =
            Program.PromptMng.GetObjectId(nPolyId);

         return GetPoints3DFromPolylineId(cPolyId, out cAnPolyPoints);
      }

      public static bool GetPoints3DFromPolylineId(
         Autodesk.AutoCAD.DatabaseServices.ObjectId cPolyId,
         out List<AnJobs.AnPoint3d> cAnPolyPoints)
      {
         // Only holds the area output that this overload does not return.
         double dArea; 
         return GetPoints3DFromPolylineId(cPolyId, out cAnPolyPoints, out dArea); 
      }

      /// <summary>
      /// Fills the vertex list and area for a lightweight, 2D or 3D polyline. Closed polylines get
      /// their first vertex repeated at the end. Any other entity type yields true with an empty
      /// list and zero area; a failed 2D or 3D vertex read yields false with zero area.
      /// </summary>
      public static bool GetPoints3DFromPolylineId(
         Autodesk.AutoCAD.DatabaseServices.ObjectId cPolyId,
         out List<AnJobs.AnPoint3d> cAnPolyPoints,
         out double dArea)
      {
         dArea = 0;
         List<Point3d> cPolyLinePoints = new List<Point3d>();
         cAnPolyPoints = new List<AnJobs.AnPoint3d>();

         // A null, invalid or erased id fails before any database access, leaving an empty list
         // and zero area.
         if (cPolyId == Autodesk.AutoCAD.DatabaseServices.ObjectId.Null ||
            cPolyId.IsValid == false || cPolyId.IsErased == true)
         {
            return false;
         }

         Autodesk.AutoCAD.DatabaseServices.DBObject cObject;
         // The lookup goes through this class's own AnPromptMng instance, not Program.PromptMng; a
         // failed lookup returns false with empty outputs.
         bool bRes = m_cPromptMng.GetEntityById(cPolyId, out cObject);

         if (bRes == false) return false; 

         // Lightweight polylines already yield AnPoint3d values and cannot fail, so this branch
         // returns directly and skips the conversion loop below.
         if (cObject is Autodesk.AutoCAD.DatabaseServices.Polyline)
         {
            var cPoly = cObject as Autodesk.AutoCAD.DatabaseServices.Polyline;
            cAnPolyPoints = GetPoints3DFromPolyline(cPoly);

            dArea = cPoly.Area;

            // The object is disposed as soon as its vertices and area have been read, so nothing
            // may use cObject afterwards.
            cPoly.Dispose(); 

            return true;
         }
         else if (cObject is Autodesk.AutoCAD.DatabaseServices.Polyline2d)
         {
            var cPoly = cObject as Autodesk.AutoCAD.DatabaseServices.Polyline2d;
            bRes = GetPoints3DFromPolyline2D(cPoly, out cPolyLinePoints);

            dArea = cPoly.Area; 

            cPoly.Dispose(); 
         }
         else if (cObject is Autodesk.AutoCAD.DatabaseServices.Polyline3d)
         {
            var cPoly = cObject as Autodesk.AutoCAD.DatabaseServices.Polyline3d;
            bRes = GetPoints3DFromPolyline3D(cPoly, out cPolyLinePoints);

            dArea = cPoly.Area;

            cPoly.Dispose(); 
         }

         // Converts the Point3d list filled by the 2D or 3D reader; for an unmatched entity type
         // the list is still empty here.
         foreach (var cPoint in cPolyLinePoints)
         {
            cAnPolyPoints.Add(new AnPoint3d(cPoint.X, cPoint.Y, cPoint.Z));
         }

         // A failed reader may still have set an area from the entity, so it is reset here to
         // match the false result.
         if (bRes == false) dArea = 0;

         return bRes;
      }

      /// <summary>
      /// Builds one AnPoint3d per vertex, taking X and Y from the 2D vertex and Z from the
      /// polyline's single Elevation. A closed polyline with vertices (0,0), (5,0), (5,5) gives
      /// four points ending again at (0,0); a null polyline gives an empty list.
      /// </summary>
      static private List<AnPoint3d> GetPoints3DFromPolyline(
         Autodesk.AutoCAD.DatabaseServices.Polyline cPolyLine)
      {
         List<AnPoint3d> cPolyData = new List<AnPoint3d>();

         if (cPolyLine == null)
         {
            return cPolyData;
         }

         int nCount = cPolyLine.NumberOfVertices;
         for (int i = 0; i < nCount; i++)
         {
            Point2d cPnt = cPolyLine.GetPoint2dAt(i);
            cPolyData.Add(new AnPoint3d(cPnt.X, cPnt.Y, cPolyLine.Elevation)); 
         }

         if (cPolyLine.Closed == true && cPolyData.Count > 0)
         {
            // Repeating the first point makes the closing segment explicit for callers that walk
            // consecutive pairs; the Count check keeps a vertexless polyline from throwing.
            cPolyData.Add(cPolyData[0]) ;
         }

         return cPolyData;
      }

      /// <summary>
      /// Estrai i vertici di una polilinea 2D e li inserisce in una lista di punti
      /// </summary> 
      static private bool GetPoints3DFromPolyline2D(
         Autodesk.AutoCAD.DatabaseServices.Polyline2d cPoly2D,
         out List<Point3d> cPolyLinePoints)
      {
         cPolyLinePoints = new List<Point3d>();

         // These checks come before locking the document so a missing polyline returns false
         // without opening a transaction.
         if (cPoly2D == null || cPoly2D.ObjectId.IsValid == false || cPoly2D.IsErased == true)
            return false;

         Autodesk.AutoCAD.ApplicationServices.Document cMdiActiveDoc = m_cPromptMng.ActiveDocument;
         using (Autodesk.AutoCAD.ApplicationServices.DocumentLock doclock = cMdiActiveDoc.LockDocument())
         {
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
               try
               {
                  // Enumerating a Polyline2d yields the ObjectIds of its vertex sub-entities, so
                  // each one has to be opened through the transaction to read its position.
                  foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId cObjectId in cPoly2D)
                  {
                     var cVertex = acTrans.GetObject(cObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Vertex2d;
                     // Ids that do not open as Vertex2d are skipped, so the list can hold fewer
                     // points than the enumeration returned.
                     if (cVertex != null)
                     {
                        Point3d cVertPoint = cVertex.Position;
                        // The vertex Z is replaced by the polyline's Elevation, so every point
                        // shares one height, as in the lightweight reader.
                        Point3d cVertexPos = new Point3d(cVertPoint.X, cVertex.Position.Y, cPoly2D.Elevation);

                        cPolyLinePoints.Add(cVertexPos);
                     }
                  }

                  if (cPoly2D.Closed == true && cPolyLinePoints.Count > 0)
                  {
                     cPolyLinePoints.Add(cPolyLinePoints[0]);
                  }

                  // The transaction only reads, so committing it ends it without changing the
                  // drawing.
                  acTrans.Commit();
                  return true;
               }
               catch
               {
                  acTrans.Commit();
                  return false;
               }
            }
         }
      }

      /// <summary>
      /// Estrai i vertici di una polilinea 3D e li inserisce in una lista di punti
      /// </summary> 
      static public bool GetPoints3DFromPolyline3D(
         Autodesk.AutoCAD.DatabaseServices.Polyline3d cPoly3D,
         out List<Point3d> cPolyLinePoints)
      {
         // Works like the 2D reader, except that each vertex keeps its own Z from its
         // PolylineVertex3d position.
         cPolyLinePoints = new List<Point3d>();

         if (cPoly3D == null || cPoly3D.ObjectId.IsValid == false || cPoly3D.IsErased == true)
            return false;

         Autodesk.AutoCAD.ApplicationServices.Document cMdiActiveDoc = m_cPromptMng.ActiveDocument;
         using (Autodesk.AutoCAD.ApplicationServices.DocumentLock doclock = cMdiActiveDoc.LockDocument())
         {
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
               try
               {
                  int j = 0;
                  foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId cObjectId in cPoly3D)
                  {
                     var cVertex = acTrans.GetObject(cObjectId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d;
                     if (cVertex != null)
                     {
                        Point3d cVertPoint = cVertex.Position;
                        Point3d cVertexPos = new Point3d(cVertPoint.X, cVertex.Position.Y, cVertex.Position.Z);

                        cPolyLinePoints.Add(cVertexPos);
                        j++;
                     }
                  }

                  if (cPoly3D.Closed == true && cPolyLinePoints.Count > 0)
                  {
                     cPolyLinePoints.Add(cPolyLinePoints[0]);
                  }

                  acTrans.Commit();
                  return true;
               }
               catch 
               {
                  acTrans.Commit();
                  return false;
               }
            }
         }
      }

      /// <summary>
      /// Lengthens an existing Line entity at both ends and returns the new end points. nLenght
      /// scales the line's own Delta vector, so it is a fraction of the current length: a line from
      /// (0,0,0) to (10,0,0) with nLenght 0.1 becomes (-1,0,0) to (11,0,0).
      /// </summary>
      static public bool LineExtend(long nLineId,
         double nLenght, out AnPoint3d cPStart, out AnPoint3d cPEnd)
      {
         cPStart = null;
         cPEnd = null;

         Autodesk.AutoCAD.DatabaseServices.ObjectId cLineId = Program.PromptMng.GetObjectId(nLineId);
         if (cLineId == Autodesk.AutoCAD.DatabaseServices.ObjectId.Null || cLineId.IsValid == false ||
            cLineId.IsErased == true)
         {
            return false;
         }

         Autodesk.AutoCAD.ApplicationServices.Document cMdiActiveDoc = Program.PromptMng.ActiveDocument;
         using (Autodesk.AutoCAD.ApplicationServices.DocumentLock doclock = cMdiActiveDoc.LockDocument())
         {
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Program.PromptMng.ActiveDatabase;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
               try
               {
                  // The line is opened ForWrite because Extend changes the stored entity, and the
                  // change becomes permanent only through the Commit below.
                  var cLineObj = acTrans.GetObject(cLineId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                  // If the id names something other than a Line, cLine is null, the next line
                  // throws, and the catch returns false with both out points still null.
                  var cLine = cLineObj as Autodesk.AutoCAD.DatabaseServices.Line;

                  Vector3d vDistVect = cLine.Delta * nLenght;

                  // The start is extended before the end; both targets are computed from a Delta
                  // taken before either change, so each end moves by the same amount.
                  cLine.Extend(true, cLine.StartPoint - vDistVect);
                  cLine.Extend(false, cLine.EndPoint + vDistVect);

                  cPStart = new AnPoint3d(cLine.StartPoint.X, cLine.StartPoint.Y, cLine.StartPoint.Z); 
                  cPEnd = new AnPoint3d(cLine.EndPoint.X, cLine.EndPoint.Y, cLine.EndPoint.Z);

                  acTrans.Commit();
                  return true;
               }
               catch
               {
                  return false;
               }
            }
         }
      }

      /// <summary>
      /// Places two points on opposite sides of pCenter along the perpendicular to the direction p1
      /// to p2. Only X and Y of the inputs are used and both results get Z = 0. p1Out is moved by
      /// +dOffset and p2Out by -dOffset times the perpendicular vector, so pCenter is their
      /// midpoint.
      /// </summary>
      static public void GetPerpendicolare(AnPoint3d p1, AnPoint3d p2,
         AnPoint3d pCenter, double dOffset, out AnPoint3d p1Out, out AnPoint3d p2Out)
      {
         Point2d pt1 = new Point2d(p1.X, p1.Y);
         Point2d pt2 = new Point2d(p2.X, p2.Y);

         Line2d line = new Line2d(pt1, pt2);
         var vRetta = line.Direction;
         var vPerpendicolare = vRetta.GetPerpendicularVector();
         // The returned vector is discarded; the offsets below use vPerpendicolare exactly as
         // GetPerpendicularVector returned it.
         vPerpendicolare.GetNormal(); 

         Vector2d v1 = vPerpendicolare * dOffset;
         Vector2d v2 = vPerpendicolare * - dOffset;

         Point2d ptCen = new Point2d(pCenter.X, pCenter.Y);

         Point2d p1Offset = ptCen + v1;
         Point2d p2Offset = ptCen + v2;

         p1Out = new AnPoint3d(p1Offset.X, p1Offset.Y, 0); 
         p2Out = new AnPoint3d(p2Offset.X, p2Offset.Y, 0); 
      }

      /// <summary>
      /// Shifts the segment p1-p2 sideways so that both ends move by the same perpendicular vector
      /// and the copy stays parallel to the original; outputs are flattened to Z = 0.
      /// </summary>
      static public void Offset2dPoint(AnPoint3d p1, AnPoint3d p2, 
         double dOffset, bool bInvers, out AnPoint3d p1Out, out AnPoint3d p2Out)
      {
         Point2d pt1 = new Point2d(p1.X, p1.Y);
         Point2d pt2 = new Point2d(p2.X, p2.Y);

         Line2d line = new Line2d(pt1, pt2);
         var vRetta = line.Direction;
         var vPerpendicolare = vRetta.GetPerpendicularVector();
         vPerpendicolare.GetNormal();
         // bInvers only picks the side: bInvers true with dOffset 2 gives the same points as
         // bInvers false with dOffset -2.
         if (bInvers == true)
         {
            vPerpendicolare *= dOffset;
         }
         else
         {
            vPerpendicolare *= -dOffset;
         }

         pt1 = pt1 + vPerpendicolare;
         pt2 = pt2 + vPerpendicolare;

         p1Out = new AnPoint3d(pt1.X, pt1.Y, 0); 
         p2Out = new AnPoint3d(pt2.X, pt2.Y, 0);
      }

      /// <summary>
      /// Returns nNumSeg points evenly spaced from the start, with the end point excluded. A
      /// 10-unit line with nNumSeg 4 gives points at distances 0, 2.5, 5 and 7.5. Zero or a
      /// negative count gives an empty list. The temporary Line is built at Z = 0, so any input Z
      /// is ignored.
      /// </summary>
      static public void SplitLine(AnPoint3d cPntLineStart,
         AnPoint3d cPntLineEnd, int nNumSeg, 
         out List<AnPoint3d> cPointsOut)
      {
         cPointsOut = new List<AnPoint3d>();

         var cLine = new Autodesk.AutoCAD.DatabaseServices.Line(
            new Point3d(cPntLineStart.X, cPntLineStart.Y, 0),
            new Point3d(cPntLineEnd.X, cPntLineEnd.Y, 0));

         double lineLen = cLine.Length;
         for(int i = 0; i < nNumSeg; i++)
         {
            double onLenght = lineLen / nNumSeg * i;
            if (onLenght > lineLen)
               return;

            Point3d p3dOn = cLine.GetPointAtDist(onLenght);
            cPointsOut.Add(new AnPoint3d(p3dOn.X, p3dOn.Y, p3dOn.Z)); 
         }

         return; 
      }

      /// <summary>
      /// Cuts the polygon with the straight line from the first to the last point of cPointsDiv,
      /// then in each part replaces the crossing points with the whole division path, so the parts
      /// share that polyline edge. At least two division points are required.
      /// </summary>
      static public bool DividePolygon(List<AnPoint3d> cPointsPoly, List<AnPoint3d> cPointsDiv, out List<AnPoint3d> cSubPoly1, out List<AnPoint3d> cSubPoly2, out double dArea1, out double dArea2, out AnPoint3d cPDiv1, out AnPoint3d cPDiv2)
      {
         cSubPoly1 = cSubPoly2 = null;
         dArea1 = dArea2 = 0;
         cPDiv1 = cPDiv2 = null;

         if (cPointsDiv.Count <= 1)
            return false;

         // Only the two end points define the cutting line; the points between them matter only in
         // the splicing step below.
         AnPoint3d cAnDiv1 = cPointsDiv[0];
         AnPoint3d cAnDiv2 = cPointsDiv[cPointsDiv.Count - 1];

         bool bRes = DividePolygon(cPointsPoly, cAnDiv1, cAnDiv2,
            out cSubPoly1, out cSubPoly2, out dArea1, out dArea2, out cPDiv1, out cPDiv2);
         if (bRes == false)
            return false;

         // The splice is applied to both parts with the same path; the reversed insertion inside
         // AddDivToPolygon lets the path follow each part's own vertex order.
         AddDivToPolygon(ref cSubPoly1,
            cPDiv1, cPDiv2, cPointsDiv);

         AddDivToPolygon(ref cSubPoly2,
            cPDiv1, cPDiv2, cPointsDiv);

         return true; 
      }

      /// <summary>
      /// Rebuilds the point list, replacing the first vertex that lies within 0.02 in both X and Y
      /// of a crossing point with the division path. The path is copied forward at cPDiv1 and
      /// backward at cPDiv2. After one insertion, later matching vertices are dropped without
      /// another insertion.
      /// </summary>
      private static void AddDivToPolygon(ref List<AnPoint3d> cSubPoly1, AnPoint3d cPDiv1,
         AnPoint3d cPDiv2, List<AnPoint3d> cPointsDiv)
      {
         bool bInose = false;
         List<AnPoint3d> cSubPoly = new List<AnPoint3d>();

         for (int i = 0; i < cSubPoly1.Count; i++)
         {
            AnPoint3d cAnPnt = cSubPoly1[i];
            if (Math.Abs(cAnPnt.X - cPDiv1.X) <= 0.02 && Math.Abs(cAnPnt.Y - cPDiv1.Y) <= 0.02)
            {
               // A match at index 0 is only accepted when that vertex is close to both crossing
               // points; otherwise the first vertex is dropped and the insertion waits for the
               // next matching vertex.
               if (bInose == false && (i != 0 || (Math.Abs(cAnPnt.X - cPDiv2.X) <= 0.02 && Math.Abs(cAnPnt.Y - cPDiv2.Y) <= 0.02)))  
               {
                  foreach (AnPoint3d cPtn in cPointsDiv)
                  {
                     cSubPoly.Add(cPtn);
                  }

                  bInose = true;
               }

            }
            else if (Math.Abs(cAnPnt.X - cPDiv2.X) <= 0.02 && Math.Abs(cAnPnt.Y - cPDiv2.Y) <= 0.02)
            {
               if (bInose == false && (i != 0 || (Math.Abs(cAnPnt.X - cPDiv1.X) <= 0.02 && Math.Abs(cAnPnt.Y - cPDiv1.Y) <= 0.02)) )
               {
                  for (int j = cPointsDiv.Count - 1; j >= 0; j--)
                  {
                     AnPoint3d cPnt = cPointsDiv[j];
                     cSubPoly.Add(cPnt);
                  }
               
                  bInose = true;
               }
            }
            else
            {
               // Vertices far from both crossing points are copied unchanged, so the part keeps
               // its own outline apart from the spliced edge.
               cSubPoly.Add(cAnPnt);
            }
         }

         cSubPoly1 = cSubPoly;  
      }

      /// <summary>
      /// Builds a temporary closed lightweight polyline from the X and Y of the points (zero bulge
      /// and width) and a line at Z = 0, then splits the polyline at the line's crossings. Succeeds
      /// only with at least two crossings and more than one resulting piece.
      /// </summary>
      static public bool DividePolygon(List<AnPoint3d> cPointsPoly,
         AnPoint3d cPntLineStart, AnPoint3d cPntLineEnd,
         out List<AnPoint3d> cSubPoly1, out List<AnPoint3d> cSubPoly2,
         out double dArea1, out double dArea2, out AnPoint3d cPDiv1, out AnPoint3d cPDiv2)
      {
         cSubPoly1 = new List<AnPoint3d>();
         cSubPoly2 = new List<AnPoint3d>();
         dArea1 = 0;
         dArea2 = 0;

         cPDiv1 = null;
         cPDiv2 = null;

         Autodesk.AutoCAD.ApplicationServices.Document cMdiActiveDoc = m_cPromptMng.ActiveDocument;
         using (Autodesk.AutoCAD.ApplicationServices.DocumentLock doclock = cMdiActiveDoc.LockDocument())
         {
            var cPolyline = new Autodesk.AutoCAD.DatabaseServices.Polyline(cPointsPoly.Count);
            for (int i = 0; i < cPointsPoly.Count; i++)
            {
               AnPoint3d p = cPointsPoly[i];
               double n = p.X;
               double p2 = p.Y;

               cPolyline.AddVertexAt(i, new Point2d(n, p2), 0, 0, 0);
            }

            cPolyline.Closed = true;

            Autodesk.AutoCAD.DatabaseServices.Line cLine = new Autodesk.AutoCAD.DatabaseServices.Line(
               new Point3d(cPntLineStart.X, cPntLineStart.Y, 0),
               new Point3d(cPntLineEnd.X, cPntLineEnd.Y, 0));

            Point3dCollection col = new Point3dCollection();
            // OnBothOperands keeps only crossings that lie on the segment itself, so a segment
            // that stops inside the polygon yields fewer than two points and the method returns
            // false.
            cPolyline.IntersectWith(cLine, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands,  col, IntPtr.Zero, IntPtr.Zero);

            if (col.Count <= 1)
            {
               return false;
            }


            // Only the first two crossings become the division points, although every crossing in
            // col is passed to the split.
            cPDiv1 = new AnPoint3d(col[0].X, col[0].Y, col[0].Z);
            cPDiv2 = new AnPoint3d(col[1].X, col[1].Y, col[1].Z);

            var cCol = cPolyline.GetSplitCurves(col);
            // Only the first two pieces are kept as the two parts along with their areas; any
            // further pieces are ignored.
            if (cCol.Count > 1)
            {
               int i = 0;
               foreach (Autodesk.AutoCAD.DatabaseServices.Entity cEntity in cCol)
               {
                  try
                  {

                     var cPoly = cEntity as Autodesk.AutoCAD.DatabaseServices.Polyline;
                     cPoly.Closed = false; // altrimenti il baco alk punto di partenza che slitta di qualla della divisione
                     List<AnPoint3d> cNewPts = GetPoints3DFromPolyline(cPoly);
                     if (i == 0)
                     {
                        cSubPoly1 = cNewPts;
                        dArea1 = cPoly.Area;
                     }
                     else if (i == 1)
                     {
                        cSubPoly2 = cNewPts;
                        dArea2 = cPoly.Area;
                     }

                     i++;
                  }
                  catch
                  {
                     cCol.Dispose();
                     cPolyline.Unhighlight();

                     return false;
                  }
               }

               col.Dispose();
               cPolyline.Unhighlight();

               cPolyline.Dispose();
               cLine.Dispose();
               cCol.Dispose(); 

               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// The id must name a lightweight Polyline that can be found, because the cast result is used
      /// without a null check.
      /// </summary>
      internal static void GetArea(long nPolyId, out double dArea, out bool bIsClosed)
      {
         var cObjectId = Program.PromptMng.GetObjectId(nPolyId);
         Autodesk.AutoCAD.DatabaseServices.DBObject cDbObject = null;
         Program.PromptMng.GetEntityById(cObjectId, out cDbObject);

         var cPolyline = cDbObject as Autodesk.AutoCAD.DatabaseServices.Polyline;
         bIsClosed = cPolyline.Closed;
         dArea = cPolyline.Area;
      }

      /// <summary>
      /// Shared instance used for entity lookup and the active document by several methods here,
      /// while others use Program.PromptMng.
      /// </summary>
      static AnPromptMng m_cPromptMng = new AnPromptMng();
   }
}
