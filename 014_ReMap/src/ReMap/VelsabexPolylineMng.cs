/*
 * Reads vertex coordinates out of AutoCAD lightweight, 2D and 3D polylines, resamples those vertex
 * lists at fixed spacings, intersects them with vertical planes and with each other, and draws,
 * extrudes, offsets or measures the results. The readers lock the active document, open a read
 * transaction, copy positions into plain Point2d/Point3d lists and close the transaction. The
 * geometric methods later work on those lists without touching the database. The ObjectId
 * overloads fetch the entity through VelsabexPromptMng and dispatch on its runtime type, and the
 * splitting, grading and progressive methods feed the extracted lists into the list-based
 * intersection and resampling code. Several methods draw temporary COM polylines only to query
 * distances along them, and delete them afterwards. Document, database and editor all come from
 * the shared Program.Document object, so each call works on whichever drawing is active at that
 * moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop.Common;

namespace ReMap
{
    /// <summary>
    /// Stateless set of static helpers; the only state they share is the active document, database
    /// and editor exposed by Program.Document.
    /// </summary>
    class VelsabexPolylineMng
    {
        /// <summary>
        /// Returns false when the document is gone, the id is invalid or erased, or the object is
        /// not a Polyline. On success the out value is a detached clone, so later edits to the
        /// drawing entity do not show in it.
        /// </summary>
        public static bool GetPolylineFromId(ObjectId cPolyId, out Polyline cPolyLine)
        {
            cPolyLine = null;
            // Checked before any lock or transaction, so nothing is started on a destroyed
            // document.
            if (Program.Document.DocumentDestroyed == true) return false;
            if (cPolyId.IsValid == false || cPolyId.IsErased == true) return false;
            Document cDoc = Program.Document.ActiveDocument;
            // Locks the active document for the duration of the read; the lock is released when
            // the using block ends, after the transaction has closed.
            using (cDoc.LockDocument())
            {
                Database cDb = Program.Document.ActiveDatabase;
                using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                {
                    // A copy, not in the drawing, so it can still be read once the transaction is closed.
                    cPolyLine = cTrans.GetObject(cPolyId, OpenMode.ForRead).Clone() as Polyline;

                    // Committing a read-only transaction just ends it; the clone stays usable
                    // afterwards because the transaction does not own it.
                    cTrans.Commit();
                    if (cPolyLine == null) return false;
                    return true;
                }
            }
        }

        /// <summary>
        /// Lifts each vertex of a lightweight polyline to 3D, using the polyline's single Elevation
        /// as Z; a null polyline yields an empty list. Bulges are not read, so arc segments come
        /// back only as their endpoints.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(Polyline cPolyLine)
        {
            List<Point3d> cPoints = new List<Point3d>();
            if (cPolyLine == null) return cPoints;
            int nPointLength = cPolyLine.NumberOfVertices;
            for (int I = 0; I < nPointLength; I++)
            {
                Point2d cPoint = cPolyLine.GetPoint2dAt(I);
                cPoints.Add(new Point3d(cPoint.X, cPoint.Y, cPolyLine.Elevation));
            }
            return cPoints;
        }

        /// <summary>
        /// Same walk as GetPoints3DFromPolyline, but keeps the plain 2D vertices without any
        /// elevation.
        /// </summary>
        public static List<Point2d> GetPointsFromPolyline(Polyline cPolyLine)
        {
            List<Point2d> cPoints = new List<Point2d>();
            if (cPolyLine == null) return cPoints;
            int nPointLength = cPolyLine.NumberOfVertices;
            for (int I = 0; I < nPointLength; I++)
            {
                Point2d cPoint = cPolyLine.GetPoint2dAt(I);
                cPoints.Add(cPoint);
            }
            return cPoints;
        }

        /// <summary>
        /// Accepts the id of a lightweight or old-style 2D polyline; any other entity type gives an
        /// empty list. The bool from GetEntityById is not checked here, and a null entity simply
        /// matches neither type test.
        /// </summary>
        public static List<Point2d> GetPointsFromPolyline(ObjectId cPolyId)
        {
            List<Point2d> cPoints = new List<Point2d>();
            DBObject cEnt;
            VelsabexPromptMng.GetEntityById(cPolyId, out cEnt);
            if (cEnt is Polyline)
            {
                cPoints = GetPointsFromPolyline(cEnt as Polyline);
            }
            else if (cEnt is Polyline2d)
            {
                // The 2D reader's success flag is ignored; on failure its out list is already a
                // fresh empty list.
                GetPointsFromPolyline2D(cEnt as Polyline2d, out cPoints);
            } 

            return cPoints;
        }


        /// <summary>
        /// 3D counterpart of the id overload that also handles Polyline3d. It returns early with an
        /// empty list when the entity cannot be fetched, and leaves the list empty for any other
        /// entity type.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId)
        {
            List<Point3d> cPoints = new List<Point3d>();
            DBObject cEnt;
            bool bResult = VelsabexPromptMng.GetEntityById(cPolyId, out cEnt);
            if (bResult == false) return cPoints;
            if (cEnt is Polyline)
            {
                cPoints = GetPoints3DFromPolyline(cEnt as Polyline);
            }
            else if (cEnt is Polyline2d)
            {
                GetPoints3DFromPolyline2D(cEnt as Polyline2d, out cPoints);
            } 
            else if (cEnt is Polyline3d)
            {
                // Here each vertex keeps its own Z, while for the 2D types Z comes from the
                // polyline's elevation.
                GetPoints3DFromPolyline3D(cEnt as Polyline3d, out cPoints);
            }
            return cPoints;
        }

        /// <summary>
        /// Dispatches on the three polyline classes, because each exposes Closed separately. A null
        /// reference or any other entity reports false.
        /// </summary>
        public static bool IsPolylineClosed(Entity cPolyEnt)
        {
            if(cPolyEnt is Polyline) 
            {
                return (cPolyEnt as Polyline).Closed;
            }
            else if (cPolyEnt is Polyline2d)
            {
                return (cPolyEnt as Polyline2d).Closed;
            }
            else if (cPolyEnt is Polyline3d)
            {
                return (cPolyEnt as Polyline3d).Closed;
            }
            else 
                return false;
        }

        /// <summary>
        /// Projects points onto Z = 0 into a new list and leaves the input list untouched; order
        /// and count are kept.
        /// </summary>
        public static List<Point3d> GetPoints3DNoElevation(List<Point3d> cPointsIn)
        {
            List<Point3d> cPoints = new List<Point3d>();
            foreach (Point3d cPoint in cPointsIn)
            {
                cPoints.Add(new Point3d(cPoint.X, cPoint.Y, 0));
            }
            return cPoints;
        }

        /// <summary>
        /// Builds a new SimplePoly copy on Z = 0 with the same Closed flag; it is not added to any
        /// database, and null is passed straight back. Reading the vertices needs the source to
        /// have a valid ObjectId, so a polyline that is not database-resident gives an empty vertex
        /// list before the rebuild.
        /// </summary>
        public static Polyline3d GetPoly3dNoElevation(Polyline3d cPoly3d)
        {
            if (cPoly3d != null)
            {
                List<Point3d> cPointsInt;
                GetPoints3DFromPolyline3D(cPoly3d, out cPointsInt);
                cPointsInt = GetPoints3DNoElevation(cPointsInt);
                Point3dCollection pPoint3dCollection = new Point3dCollection(cPointsInt.ToArray());
                // The caller gets a new object; the original polyline in the drawing is not
                // modified.
                cPoly3d = new Polyline3d(Poly3dType.SimplePoly, pPoint3dCollection, cPoly3d.Closed);
            }
            return cPoly3d;
        }

        /// <summary>
        /// Same vertex walk as GetPoints3DFromPolyline3D, but stores each position as a double[3]
        /// {X, Y, Z}. That is the ArrayList layout this class passes to
        /// VelsabexPromptMng.DrawPolyline3D.
        /// </summary>
        public static bool GetPointsFrom3DPolyLine(Polyline3d cPoly3D, out ArrayList cPolyLinePoints)
        {
            cPolyLinePoints = new ArrayList();

            if (Program.Document.DocumentDestroyed == true) return false;
            if (cPoly3D.ObjectId.IsValid == false || cPoly3D.IsErased == true) return false;

            Document cDoc = Program.Document.ActiveDocument;
            using (cDoc.LockDocument())
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // A Polyline3d enumerates the ObjectIds of its vertex sub-entities, so
                        // each vertex must be opened through the transaction to read its position.
                        IEnumerator cSegs = cPoly3D.GetEnumerator();
                        while (cSegs.MoveNext())
                        {
                            // A fresh array per vertex is needed because the ArrayList stores the
                            // reference; reusing one array would make every entry alias the last
                            // vertex read.
                            double[] pts = new double[3];
                            ObjectId pVertId = (ObjectId)cSegs.Current;
                            PolylineVertex3d ver = cTrans.GetObject(pVertId, OpenMode.ForRead) as PolylineVertex3d;
                            // Ids that do not open as PolylineVertex3d are skipped rather than
                            // failing the whole read.
                            if (ver == null) continue;
                            pts[0] = ver.Position.X;
                            pts[1] = ver.Position.Y;
                            pts[2] = ver.Position.Z;
                            cPolyLinePoints.Add(pts);
                        }
                        cTrans.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // The transaction is still ended on failure. Points read before the
                        // exception stay in the out list while false is returned.
                        cTrans.Commit();
                        // The error is shown both in a dialog box and on the command line.
                        MessageBox.Show(ex.ToString());
                        Editor cEd = Program.Document.ActiveEditor;
                        cEd.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns every 3D vertex position in drawing order. It returns false, with an empty list,
        /// when the document is gone, the polyline is null, not database-resident or erased, or
        /// when reading throws. Several callers in this class ignore the flag and rely on the list
        /// being empty.
        /// </summary>
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, out List<Point3d> cPolyLinePoints)
        {
            cPolyLinePoints = new List<Point3d>();

            if (Program.Document.DocumentDestroyed == true) return false;
            // The null test comes first, so the property reads after it cannot dereference null.
            if (cPoly3D == null || cPoly3D.ObjectId.IsValid == false || cPoly3D.IsErased == true) return false;

            Document cDoc = Program.Document.ActiveDocument;
            using (cDoc.LockDocument())
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator cSegs = cPoly3D.GetEnumerator();
                        while (cSegs.MoveNext())
                        {
                            Point3d pPoint;
                            ObjectId pVertId = (ObjectId)cSegs.Current;
                            PolylineVertex3d ver = cTrans.GetObject(pVertId, OpenMode.ForRead) as PolylineVertex3d;
                            if (ver == null) continue;
                            // The coordinates are copied into a new Point3d; the vertex object
                            // itself is not kept past the transaction.
                            pPoint = new Point3d(ver.Position.X, ver.Position.Y, ver.Position.Z);
                            cPolyLinePoints.Add(pPoint);
                        }
                        cTrans.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        cTrans.Commit();
                        MessageBox.Show(ex.ToString());
                        Editor cEd = Program.Document.ActiveEditor;
                        cEd.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// 2D counterpart that returns only X and Y of each Vertex2d position; the vertex Z and the
        /// polyline elevation are dropped.
        /// </summary>
        public static bool GetPointsFromPolyline2D(Polyline2d cPoly2D, out List<Point2d> cPolyLinePoints)
        {
            cPolyLinePoints = new List<Point2d>();

            if (Program.Document.DocumentDestroyed == true) return false;
            if (cPoly2D.ObjectId.IsValid == false || cPoly2D.IsErased == true) return false;

            Document cDoc = Program.Document.ActiveDocument;
            using (cDoc.LockDocument())
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator cSegs = cPoly2D.GetEnumerator();
                        while (cSegs.MoveNext())
                        {
                            Point2d pPoint;
                            ObjectId pVertId = (ObjectId)cSegs.Current;
                            // The iterator of an old-style 2D polyline yields vertex ids, which
                            // open here as Vertex2d; anything that does not is skipped.
                            Vertex2d ver = cTrans.GetObject(pVertId, OpenMode.ForRead) as Vertex2d;
                            if (ver == null) continue;
                            pPoint = new Point2d(ver.Position.X, ver.Position.Y);
                            cPolyLinePoints.Add(pPoint);
                        }
                        cTrans.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        cTrans.Commit();
                        MessageBox.Show(ex.ToString());
                        Editor cEd = Program.Document.ActiveEditor;
                        cEd.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal length: sums the XY distances between consecutive vertices, ignoring Z and
        /// any closing segment. Example: vertices (0,0,0), (3,4,10), (3,10,2) give 5 + 6 = 11.
        /// </summary>
        public static double GetPolylineLenghtH(Polyline3d cPoly)
        {
            List<Point3d> cPointsInt;
            GetPoints3DFromPolyline3D(cPoly, out cPointsInt);
            double dLen = 0;
            for (int I = 1; I < cPointsInt.Count; I++)
            {
                Point3d cPointStart = cPointsInt[I - 1];
                Point3d cPointEnd = cPointsInt[I];
                // A temporary in-memory Line is used only for its Length and is never added to the
                // database.
                Line cLine = new Line(new Point3d(cPointStart.X, cPointStart.Y, 0), new Point3d(cPointEnd.X, cPointEnd.Y, 0));
                dLen = dLen + cLine.Length;
            }
            return dLen;
        }
        /// <summary>
        /// Like GetPointsFromPolyline2D, but returns 3D points whose Z is the polyline's Elevation,
        /// matching how GetPoints3DFromPolyline treats lightweight polylines.
        /// </summary>
        public static bool GetPoints3DFromPolyline2D(Polyline2d cPoly2D, out List<Point3d> cPolyLinePoints)
        {
            cPolyLinePoints = new List<Point3d>();

            if (Program.Document.DocumentDestroyed == true) return false;
            if (cPoly2D == null || cPoly2D.ObjectId.IsValid == false || cPoly2D.IsErased == true) return false;

            Document cDoc = Program.Document.ActiveDocument;
            using (cDoc.LockDocument())
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator cSegs = cPoly2D.GetEnumerator();
                        while (cSegs.MoveNext())
                        {
                            Point3d pPoint;
                            ObjectId pVertId = (ObjectId)cSegs.Current;
                            Vertex2d ver = cTrans.GetObject(pVertId, OpenMode.ForRead) as Vertex2d;
                            if (ver == null) continue;
                            pPoint = new Point3d(ver.Position.X, ver.Position.Y, cPoly2D.Elevation);
                            cPolyLinePoints.Add(pPoint);
                        }
                        cTrans.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        cTrans.Commit();
                        MessageBox.Show(ex.ToString());
                        Editor cEd = Program.Document.ActiveEditor;
                        cEd.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Resamples a vertex list in plan by flattening every segment to Z = 0 and placing new
        /// points at steps of dLen. With bVertex false the spacing runs on across vertices along
        /// the path, and dLastSeg carries the leftover distance. With bVertex true each original
        /// vertex is kept and the stepping restarts at every vertex. For non-empty input the first
        /// and last original points are added with their original Z, and the points in between have
        /// Z = 0.
        /// </summary>
        public static bool SplitPolyArray(double dLen, List<Point3d> cArrayVtx, bool bVertex, out List<Point3d> cArrayNewVtx)
        {
            cArrayNewVtx = new List<Point3d>();
            if (cArrayVtx.Count == 0) return false;
            Point3d cPoint = cArrayVtx[0];
            cArrayNewVtx.Add(cPoint);
            double dSeg = 0;
            double dLastSeg = 0;
            for (int I = 0; I < cArrayVtx.Count - 1; I++)
            {
                cPoint = cArrayVtx[I];
                Point3d cPoint1 = cArrayVtx[I + 1];
                cPoint = new Point3d(cPoint.X, cPoint.Y, 0);
                cPoint1 = new Point3d(cPoint1.X, cPoint1.Y, 0);
                // With bVertex the current vertex, flattened, is kept ahead of its segment's
                // intermediate points.
                if (bVertex) cArrayNewVtx.Add(cPoint);
                LineSegment3d cLineS = new LineSegment3d(cPoint, cPoint1);
                // Reset for every segment; the non-vertex branch below shifts it by the distance
                // carried over.
                double dRemainder = dLen;
                
                dSeg = cPoint.DistanceTo(cPoint1);

                Point3d cPointI = cPoint1;
                // With bVertex, dLastSeg stays 0, so this becomes dLen < dSeg and a segment
                // shorter than dLen gets no intermediate points. Without it, dLen - dLastSeg is
                // where the next point falls on this segment.
                if (dRemainder - dLastSeg < dSeg)
                {
                    if(!bVertex)
                    {
                        // Worked case with dLen 10, segments of 25 and 12, and bVertex false. On
                        // the first segment points go at 10 and 20, and dLastSeg becomes 5. On the
                        // second segment the first point lands 10 - 5 = 5 from its start, which is
                        // 30 along the path, and dLastSeg becomes 7.
                        cPointI = cLineS.BaryComb((dRemainder - dLastSeg)/dSeg);
                        cArrayNewVtx.Add(cPointI);
                        // After the first point at dLen - dLastSeg, the next one is one dLen
                        // further along, which this sum gives as dLen + (dLen - dLastSeg).
                        dRemainder = dRemainder + (dLen - dLastSeg);
                    }

                    // BaryComb takes a fraction of the segment, so each distance is divided by
                    // dSeg. The strict < keeps a point from landing exactly on the segment end.
                    while (dRemainder < dSeg)
                    {
                        cPointI = cLineS.BaryComb(dRemainder / dSeg);
                        cArrayNewVtx.Add(cPointI);
                        dRemainder = dRemainder + dLen;
                    }
                    if (!bVertex)
                        dLastSeg = cPointI.DistanceTo(cPoint1);
                }
                else
                {
                    if (!bVertex)
                        dLastSeg += dSeg;
                }
            }
            // The original last point closes the list, even when the last step point lies very
            // near it.
            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);
            return true;
        }

        /// <summary>
        /// Resamples along a temporary 2D polyline drawn through the vertices. Section points go
        /// every dLen along its length, and the original vertices, wrapped as MODELPOINT entries,
        /// are merged in as the walk passes them. The temporary polyline is deleted at the end.
        /// Returns false only for an empty vertex list.
        /// </summary>
        public static bool SplitPoly2DArray(double dLen, List<Point3d> cArrayVtx, out List<VelsabexPoint> cArrayNewVtx)
        {
            cArrayNewVtx = new List<VelsabexPoint>();
            if (cArrayVtx.Count == 0) return false;

            List<VelsabexPoint> cVelsabexPoints;
            // The first wrapped vertex is added here, so the later Contains test finds it and it
            // is not added a second time.
            VelsabexUtil.GetVelsabexPoints(cArrayVtx, AnpPointType.MODELPOINT, out cVelsabexPoints);
            cArrayNewVtx.Add(cVelsabexPoints[0]);

            // Drawn through COM into the drawing, so that Polyline2d distance queries are
            // available. Its elevation is forced to 0 so that the Z = 0 query points below lie in
            // its plane.
            AcadPolyline cAcadPoly = VelsabexPromptMng.DrawPolyline(cArrayVtx, "");
            cAcadPoly.Elevation = 0;

            DBObject cDbObj;
            VelsabexPromptMng.GetEntityById(new ObjectId(new IntPtr(cAcadPoly.ObjectID)), out cDbObj);
            Polyline2d cPolyModel = cDbObj as Polyline2d;

            double dAdd = dLen;
            double dLenPoly = cPolyModel.Length;
            while (true)
            {
                foreach (VelsabexPoint cVelsabexPointI in cVelsabexPoints)
                {
                    // Each pass rechecks every original vertex, and those lying before the next
                    // section distance and not yet in the output are appended ahead of that
                    // section point. Example: length 25, dLen 10 and vertices at 0, 12 and 25 give
                    // vertex 0, section 10, vertex 12, section 20, vertex 25.
                    double dL = cPolyModel.GetDistAtPoint(new Point3d(cVelsabexPointI.Point.X, cVelsabexPointI.Point.Y, 0));
                    if (dL < dAdd)
                        if (!cArrayNewVtx.Contains(cVelsabexPointI))
                            cArrayNewVtx.Add(cVelsabexPointI);
                }

                // The last pass above, with dAdd beyond the length, sweeps in the remaining
                // vertices, including the end point, before the loop is left.
                if (dAdd > dLenPoly)
                    break;

                Point3d cP = cPolyModel.GetPointAtDist(dAdd);
                cArrayNewVtx.Add(new VelsabexPoint("", cP, AnpPointType.SECTIONPOINT));
                dAdd = dAdd + dLen;
            }


            // Removes the temporary polyline, so the drawing is left as it was.
            VelsabexPromptMng.DeleteEntity(cPolyModel);

            return true;
        }

        /// <summary>
        /// Resamples along a closed in-memory 3D polyline. Here dLen is a number of parts, not a
        /// distance: the spacing becomes the total length divided by it. Besides the step points it
        /// adds section points 0.1 before and after each original vertex and 0.1 from both ends.
        /// Nothing is added to the drawing.
        /// </summary>
        public static bool SplitPoly3DArray(double dLen, List<Point3d> cArrayVtx, out List<VelsabexPoint> cArrayNewVtx)
        {
            cArrayNewVtx = new List<VelsabexPoint>();
            if (cArrayVtx.Count == 0) return false;

            Point3dCollection pPoint3dCollection = new Point3dCollection(cArrayVtx.ToArray());

            // Built closed, so its Length and the distance queries include the closing segment
            // back to the first point.
            Polyline3d cPolyModel = new Polyline3d(Poly3dType.SimplePoly, pPoint3dCollection, true);
            // Example: a loop 100 long with dLen 4 gives a step of 25, so section points go at 25,
            // 50, 75 and 100.
            dLen = cPolyModel.Length / dLen;

            List<VelsabexPoint> cVelsabexPoints;
            VelsabexUtil.GetVelsabexPoints(cArrayVtx, AnpPointType.MODELPOINT, out cVelsabexPoints);
            cArrayNewVtx.Add(cVelsabexPoints[0]);

            // A section point 0.1 along the path sits just past the starting vertex.
            Point3d cP = cPolyModel.GetPointAtDist(0.1);
            cArrayNewVtx.Add(new VelsabexPoint("", cP, AnpPointType.SECTIONPOINT));

            double dAdd = dLen;
            double dLenPoly = cPolyModel.Length;
            while (true)
            {
                foreach (VelsabexPoint cVelsabexPointI in cVelsabexPoints)
                {
                    try
                    {
                        // A vertex whose distance query throws is skipped silently by the empty
                        // catch below, and the walk goes on with the next one.
                        double dL = cPolyModel.GetDistAtPoint(cVelsabexPointI.Point);
                        if (dL < dAdd)
                            if (!cArrayNewVtx.Contains(cVelsabexPointI))
                            {
                                // Vertices closer than 0.1 to the start get no point before them,
                                // so the distance asked for never goes negative.
                                if (dL > 0.1)
                                {
                                    cP = cPolyModel.GetPointAtDist(dL - 0.1);
                                    cArrayNewVtx.Add(new VelsabexPoint("", cP, AnpPointType.SECTIONPOINT));
                                }
                                cArrayNewVtx.Add(cVelsabexPointI);
                                // The point after a vertex is left out within 1 unit of the end,
                                // so dL + 0.1 stays inside the length.
                                if (dL < cPolyModel.Length - 1)
                                {
                                    cP = cPolyModel.GetPointAtDist(dL + 0.1);
                                    cArrayNewVtx.Add(new VelsabexPoint("", cP, AnpPointType.SECTIONPOINT));
                                }
                            }   

                            
                    }
                    catch
                    { }
                }

                if (dAdd > dLenPoly)
                    break;

                cP = cPolyModel.GetPointAtDist(dAdd);
                cArrayNewVtx.Add(new VelsabexPoint("", cP, AnpPointType.SECTIONPOINT));
                dAdd = dAdd + dLen;
            }

            // A final section point 0.1 before the end of the closed path, just before it returns
            // to the start.
            cP = cPolyModel.GetPointAtDist(cPolyModel.Length - 0.1);
            cArrayNewVtx.Add(new VelsabexPoint("", cP, AnpPointType.SECTIONPOINT));


            return true;
        }

        /// <summary>
        /// Overload that alternates two spacings. The first point of each segment lies dLen2 from
        /// its start, then the gaps alternate dLen and dLen2, and nI counts across all segments so
        /// the alternation does not restart at each vertex. Points keep their 3D position, and
        /// distances are full 3D. Example: dLen 2, dLen2 5 and a first segment 12 long give points
        /// at 5 and 7; the next step would be 12, which is not &lt; 12.
        /// </summary>
        public static bool SplitPolyArray(double dLen, double dLen2, List<Point3d> cArrayVtx, bool bVertex, out List<Point3d> cArrayNewVtx)
        {
            cArrayNewVtx = new List<Point3d>();
            if (cArrayVtx.Count == 0) return false;
            Point3d cPoint = cArrayVtx[0];
            cArrayNewVtx.Add(cPoint);

            int nI = 0;
            for (int I = 0; I < cArrayVtx.Count - 1; I++)
            {
                cPoint = cArrayVtx[I];
                Point3d cPoint1 = cArrayVtx[I + 1];
                if (bVertex) cArrayNewVtx.Add(cPoint);
                LineSegment3d cLineS = new LineSegment3d(cPoint, cPoint1);
                double dDistPoints = cPoint.DistanceTo(cPoint1);
                // Restarted on every segment, unlike nI, so the first point is measured from each
                // vertex.
                double dRemainder = dLen2;
                // The strict < means a step landing exactly on the segment end adds no point
                // there.
                while (dRemainder < dDistPoints)
                {
                    Point3d cPointI = cLineS.BaryComb(dRemainder / dDistPoints);
                    cArrayNewVtx.Add(cPointI);
                    if (nI % 2 == 0) dRemainder = dRemainder + dLen;
                    else dRemainder = dRemainder + dLen2;
                    nI++;
                }
            }
            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);
            return true;
        }

        /// <summary>
        /// Resamples a lightweight polyline with the single-spacing SplitPolyArray and draws the
        /// result as a 3D polyline on csLayer; the resampled points are also returned. For a
        /// polyline with no vertices nothing is drawn and an empty list comes back.
        /// </summary>
        public static List<Point3d> DrawSplitPolyLine(Polyline cPoly, double dLen, string csLayer, bool bLayerIsHidden, bool bVertex)
        {
            List<Point3d> cArrayNewVtx;
            List<Point3d> cPointsInt = GetPoints3DFromPolyline(cPoly);
            bool bResult = SplitPolyArray(dLen, cPointsInt, bVertex, out cArrayNewVtx);
            if (bResult == false) return cArrayNewVtx;

            ArrayList cPolyLinePoints = new ArrayList();
            
            foreach (Point3d cPointI in cArrayNewVtx)
            {
                // DrawPolyline3D takes each vertex as a double[3] in an ArrayList, so the points
                // are repackaged as one new array per vertex.
                double[] pts = new double[] { cPointI.X, cPointI.Y, cPointI.Z };
                cPolyLinePoints.Add(pts);
            }

            VelsabexPromptMng.DrawPolyline3D(cPolyLinePoints, csLayer, bLayerIsHidden);
            return cArrayNewVtx;
        }
        /// <summary>
        /// Same as DrawSplitPolyLine for a 3D polyline, and also hands back the drawn COM polyline.
        /// cPolySplit stays null when there is nothing to split.
        /// </summary>
        public static List<Point3d> DrawSplit3DPolyLine(Polyline3d cPoly3D, double dLen, string csLayer, bool bLayerIsHidden, bool bVertex, out Acad3DPolyline cPolySplit)
        {
            cPolySplit = null;
            List<Point3d> cArrayNewVtx;
            List<Point3d> cPointsInt;
            // The read result is not checked; a failure shows up as an empty list, which
            // SplitPolyArray rejects.
            GetPoints3DFromPolyline3D(cPoly3D, out cPointsInt);
            bool bResult = SplitPolyArray(dLen, cPointsInt, bVertex, out cArrayNewVtx);
            if (bResult == false) return cArrayNewVtx;

            ArrayList cPolyLinePoints = new ArrayList();

            foreach (Point3d cPointI in cArrayNewVtx)
            {
                double[] pts = new double[] { cPointI.X, cPointI.Y, cPointI.Z };
                cPolyLinePoints.Add(pts);
            }

            cPolySplit = VelsabexPromptMng.DrawPolyline3D(cPolyLinePoints, csLayer, bLayerIsHidden);
            return cArrayNewVtx;
        }

        /// <summary>
        /// Turns a 3D polyline outline into a solid through COM. A region is made from it in model
        /// space and extruded by nHeight with no taper, both are put on csLayerName, and the
        /// intermediate region is then deleted.
        /// </summary>
        public static void ExtrudePolylineToSolid(Acad3DPolyline c3dPolyline, string csLayerName, double nHeight)
        {
            Document cAcDoc = Program.Document.ActiveDocument;
            using (cAcDoc.LockDocument())
            {
                AcadEntity[] RetStrEnt = new AcadEntity[1] ;
                RetStrEnt[0] = c3dPolyline as AcadEntity;

                // AddRegion takes an array of entities and returns a variant array of regions;
                // only the first region is used.
                object RetObj = Program.Document.ActiveAcadDatabase.ModelSpace.AddRegion(RetStrEnt);
                object[] pRetArray = RetObj as object[];
                AcadRegion cAcadRegion = pRetArray[0] as AcadRegion;
                cAcadRegion.Layer = csLayerName;
                // The third argument is the taper angle, and 0 gives straight sides.
                Acad3DSolid c3DSolid = Program.Document.ActiveAcadDatabase.ModelSpace.AddExtrudedSolid(cAcadRegion, nHeight, 0) ;
                c3DSolid.Layer = csLayerName;
                // The region was only an input to the extrusion; deleting it leaves just the solid
                // in the drawing.
                cAcadRegion.Delete();
            }

        }

        /// <summary>
        /// Reads the vertices of a database polyline and delegates to the list overload. An
        /// unreadable polyline gives no segments, so the result is 0 and an empty list.
        /// </summary>
        public static int GetIntersectPoints(Polyline3d cPoly, Plane cPlane, Point3d cPointLineStart, Point3d cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            cPointsIntersectList = new List<Point3d>();
            List<Point3d> cPointsInt;
            GetPoints3DFromPolyline3D(cPoly, out cPointsInt);
            return GetIntersectPoints(cPointsInt, cPlane, cPointLineStart, cPointLineEnd, out cPointsIntersectList);
        }


        /// <summary>
        /// Intersects each polyline segment with a plane and keeps a hit only when it lies both on
        /// that segment and on the limit segment cPointLineStart to cPointLineEnd, as
        /// VelsabexUtil.PointInSegment judges. Returns the index of the end vertex of the first
        /// segment with a kept hit, or 0 when none was kept, since that index is at least 1. Kept
        /// points are in polyline order.
        /// </summary>
        public static int GetIntersectPoints(List<Point3d> cPointsList, Plane cPlane, Point3d cPointLineStart, Point3d cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            Document cDoc = Program.Document.ActiveDocument;
            using (cDoc.LockDocument())
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                {
                    int nRes = 0;
                    cPointsIntersectList = new List<Point3d>();
                    int nCount = cPointsList.Count;
                    for (int I = 1; I < nCount; I++)
                    {
                        Point3d cPointStart = cPointsList[I - 1];
                        Point3d cPointEnd = cPointsList[I];
                        // Line3d is unbounded, so the plane test alone also finds hits beyond the
                        // segment ends; the second PointInSegment check trims them back.
                        Line3d cLine3DInt = new Line3d(cPointStart, cPointEnd);
                        Point3d[] cPointsRes = cPlane.IntersectWith(cLine3DInt);
                        // A segment parallel to the plane gives no points and is skipped.
                        if (cPointsRes == null || cPointsRes.Length == 0) continue;
                        foreach (Point3d cPointRes in cPointsRes)
                        {
                            if (VelsabexUtil.PointInSegment(cPointRes, cPointLineStart, cPointLineEnd) == false) continue;
                            if (VelsabexUtil.PointInSegment(cPointRes, cPointStart, cPointEnd) == false) continue;
                            cPointsIntersectList.Add(cPointRes);
                            if (nRes == 0) nRes = I;
                        }
                    }
                    return nRes;
                }
            }
        }

        /// <summary>
        /// Collects where polyline 2 crosses polyline 1 in plan. Each segment of polyline 1 is
        /// extended to a vertical plane, and polyline 2's crossings that lie within that segment
        /// are gathered, with points already listed skipped. With bGetFirstEndLastPoint, polyline
        /// 2's first and last points are also made sure to be represented. When no found point is
        /// within 0.02 of one of them in X and Y, a crossing with a vertical line through that
        /// point is added.
        /// </summary>
        public static void GetIntersectPoints(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2, bool bGetFirstEndLastPoint, out List<Point3d> cPointsIntersectList)
        {
            cPointsIntersectList = new List<Point3d>();
            if (cPointsPoly1.Count < 2 || cPointsPoly2.Count < 2) return;
            for (int I = 1; I < cPointsPoly1.Count; I++)
            {
                Point3d cPointStart = cPointsPoly1[I - 1];
                Point3d cPointEnd = cPointsPoly1[I];
                // The third point straight above the segment end makes the plane vertical through
                // the segment.
                Plane cPlane = new Plane(cPointStart, cPointEnd, new Point3d(cPointEnd.X, cPointEnd.Y, cPointEnd.Z + 100000));
                List<Point3d> cPointsInt;
                GetIntersectPoints(cPointsPoly2, cPlane, cPointStart, cPointEnd, out cPointsInt);
                foreach (Point3d cPointI in cPointsInt)
                {
                    if (!cPointsIntersectList.Contains(cPointI)) cPointsIntersectList.Add(cPointI);
                }
            }

            if (bGetFirstEndLastPoint)
            {
                Point3d cPointStart1 = cPointsPoly2[0];
                Point3d cPointEnd2 = cPointsPoly2[cPointsPoly2.Count - 1];

                bool bfd = false;
                foreach (Point3d cPointI in cPointsIntersectList)
                {
                    // The match test uses X and Y within 0.02; Z does not enter into it.
                    if (Math.Abs(cPointI.X - cPointStart1.X) < 0.02 && Math.Abs(cPointI.Y - cPointStart1.Y) < 0.02 && Math.Abs(cPointI.Y - cPointStart1.Y) < 0.02)
                    {
                        bfd = true;
                        break;
                    }
                }
                if (bfd == false)
                {
                    // Plane x = start.X: the points at Y minus and plus 1000 plus one 10 above
                    // make it vertical and parallel to the Y axis. The same 2000-long Y span is
                    // passed as the limit segment.
                    Plane cPlane2 = new Plane(new Point3d(cPointStart1.X, cPointStart1.Y - 1000, cPointStart1.Z), 
                        new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z), new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z + 10));
                    List<Point3d> cPointsInt2;
                    GetIntersectPoints(cPointsPoly1, cPlane2, new Point3d(cPointStart1.X, cPointStart1.Y - 1000, cPointStart1.Z), new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z), out cPointsInt2);
                    // Only the first crossing of polyline 1 is taken. If there is none, the roles
                    // are swapped, and polyline 1's start X is tried against polyline 2.
                    if (cPointsInt2.Count > 0)
                    {
                        cPointsIntersectList.Add(cPointsInt2[0]);
                    }
                    else
                    {
                        cPointStart1 = cPointsPoly1[0];
                        cPlane2 = new Plane(new Point3d(cPointStart1.X, cPointStart1.Y - 1000, cPointStart1.Z) ,
                            new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z), new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z + 10));
                        GetIntersectPoints(cPointsPoly2, cPlane2, new Point3d(cPointStart1.X, cPointStart1.Y - 1000, cPointStart1.Z), new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z), out cPointsInt2);
                        if (cPointsInt2.Count > 0)
                        {
                            cPointsIntersectList.Add(cPointsInt2[0]);
                        }
                    }
                }

                // The same check and fallback for polyline 2's last point, this time trying
                // polyline 1's end when nothing is found.
                bfd = false;
                foreach (Point3d cPointI in cPointsIntersectList)
                {
                    if (Math.Abs(cPointI.X - cPointEnd2.X) < 0.02 && Math.Abs(cPointI.Y - cPointEnd2.Y) < 0.02 && Math.Abs(cPointI.Y - cPointEnd2.Y) < 0.02)
                    {
                        bfd = true;
                        break;
                    }
                }
                if (bfd == false)
                {
                    Plane cPlane1 = new Plane(new Point3d(cPointEnd2.X, cPointEnd2.Y - 1000, cPointEnd2.Z), 
                        new Point3d(cPointEnd2.X, cPointEnd2.Y + 1000, cPointEnd2.Z), new Point3d(cPointEnd2.X, cPointEnd2.Y + 1000, cPointEnd2.Z + 10));
                    List<Point3d> cPointsInt1;
                    GetIntersectPoints(cPointsPoly1, cPlane1, new Point3d(cPointEnd2.X, cPointEnd2.Y - 1000, cPointEnd2.Z), new Point3d(cPointEnd2.X, cPointEnd2.Y + 1000, cPointEnd2.Z), out cPointsInt1);
                    if (cPointsInt1.Count > 0)
                    {
                        cPointsIntersectList.Add(cPointsInt1[0]);
                    }
                    else
                    {
                        cPointEnd2 = cPointsPoly1[cPointsPoly1.Count - 1];
                        cPlane1 = new Plane(new Point3d(cPointEnd2.X, cPointEnd2.Y - 1000, cPointEnd2.Z),
                            new Point3d(cPointEnd2.X, cPointEnd2.Y + 1000, cPointEnd2.Z), new Point3d(cPointEnd2.X, cPointEnd2.Y + 1000, cPointEnd2.Z + 10));
                        GetIntersectPoints(cPointsPoly2, cPlane1, new Point3d(cPointEnd2.X, cPointEnd2.Y - 1000, cPointEnd2.Z),
                            new Point3d(cPointEnd2.X, cPointEnd2.Y + 1000, cPointEnd2.Z), out cPointsInt1);
                        if (cPointsInt1.Count > 0)
                        {
                            cPointsIntersectList.Add(cPointsInt1[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds where a slope line from cPointGrad meets a ground profile. The line through
        /// cPointGrad rises 1000 in Y over 1000/tan(angle) in X, using dAngleS on the left and
        /// dAngleE on the right, with angles in radians. If the first direction finds nothing on
        /// the expected side, the mirrored slope is tried. Failing that, the slope is intersected
        /// with a vertical line through the profile's first or last point. Returns false when no
        /// point is found, or when cPointGrad lies beyond that end.
        /// </summary>
        public static bool GetGradingtPoint(List<Point3d> cPointsPolyModel, Point3d cPointGrad , bool bIsLeft,  double dAngleS, double dAngleE, out Point3d cPointOut)
        {
            cPointOut = Point3d.Origin;
            // tan(0) is 0, so a zero angle would divide by zero. Using 1e-6 instead gives a huge
            // but finite offset, which is a nearly horizontal line.
            if (dAngleS == 0) dAngleS = 0.000001;
            if (dAngleE == 0) dAngleE = 0.000001;
            if (cPointsPolyModel.Count < 2) return false;


            // Example: 45 degrees is about 0.785 radians and its tan is 1, so the offset is 1000
            // and the line rises one unit per unit across.
            double dIgrL = 1000/Math.Tan(dAngleS);
            double dIgrR = 1000/Math.Tan(dAngleE);


            double dIGr = dIgrL;
 
            if (!bIsLeft) dIGr = dIgrR;

            // The points (X + d, Y - 1000) and (X - d, Y + 1000), plus a third one 10 above, give
            // a vertical plane through cPointGrad whose trace climbs towards smaller X.
            Plane cPlane = new Plane(new Point3d(cPointGrad.X + dIGr, cPointGrad.Y - 1000, cPointGrad.Z),
                        new Point3d(cPointGrad.X - dIGr, cPointGrad.Y + 1000, cPointGrad.Z), new Point3d(cPointGrad.X - dIGr, cPointGrad.Y + 1000, cPointGrad.Z + 10));

            List<Point3d> cPointsInt;

            GetIntersectPoints(cPointsPolyModel, cPlane, new Point3d(cPointGrad.X - dIGr, cPointGrad.Y - 1000, cPointGrad.Z),
                    new Point3d(cPointGrad.X + dIGr, cPointGrad.Y + 1000, cPointGrad.Z), out cPointsInt);

            // On the left side, a hit right of cPointGrad, or no hit at all, means the first slope
            // missed. The opposite slope, built with dIgrR, is tried and kept only if its hit lies
            // at or left of cPointGrad, with both X values rounded to 2 decimals.
            if (((cPointsInt.Count > 0 && cPointsInt[0].X > cPointGrad.X) || cPointsInt.Count == 0) && bIsLeft)
            {
                
                cPlane = new Plane(new Point3d(cPointGrad.X - dIgrR, cPointGrad.Y - 1000, cPointGrad.Z),
                    new Point3d(cPointGrad.X + dIgrR, cPointGrad.Y + 1000, cPointGrad.Z), new Point3d(cPointGrad.X + dIgrR, cPointGrad.Y + 1000, cPointGrad.Z + 10));
                GetIntersectPoints(cPointsPolyModel, cPlane, new Point3d(cPointGrad.X + dIgrR, cPointGrad.Y - 1000, cPointGrad.Z),
                    new Point3d(cPointGrad.X - dIgrR, cPointGrad.Y + 1000, cPointGrad.Z), out cPointsInt);
                if (cPointsInt.Count > 0 && (Math.Round(cPointsInt[0].X, 2) <= Math.Round(cPointGrad.X, 2)))
                {
                    cPointOut = cPointsInt[0];
                    return true;
                }
            }
            else if (((cPointsInt.Count > 0 && cPointsInt[0].X < cPointGrad.X) || cPointsInt.Count == 0) && !bIsLeft)
            {
                
                // Mirror case for the right side: the retry uses dIgrL and accepts a hit at or
                // right of cPointGrad.
                cPlane = new Plane(new Point3d(cPointGrad.X - dIgrL, cPointGrad.Y - 1000, cPointGrad.Z),
                    new Point3d(cPointGrad.X + dIgrL, cPointGrad.Y + 1000, cPointGrad.Z), new Point3d(cPointGrad.X + dIgrL, cPointGrad.Y + 1000, cPointGrad.Z + 10));
                GetIntersectPoints(cPointsPolyModel, cPlane, new Point3d(cPointGrad.X - dIgrL, cPointGrad.Y - 1000, cPointGrad.Z),
                    new Point3d(cPointGrad.X + dIgrL, cPointGrad.Y + 1000, cPointGrad.Z), out cPointsInt);
                if (cPointsInt.Count > 0 && (Math.Round(cPointsInt[0].X, 2) >= Math.Round(cPointGrad.X, 2)))
                {
                    cPointOut = cPointsInt[0];
                    return true;
                }

            }
            else if (cPointsInt.Count > 0)
            {
                // The first slope's hit already lies on the expected side, so it is returned as it
                // is.
                cPointOut = cPointsInt[0];
                return true;
            }

            // No crossing has been accepted by this point. A grading point past the profile's end
            // on its own side gets no fallback intersection.
            if (bIsLeft && cPointGrad.X < cPointsPolyModel[0].X) return false;
            if (!bIsLeft && cPointGrad.X > cPointsPolyModel[cPointsPolyModel.Count - 1].X) return false;


            Point3d cPointInt = Point3d.Origin;
            Point3d cPointInt2 = Point3d.Origin;
            if (bIsLeft)
            {
                // A vertical line at Z 0, spanning 1000 above and below, through the profile's
                // first point for the left side or its last point for the right side.
                cPointInt = new Point3d(cPointsPolyModel[0].X, cPointsPolyModel[0].Y + 1000, 0);
                cPointInt2 = new Point3d(cPointsPolyModel[0].X, cPointsPolyModel[0].Y - 1000, 0);
            }
            else
            {
                cPointInt = new Point3d(cPointsPolyModel[cPointsPolyModel.Count - 1].X, cPointsPolyModel[cPointsPolyModel.Count - 1].Y + 1000, 0);
                cPointInt2 = new Point3d(cPointsPolyModel[cPointsPolyModel.Count - 1].X, cPointsPolyModel[cPointsPolyModel.Count - 1].Y - 1000, 0);
            }
            Line3d cLine3DInt = new Line3d(cPointInt, cPointInt2);

            // Which slope is used against that end line depends on whether cPointGrad lies below
            // or above the profile end. Each branch builds its slope through cPointGrad and
            // returns the intersection.
            if (bIsLeft && cPointGrad.Y < cPointsPolyModel[0].Y)
            {
                cPointInt = new Point3d(cPointGrad.X + dIgrL, cPointGrad.Y - 1000, cPointGrad.Z);
                cPointInt2 = new Point3d(cPointGrad.X - dIgrL, cPointGrad.Y + 1000, cPointGrad.Z);
                Line3d cLine3DInt1 = new Line3d(cPointInt, cPointInt2);

                // IntersectWith on two unbounded lines yields null or an empty array when they do
                // not meet, and the method then ends with false.
                Point3d[] cPoints3DInt = cLine3DInt.IntersectWith(cLine3DInt1);
                if (cPoints3DInt != null && cPoints3DInt.Length != 0)
                {
                    cPointOut = cPoints3DInt[0];
                    return true;
                }
            }
            else if (bIsLeft && cPointGrad.Y >= cPointsPolyModel[0].Y)
            {
                cPointInt = new Point3d(cPointGrad.X - dIgrR, cPointGrad.Y - 1000, cPointGrad.Z);
                cPointInt2 = new Point3d(cPointGrad.X + dIgrR, cPointGrad.Y + 1000, cPointGrad.Z);
                Line3d cLine3DInt1 = new Line3d(cPointInt, cPointInt2);

                Point3d[] cPoints3DInt = cLine3DInt.IntersectWith(cLine3DInt1);
                if (cPoints3DInt != null && cPoints3DInt.Length != 0)
                {
                    cPointOut = cPoints3DInt[0];
                    return true;
                }
            }
            else if (!bIsLeft && cPointGrad.Y >= cPointsPolyModel[cPointsPolyModel.Count - 1].Y )
            {
                cPointInt = new Point3d(cPointGrad.X + dIgrR, cPointGrad.Y - 1000, cPointGrad.Z);
                cPointInt2 = new Point3d(cPointGrad.X - dIgrR, cPointGrad.Y + 1000, cPointGrad.Z);
                Line3d cLine3DInt1 = new Line3d(cPointInt, cPointInt2);

                Point3d[] cPoints3DInt = cLine3DInt.IntersectWith(cLine3DInt1);
                if (cPoints3DInt != null && cPoints3DInt.Length != 0)
                {
                    cPointOut = cPoints3DInt[0];
                    return true;
                }
            }
            else if (!bIsLeft && cPointGrad.Y < cPointsPolyModel[cPointsPolyModel.Count - 1].Y)
            {
                cPointInt = new Point3d(cPointGrad.X - dIgrL, cPointGrad.Y - 1000, cPointGrad.Z);
                cPointInt2 = new Point3d(cPointGrad.X + dIgrL, cPointGrad.Y + 1000, cPointGrad.Z);
                Line3d cLine3DInt1 = new Line3d(cPointInt, cPointInt2);

                Point3d[] cPoints3DInt = cLine3DInt.IntersectWith(cLine3DInt1);
                if (cPoints3DInt != null && cPoints3DInt.Length != 0)
                {
                    cPointOut = cPoints3DInt[0];
                    return true;
                }
            }
       
            return false;
        }

        /// <summary>
        /// Joins polyline 2 to polyline 1 by a slope of dAngle, starting from polyline 2's first
        /// point when bIsFirst is set and from its last point otherwise. If that end already
        /// touches polyline 1, within 0.02 in X and Y, false is returned. Otherwise the slope
        /// through that end is intersected with polyline 1, and the mirrored slope is tried when
        /// the hit lies on the wrong side. A vertical line through the end is the last resort.
        /// </summary>
        public static bool GetGradingtPoint(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2, bool bIsFirst, double dAngle, out Point3d cPointOut)
        {
            cPointOut = Point3d.Origin;
            if (dAngle == 0) dAngle = 0.000001;
            List<Point3d> cPointsIntersectList = new List<Point3d>();
            if (cPointsPoly1.Count < 2 || cPointsPoly2.Count < 2) return false;
            // The same crossing collection as the list-pair GetIntersectPoints overload, used here
            // only to see whether the chosen end already lies on polyline 1.
            for (int I = 1; I < cPointsPoly1.Count; I++)
            {
                Point3d cPointStart = cPointsPoly1[I - 1];
                Point3d cPointEnd = cPointsPoly1[I];
                Plane cPlane = new Plane(cPointStart, cPointEnd, new Point3d(cPointEnd.X, cPointEnd.Y, cPointEnd.Z + 100000));
                List<Point3d> cPointsInt;
                GetIntersectPoints(cPointsPoly2, cPlane, cPointStart, cPointEnd, out cPointsInt);
                foreach (Point3d cPointI in cPointsInt)
                {
                    if (!cPointsIntersectList.Contains(cPointI)) cPointsIntersectList.Add(cPointI);
                }
            }
            
            Point3d cPointStart1 = cPointsPoly2[0];
            if (!bIsFirst) cPointStart1 = cPointsPoly2[cPointsPoly2.Count - 1];
            bool bfd = false;
            foreach (Point3d cPointI in cPointsIntersectList)
            {
                if (Math.Abs(cPointI.X - cPointStart1.X) < 0.02 && Math.Abs(cPointI.Y - cPointStart1.Y) < 0.02 && Math.Abs(cPointI.Y - cPointStart1.Y) < 0.02)
                {
                    bfd = true;
                    return false;
                }
            }

            if (bfd == false)
            {
                // Horizontal run of the slope over a rise of 1000, as in the other overload; for
                // example an angle of 0.5 rad gives 1000 / 0.546, about 1830.
                double dTan = 1000 / Math.Tan(dAngle);
                Plane cPlane2 = new Plane(new Point3d(cPointStart1.X + dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                    new Point3d(cPointStart1.X - dTan, cPointStart1.Y + 1000, cPointStart1.Z), new Point3d(cPointStart1.X - dTan, cPointStart1.Y + 1000, cPointStart1.Z + 10));
                List<Point3d> cPointsInt2;
                GetIntersectPoints(cPointsPoly1, cPlane2, new Point3d(cPointStart1.X - dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                    new Point3d(cPointStart1.X + dTan, cPointStart1.Y + 1000, cPointStart1.Z), out cPointsInt2);
                // For the first end, a hit right of polyline 2's start means the slope ran the
                // wrong way. The mirrored slope is kept only if it lands left of that start.
                if (cPointsInt2.Count > 0 && cPointsInt2[0].X > cPointsPoly2[0].X & bIsFirst)
                {
                    cPlane2 = new Plane(new Point3d(cPointStart1.X - dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                        new Point3d(cPointStart1.X + dTan, cPointStart1.Y + 1000, cPointStart1.Z), new Point3d(cPointStart1.X + dTan, cPointStart1.Y + 1000, cPointStart1.Z + 10));
                    GetIntersectPoints(cPointsPoly1, cPlane2, new Point3d(cPointStart1.X + dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                    new Point3d(cPointStart1.X - dTan, cPointStart1.Y + 1000, cPointStart1.Z), out cPointsInt2);
                    if (cPointsInt2.Count > 0 && cPointsInt2[0].X < cPointsPoly2[0].X)
                    {
                        cPointOut = cPointsInt2[0];
                        return true;
                    }
                }
                else if (cPointsInt2.Count > 0 && (cPointsInt2[0].X < cPointsPoly2[cPointsPoly2.Count - 1].X && !bIsFirst))
                {
                    // For the last end, a hit left of polyline 2's end triggers the mirrored
                    // slope, which is accepted at or right of that end. Failing that, a slope from
                    // polyline 1's first point is cast onto polyline 2.
                    cPlane2 = new Plane(new Point3d(cPointStart1.X - dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                        new Point3d(cPointStart1.X + dTan, cPointStart1.Y + 1000, cPointStart1.Z), new Point3d(cPointStart1.X + dTan, cPointStart1.Y + 1000, cPointStart1.Z + 10));
                    GetIntersectPoints(cPointsPoly1, cPlane2, new Point3d(cPointStart1.X - dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                    new Point3d(cPointStart1.X + dTan, cPointStart1.Y + 1000, cPointStart1.Z), out cPointsInt2);
                    if (cPointsInt2.Count > 0 && (cPointsInt2[0].X >= cPointsPoly2[cPointsPoly2.Count - 1].X))
                    {
                        cPointOut = cPointsInt2[0];
                        return true;
                    }
                    cPointStart1 = cPointsPoly1[0];
                    cPlane2 = new Plane(new Point3d(cPointStart1.X + dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                        new Point3d(cPointStart1.X - dTan, cPointStart1.Y + 1000, cPointStart1.Z), new Point3d(cPointStart1.X - dTan, cPointStart1.Y + 1000, cPointStart1.Z + 10));
                    GetIntersectPoints(cPointsPoly2, cPlane2, new Point3d(cPointStart1.X + dTan, cPointStart1.Y - 1000, cPointStart1.Z),
                        new Point3d(cPointStart1.X - dTan, cPointStart1.Y + 1000, cPointStart1.Z), out cPointsInt2);
                    if (cPointsInt2.Count > 0)
                    {
                        cPointOut = cPointsInt2[0];
                        return true;
                    }
                    // Restores the end point, so the vertical fallback below uses polyline 2's end
                    // and not polyline 1's start.
                    cPointStart1 = cPointsPoly2[cPointsPoly2.Count - 1];
                }
                else if (cPointsInt2.Count > 0)
                {
                    // Reached when the first slope's hit is already on the accepted side for the
                    // chosen end.
                    cPointOut = cPointsInt2[0];
                    return true;
                }
                // Last resort: a vertical plane x = end.X, crossing polyline 1 within 1000 above
                // or below in Y.
                cPlane2 = new Plane(new Point3d(cPointStart1.X, cPointStart1.Y - 1000, cPointStart1.Z),
                        new Point3d(cPointStart1.X , cPointStart1.Y + 1000, cPointStart1.Z), new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z + 10));
                GetIntersectPoints(cPointsPoly1, cPlane2, new Point3d(cPointStart1.X, cPointStart1.Y - 1000, cPointStart1.Z),
                    new Point3d(cPointStart1.X, cPointStart1.Y + 1000, cPointStart1.Z), out cPointsInt2);
                if (cPointsInt2.Count > 0)
                {
                    cPointOut = cPointsInt2[0];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Offsets a COM polyline by dDistance through its own Offset method and returns the
        /// ObjectId of the first entity created. It returns false when the document is gone, when
        /// nothing is created, or when the call throws, and an error is echoed on the command line.
        /// </summary>
        public static bool Offset(AcadPolyline cPoly, double dDistance, out ObjectId cObjIdRes)
        {
            cObjIdRes = ObjectId.Null;
            if (Program.Document.DocumentDestroyed == true) return false;
            Document cDoc = Program.Document.ActiveDocument;
            using (cDoc.LockDocument())
            {
                try
                {
                    // Offset returns a variant array of new entities. A result that is not an
                    // object[] becomes null through as and counts as failure.
                    object cObjs = cPoly.Offset(dDistance) as object[];
                    if (cObjs == null) return false;
                    object[] cObj = (object[])cObjs;
                    if (cObj.Length == 0) return false;
                    AcadEntity cAcEnt = (cObj[0] as AcadEntity);
                    // Converts the COM ObjectID value into a managed ObjectId for the same entity,
                    // the same conversion used for the temporary polylines elsewhere in this
                    // class.
                    cObjIdRes = new ObjectId(new IntPtr(cAcEnt.ObjectID));
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor cEd = Program.Document.ActiveEditor;
                    cEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Cuts out the part of a 3D polyline that lies between two plan distances (progressives)
        /// from its start. The output starts with the point at dProgrStart, then lists every vertex
        /// whose cumulative plan distance lies strictly between the two, and ends with the point at
        /// dProgrEnd. Every output point has Z = 0. Example: vertices at progressives 0, 10, 20 and
        /// 30 with a range of 5 to 25 give points at 5, 10, 20 and just short of 25.
        /// </summary>
        public static void GetPolylineFromProgressive(Polyline3d cPolyIn, double dProgrStart, double dProgrEnd, out List<Point3d> cPointsOut)
        {
            cPointsOut = new List<Point3d>();
            List<Point3d> cPoints;
            GetPoints3DFromPolyline3D(cPolyIn, out cPoints);
            // A temporary 2D polyline at elevation 0 supplies GetPointAtDist measured in plan; it
            // is deleted at the end.
            AcadPolyline cAcadTmp = VelsabexPromptMng.DrawPolyline(cPoints, "");
            cAcadTmp.Elevation = 0;
            DBObject cDbObj;
            VelsabexPromptMng.GetEntityById(new ObjectId(new IntPtr(cAcadTmp.ObjectID)), out cDbObj);
            Polyline2d cPoly2d = cDbObj as Polyline2d;

            // The end is pulled back by 0.001, so a request for the full length still asks for a
            // distance inside the curve.
            dProgrEnd = dProgrEnd - 0.001;
            Point3d cPointStart = cPoly2d.GetPointAtDist(dProgrStart);
            Point3d cPointEnd = cPoly2d.GetPointAtDist(dProgrEnd);
            cPointsOut.Add(cPointStart);
            double dPro = 0;
            Point3d cPointStart1 = cPoints[0];
            cPointStart1 = new Point3d(cPointStart1.X, cPointStart1.Y, 0);
            // The cumulative plan length is recomputed from the flattened vertices, so it matches
            // the distances used on the temporary polyline.
            for (int I = 1; I < cPoints.Count; I++)
            {
                Point3d cPointEnd1 = cPoints[I];
                cPointEnd1 = new Point3d(cPointEnd1.X, cPointEnd1.Y, 0);
                Line cLine = new Line(cPointStart1, cPointEnd1);
                dPro = dPro + cLine.Length;
                // A vertex exactly at dProgrStart is left out, because the start point already
                // stands for it. The loop stops at the first vertex at or beyond the end.
                if (dPro > dProgrStart && dPro < dProgrEnd) cPointsOut.Add(cPointEnd1);
                else if (dPro >= dProgrEnd)
                {
                    break;
                }
                cPointStart1 = cPointEnd1;
            }
            cPointsOut.Add(cPointEnd);


            // The temporary entity is removed by its id, leaving the drawing unchanged.
            VelsabexPromptMng.DeleteEntity(cPoly2d.ObjectId);
        }
        /// <summary>
        /// Converts the wrapped points to plain Point3d values and delegates to the list overload.
        /// </summary>
        public static double GetArea(List<VelsabexPoint> cVelsabexPointsPoly)
        {
            List<Point3d> cPoints;
            VelsabexUtil.GetPoints(cVelsabexPointsPoly, out cPoints);
            return GetArea(cPoints);
        }
            
    



        /// <summary>
        /// Returns the area enclosed by the points, taken as a closed 3D polyline that is never
        /// added to the drawing. Fewer than 3 points, or any exception while building or measuring
        /// it, gives 0.
        /// </summary>
        public static double GetArea(List<Point3d> cPointsPoly)
        {
            if (cPointsPoly.Count < 3)
            {
                return 0;
            }

            try
            {
                Point3dCollection pPoint3dCollection = new Point3dCollection(cPointsPoly.ToArray());

                // Built closed, so the segment back to the first point is part of the outline.
                Polyline3d cPolyModel = new Polyline3d(Poly3dType.SimplePoly, pPoint3dCollection, true);


                return cPolyModel.Area;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Inserts a point into a section list expected to be sorted by ascending X, returning a
        /// new list and leaving the input untouched. A point left of the first or right of the last
        /// goes at that end. Otherwise it is placed inside the first pair of neighbours whose X
        /// values bracket its own, ties included. Example: X values 0, 5, 10 and a new point at X 5
        /// give 0, new 5, old 5, 10.
        /// </summary>
        public static List<VelsabexPoint> AddOrderPoint(List<VelsabexPoint> cPointsSection, VelsabexPoint cPointIn)
        {
            List<VelsabexPoint> cPointsSectionOut = new List<VelsabexPoint>();
            if (cPointsSection.Count == 0) 
            { 
                cPointsSectionOut.Add(cPointIn);
                return cPointsSectionOut;
            }
            if (cPointIn.Point.X < cPointsSection[0].Point.X)
            {
                cPointsSectionOut.Add(cPointIn);
                cPointsSectionOut.AddRange(cPointsSection);
                return cPointsSectionOut;
            }
            if (cPointIn.Point.X > cPointsSection[cPointsSection.Count - 1].Point.X)
            {
                cPointsSectionOut.AddRange(cPointsSection);
                cPointsSectionOut.Add(cPointIn);
                return cPointsSectionOut;
            }

            cPointsSectionOut.Add(cPointsSection[0]);
            bool bInt = false;
            for (int I = 1; I < cPointsSection.Count; I++)
            {
                Point3d cPoint1 = cPointsSection[I - 1].Point;
                Point3d cPoint2 = cPointsSection[I].Point;
                // bInt makes sure the point goes in only once, even when several consecutive pairs
                // bracket it, as happens with repeated X values.
                if (cPoint1.X <= cPointIn.Point.X && cPoint2.X >= cPointIn.Point.X && bInt == false) 
                { 
                    cPointsSectionOut.Add(cPointIn);
                    bInt = true;
                }
                cPointsSectionOut.Add(cPointsSection[I]);
            }
            return cPointsSectionOut;
        }

        /// <summary>
        /// Same ordering rules as the VelsabexPoint overload.
        /// </summary>
        public static List<Point3d> AddOrderPoint(List<Point3d> cPointsSection, Point3d cPointIn)
        {
            // The same insertion logic on plain Point3d values; for example, inserting X 7 into 0,
            // 5, 10 gives 0, 5, 7, 10.
            List<Point3d> cPointsSectionOut = new List<Point3d>();
            if (cPointsSection.Count == 0)
            {
                cPointsSectionOut.Add(cPointIn);
                return cPointsSectionOut;
            }
            if (cPointIn.X < cPointsSection[0].X)
            {
                cPointsSectionOut.Add(cPointIn);
                cPointsSectionOut.AddRange(cPointsSection);
                return cPointsSectionOut;
            }
            if (cPointIn.X > cPointsSection[cPointsSection.Count - 1].X)
            {
                cPointsSectionOut.AddRange(cPointsSection);
                cPointsSectionOut.Add(cPointIn);
                return cPointsSectionOut;
            }

            cPointsSectionOut.Add(cPointsSection[0]);
            bool bInt = false;
            for (int I = 1; I < cPointsSection.Count; I++)
            {
                Point3d cPoint1 = cPointsSection[I - 1];
                Point3d cPoint2 = cPointsSection[I];
                if (cPoint1.X <= cPointIn.X && cPoint2.X >= cPointIn.X && bInt == false)
                {
                    cPointsSectionOut.Add(cPointIn);
                    bInt = true;
                }
                cPointsSectionOut.Add(cPointsSection[I]);
            }
            return cPointsSectionOut;
        }

        /// <summary>
        /// Turns a vertex list into consecutive VelsabexLine segments, plus a closing segment from
        /// the last point back to the first when bIsClosed is set. Fewer than 2 points gives no
        /// lines; n points give n - 1 lines, or n lines when closed.
        /// </summary>
        public static void GetLinesFromPolyline(List<Point3d> cPoints, bool bIsClosed, out List<VelsabexLine> cLinesList)
        {
            cLinesList = new List<VelsabexLine>();
            if (cPoints.Count < 2) return;
            
            int nCount = cPoints.Count;
            for (int I = 1; I < cPoints.Count; I++)
            {
                Point3d cPoint1 = cPoints[I - 1];
                Point3d cPoint2 = cPoints[I];
                VelsabexLine cLine = new VelsabexLine(cPoint1, cPoint2);
                cLinesList.Add(cLine);
            }

            if (bIsClosed) cLinesList.Add(new VelsabexLine(cPoints[nCount - 1], cPoints[0]));
        }

        /// <summary>
        /// Rebuilds a vertex list from line segments by taking their endpoints in order and
        /// skipping any point already taken. It then draws the list as a 3D polyline on csLayer
        /// with the hidden-layer flag off. For a closed outline from GetLinesFromPolyline, the
        /// closing line's end repeats the first point and is dropped, so each vertex is drawn once.
        /// </summary>
        public static void DrawPolylineFromLines(List<VelsabexLine> cLinesList, string csLayer)
        {
            List<Point3d> cPoints = new List<Point3d>();
            foreach (VelsabexLine cLine in cLinesList)
            {
                if (!cPoints.Contains(cLine.PointStart)) cPoints.Add(cLine.PointStart);
                if (!cPoints.Contains(cLine.PointEnd)) cPoints.Add(cLine.PointEnd);
            }

            VelsabexPromptMng.DrawPolyline3D(cPoints, csLayer, false);
        }

        /// <summary>
        /// Lets the user place polyline vertices interactively with PlineJig in the current UCS,
        /// then appends the jigged polyline to model space.
        /// </summary>
        public static void DrawPolyJig()
        {
            Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.
                Application.DocumentManager.MdiActiveDocument;

            Editor ed = doc.Editor;

            Matrix3d ucs = ed.CurrentUserCoordinateSystem;

            PlineJig polyJig = new PlineJig(ucs);
            bool continueJig = true;
            bool undo = false;
            do
            {
                // Each Drag returns one prompt result; an OK status adds the latest vertex and
                // keeps the loop going.
                PromptResult pr = ed.Drag(polyJig);
                // Check for addition of a vertex
                continueJig = (pr.Status == PromptStatus.OK);
                if (continueJig == true)
                {
                    // If so - copy the jig's polyline and then close
                    // (and transparently restart) the jig
                    polyJig.AddLatestVertex();
                }

                // A None status removes the last vertex and ends the loop; any other status, such
                // as a cancel, also ends it.
                undo = (pr.Status == PromptStatus.None);
                if (undo == true) 
                    polyJig.RemoveLastVertex();

                // Recomputed so that the loop continues only on an OK status.
                continueJig = (pr.Status == PromptStatus.OK) && (undo == false);

            } while (continueJig);

            // Add jigged polyline to current space if finished
            // successfully

            if (undo == true)
            {
                // The jigged polyline is written to model space only when the loop ended with a
                // None status; any other ending leaves the drawing unchanged.
                Database db = doc.Database;
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    BlockTable bt =
                        (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead, false);
                    BlockTableRecord btr =
                        (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace],
                                                       OpenMode.ForWrite, false);
                    // AppendEntity adds the entity to model space, and AddNewlyCreatedDBObject
                    // lets the transaction own it, so the commit keeps it in the drawing.
                    btr.AppendEntity(polyJig.GetEntity());
                    tr.AddNewlyCreatedDBObject(polyJig.GetEntity(), true);
                    tr.Commit();

                }
            }
        }




    }
}
