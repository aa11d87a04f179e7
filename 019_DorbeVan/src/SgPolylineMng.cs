/*
 * Static helpers for AutoCAD polylines. They read vertex lists from lightweight Polyline,
 * Polyline2d and Polyline3d objects, build or translate polylines from point lists, and resample
 * point chains at fixed or alternating spacing. They also measure horizontal length and area, test
 * point-in-polygon, and pick the smallest enclosing entity. The ObjectId overloads resolve the
 * object through SgPromptMng.GetEntityById, then dispatch on its runtime type to a type-specific
 * reader. The Polyline2d and Polyline3d readers either lock the active document and open their own
 * transaction, or use a transaction the caller passes in. On an exception they show a message box,
 * write to the editor and return false; the out list keeps whatever points were gathered before
 * the failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace DorbeVan
{
    /// <summary>
    /// All members are static and the class keeps no fields, so calls share no state beyond the
    /// active document reached through Program.Document.
    /// </summary>
    class SgPolylineMng
    {
        /// <summary>
        /// Obtém a polilinha a partir do Id
        /// </summary>
        /// <param name="cPolyId"></param>
        /// <returns></returns>
        public static bool GetPolylineFromId(ObjectId cPolyId, out Polyline cPolyLine)
        {
            // The out parameter is set first, so every early return leaves it defined as null.
            cPolyLine = null;

            // When Program.Document reports its document destroyed, the method returns false
            // before any lock or transaction is attempted.
            if (Program.Document.DocumentDestroyed)
                return false;

            // An invalid or erased id returns false without opening a transaction.
            if (!cPolyId.IsValid || cPolyId.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.Document.ActiveDocument;

            // The lock is held for the whole transaction, and both are released in reverse order
            // by the nested using blocks.
            using (DocumentLock doclock = cDoc.LockDocument())
            {
                Database db = Program.Document.ActiveDatabase;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    // The as-cast yields null for anything that is not a lightweight Polyline,
                    // including Polyline2d and Polyline3d, so those ids return false. Erased
                    // objects are not opened because the last argument is false.
                    cPolyLine = ta.GetObject(cPolyId, OpenMode.ForRead, false) as Polyline;

                    // The transaction only reads, so committing simply ends it before the type
                    // check decides the return value.
                    ta.Commit();

                    if (cPolyLine == null)
                        return false;
                    else
                        return true;
                }
            }
        }

        /// <summary>
        /// Obtém os pontos de uma polilinah a partir de um objeto Polyline
        /// </summary>
        /// <param name="cPolyLine"></param>
        /// <returns></returns>
        public static List<Point3d> GetPoints3DFromPolyline(Polyline cPolyLine)
        {
            // A null polyline gives an empty list rather than null.
            List<Point3d> cPoly2DResul = new List<Point3d>();

            if (cPolyLine == null)
                return cPoly2DResul;

            int nNumVertices = cPolyLine.NumberOfVertices;

            for (int nVtxIdx = 0; nVtxIdx < nNumVertices; ++nVtxIdx)
            {
                // Lightweight polyline vertices are 2D, so Z is taken from the polyline's
                // Elevation; vertex (5,2) at elevation 10 becomes (5,2,10). A closed polyline does
                // not get its first point repeated at the end, unlike the Polyline3d reader.
                Point2d pt = cPolyLine.GetPoint2dAt(nVtxIdx);
                cPoly2DResul.Add(new Point3d(pt.X, pt.Y, cPolyLine.Elevation));
            }

            return cPoly2DResul;
        }

        /// <summary>
        /// Obtém os pontos de uma polilinah a partir de um objeto Polyline
        /// </summary>
        /// <param name="cPolyLine"></param>
        /// <returns></returns>
        public static List<Point2d> GetPointsFromPolyline(Polyline cPolyLine)
        {
            // Same vertex walk as the 3D version but keeps only X and Y, so elevation is dropped;
            // a null polyline gives an empty list.
            List<Point2d> cPoly2DResul = new List<Point2d>();

            if (cPolyLine == null)
                return cPoly2DResul;

            int nNumVertices = cPolyLine.NumberOfVertices;

            for (int nVtxIdx = 0; nVtxIdx < nNumVertices; ++nVtxIdx)
            {
                Point2d pt = cPolyLine.GetPoint2dAt(nVtxIdx);
                cPoly2DResul.Add(pt);
            }

            return cPoly2DResul;
        }

        /// <summary>
        /// If the lookup fails, obj stays null and neither type test matches. A Polyline3d or any
        /// other type also leaves the result as an empty list.
        /// </summary>
        public static List<Point2d> GetPointsFromPolyline(ObjectId cPolyId)
        {
            List<Point2d> cPoly2DResul = new List<Point2d>();
            DBObject obj = null;
            SgPromptMng.GetEntityById(cPolyId, out obj);

            if (obj is Polyline)
            {
                cPoly2DResul = SgPolylineMng.GetPointsFromPolyline(obj as Polyline);
            }
            else if (obj is Polyline2d)
            {

                // The Polyline2d reader locks the document and opens its own transaction; its out
                // list replaces the empty one created above.
                SgPolylineMng.GetPointsFromPolyline2D(obj as Polyline2d, out cPoly2DResul);
            }

            return cPoly2DResul;
        }

        /// <summary>
        /// Returns the entity's ColorIndex for any of the three polyline types, and 0 when the id
        /// does not resolve to one of them.
        /// </summary>
        public static int GetColorIndexFromPolyline(ObjectId cPolyId)
        {
            List<Point2d> cPoly2DResul = new List<Point2d>();
            DBObject obj = null;
            SgPromptMng.GetEntityById(cPolyId, out obj);

            if (obj is Polyline)
            {
                Polyline cPoly = obj as Polyline;
                return cPoly.ColorIndex;
            }
            else if (obj is Polyline2d)
            {
                Polyline2d cPoly = obj as Polyline2d;
                return cPoly.ColorIndex;
            }
            else if (obj is Polyline3d)
            {
                Polyline3d cPoly = obj as Polyline3d;
                return cPoly.ColorIndex;
            }

            return 0;
        }

        /// <summary>
        /// Translates every point by the vector from cPointRef to cPointPlot: x' = plot.X - (ref.X
        /// - x) = x + (plot.X - ref.X). For example, ref (10,0), plot (110,50) and point (12,3)
        /// give (112,53). Z of both reference points is ignored. The new polyline has zero bulges
        /// and widths, so all segments are straight, and it is not added to any database.
        /// </summary>
        public static Polyline GetMovedPoly(List<Point2d> cPolyPoints, Point3d cPointPlot, Point3d cPointRef)
        {
            // The constructor argument is only an initial vertex capacity; vertices are still
            // added one by one at consecutive indices.
            Polyline cPolyMoved = new Polyline(cPolyPoints.Count);

            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Point2d cPoint = cPolyPoints[i];
                double dX = cPointPlot.X - (cPointRef.X - cPoint.X);
                double dY = cPointPlot.Y - (cPointRef.Y - cPoint.Y);
                cPolyMoved.AddVertexAt(i, new Point2d(dX, dY), 0.0, 0.0, 0.0);
            }

            return cPolyMoved;
        }

        /// <summary>
        /// Same translation as the overload above, but also returns the moved points as a plain
        /// list so callers can reuse them without reading the polyline back.
        /// </summary>
        public static Polyline GetMovedPoly(List<Point2d> cPolyPoints, Point3d cPointPlot, Point3d cPointRef, out List<Point2d> cPolyPointsOut)
        {
            cPolyPointsOut = new List<Point2d>();
            Polyline cPolyMoved = new Polyline(cPolyPoints.Count);

            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Point2d cPoint = cPolyPoints[i];
                double dX = cPointPlot.X - (cPointRef.X - cPoint.X);
                double dY = cPointPlot.Y - (cPointRef.Y - cPoint.Y);
                cPolyMoved.AddVertexAt(i, new Point2d(dX, dY), 0.0, 0.0, 0.0);

                cPolyPointsOut.Add(new Point2d(dX, dY));
            }

            return cPolyMoved;
        }

        /// <summary>
        /// Builds an open, straight-segment polyline that is not yet in any database; an empty list
        /// gives a polyline with no vertices.
        /// </summary>
        public static Polyline GetPolyline(List<Point2d> cPolyPoints)
        {
            Polyline cPolyMoved = new Polyline(cPolyPoints.Count);
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Point2d cPoint = cPolyPoints[i];
                cPolyMoved.AddVertexAt(i, cPoint, 0.0, 0.0, 0.0);
            }

            return cPolyMoved;
        }

        #region POLYLINE 2D Y 3D
        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPolyId">Poly selecionada</param>
        /// <returns></returns>
        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId)
        {
            List<Point3d> cPoly3Dresult = new List<Point3d>();

            // A null, invalid or erased id returns an empty list without looking the entity up.
            if (cPolyId == ObjectId.Null || !cPolyId.IsValid || cPolyId.IsErased)
                return cPoly3Dresult;

            DBObject obj = null;

            // GetEntityById reports success through its return value; on failure the empty list is
            // returned.
            bool bRes = SgPromptMng.GetEntityById(cPolyId, out obj);

            if (!bRes)
                return cPoly3Dresult;

            // Other entity types leave the empty list. Only the Polyline3d reader appends the
            // first point again for closed polylines, so a closed shape yields one more point here
            // when it is a Polyline3d.
            if (obj is Polyline)
            {
                cPoly3Dresult = GetPoints3DFromPolyline(obj as Polyline);
            }
            else if (obj is Polyline2d)
            {
                GetPoints3DFromPolyline2D(obj as Polyline2d, out cPoly3Dresult);
            }
            else if (obj is Polyline3d)
            {
                GetPoints3DFromPolyline3D(obj as Polyline3d, out cPoly3Dresult);
            }

            return cPoly3Dresult;
        }

        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPolyId">Poly selecionada</param>
        /// <returns></returns>
        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId, out bool bIsClosed)
        {
            bIsClosed = false;
            List<Point3d> cPoly3Dresult = new List<Point3d>();

            DBObject obj = null;

            bool bRes = SgPromptMng.GetEntityById(cPolyId, out obj);

            if (!bRes)
                return cPoly3Dresult;

            if (obj is Polyline)
            {
                Polyline cPolyLine = obj as Polyline;
                bIsClosed = cPolyLine.Closed;
                cPoly3Dresult = GetPoints3DFromPolyline(cPolyLine);
            }
            else if (obj is Polyline2d)
            {
                Polyline2d cPolyLine = obj as Polyline2d;
                bIsClosed = cPolyLine.Closed;
                GetPoints3DFromPolyline2D(cPolyLine, out cPoly3Dresult);
            }
            else if (obj is Polyline3d)
            {
                Polyline3d cPolyLine = obj as Polyline3d;
                bIsClosed = cPolyLine.Closed;
                GetPoints3DFromPolyline3D(cPolyLine, out cPoly3Dresult);
            }

            return cPoly3Dresult;
        }

        /// <summary>
        /// A null entity or any non-polyline type fails every is-test and yields false.
        /// </summary>
        public static bool IsPolylineClosed(Entity cPolyEnt)
        {
            if (cPolyEnt is Polyline)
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

            return false;
        }

        /// <summary>
        /// Returns a new list with each point's Z set to 0; the input list is left unchanged.
        /// </summary>
        public static List<Point3d> GetPoints3DNoElevation(List<Point3d> cPointsIn)
        {
            List<Point3d> cPointsOut = new List<Point3d>();

            foreach (Point3d vtx in cPointsIn)
            {
                cPointsOut.Add(new Point3d(vtx.X, vtx.Y, 0.0));
            }

            return cPointsOut;
        }

        /// <summary>
        /// Builds a new SimplePoly Polyline3d from the flattened vertices with the same Closed
        /// flag. The result is not database-resident, and a null input is returned as is.
        /// </summary>
        public static Polyline3d GetPoly3dNoElevation(Polyline3d cPoly3d)
        {
            if (cPoly3d != null)
            {
                List<Point3d> cPointsIn;
                // This reader locks the document and opens its own transaction, so the input must
                // still be a valid, non-erased database object or the list stays empty.
                GetPoints3DFromPolyline3D(cPoly3d, out cPointsIn);
                cPointsIn = GetPoints3DNoElevation(cPointsIn);

                Point3dCollection cPoints3Dcollection = new Point3dCollection(cPointsIn.ToArray());
                cPoly3d = new Polyline3d(Poly3dType.SimplePoly, cPoints3Dcollection, cPoly3d.Closed);
            }

            return cPoly3d;
        }

        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPoly3D">Poly selecionada</param>
        /// <returns></returns>
        public static bool GetPointsFrom3DPolyLine(Polyline3d cPoly3D, out ArrayList cPolyLinePoints)
        {
            cPolyLinePoints = new ArrayList();

            if (Program.Document.DocumentDestroyed)
                return false;

            if (!cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.Document.ActiveDocument;

            using (DocumentLock doclock = cDoc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Enumerating a Polyline3d yields the ObjectIds of its vertex
                        // sub-entities; each one is opened through the transaction, and anything
                        // that is not a PolylineVertex3d is skipped.
                        foreach (ObjectId id in cPoly3D)
                        {
                            // A new array is made for each vertex so the entries in the ArrayList
                            // do not share storage.
                            double[] coordinates = new double[3];

                            PolylineVertex3d ent = ta.GetObject(id, OpenMode.ForRead) as PolylineVertex3d;

                            if (ent != null)
                            {
                                coordinates[0] = ent.Position.X;
                                coordinates[1] = ent.Position.Y;
                                coordinates[2] = ent.Position.Z;

                                cPolyLinePoints.Add(coordinates);
                            }
                        }

                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception e)
                    {
                        // The read-only transaction is committed to end it. The error is then
                        // shown in a message box and written to the editor, and the method returns
                        // false.
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + e.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPoly3D">Poly selecionada</param>
        /// <returns></returns>
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, out List<Point3d> cPolyLinePoints)
        {
            // The first point is appended again at the end of closed polylines, so consecutive
            // pairs also cover the closing segment. A closed square with 4 vertices yields 5
            // points.
            cPolyLinePoints = new List<Point3d>();

            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly3D == null || !cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.Document.ActiveDocument;

            using (DocumentLock doclock = cDoc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        int nIdx = 0;

                        foreach (ObjectId id in cPoly3D)
                        {
                            PolylineVertex3d ent = ta.GetObject(id, OpenMode.ForRead) as PolylineVertex3d;

                            if (ent != null)
                            {
                                Point3d cCurrentPoint = new Point3d(ent.Position.X, ent.Position.Y, ent.Position.Z);
                                cPolyLinePoints.Add(cCurrentPoint);
                                nIdx++;
                            }
                        }

                        // Done only when at least one vertex was read, so indexing the first
                        // element cannot fail.
                        if (cPoly3D.Closed && cPolyLinePoints.Count > 0)
                        {
                            cPolyLinePoints.Add(cPolyLinePoints[0]);
                        }

                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception e)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + e.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPoly3D">Poly selecionada</param>
        /// <returns></returns>
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, Transaction ta, out List<Point3d> cPolyLinePoints)
        {
            // Runs inside the caller's transaction: it takes no document lock and does not commit,
            // so the caller controls both. Unlike the self-contained overload, it does not append
            // the first point for closed polylines.
            cPolyLinePoints = new List<Point3d>();

            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly3D == null || !cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
                return false;

            try
            {
                foreach (ObjectId id in cPoly3D)
                {
                    PolylineVertex3d ent = ta.GetObject(id, OpenMode.ForRead) as PolylineVertex3d;

                    if (ent != null)
                    {
                        Point3d cCurrentPoint = new Point3d(ent.Position.X, ent.Position.Y, ent.Position.Z);
                        cPolyLinePoints.Add(cCurrentPoint);
                    }
                }

                return true;
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
                Autodesk.AutoCAD.EditorInput.Editor ed = Program.Document.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPoly2D">Poly selecionada</param>
        /// <returns></returns>
        public static bool GetPointsFromPolyline2D(Polyline2d cPoly2D, out List<Point2d> cPolyLinePoints)
        {
            // Reads the Vertex2d sub-entities of a Polyline2d into 2D points, dropping any Z; the
            // transaction handling and error reporting match the Polyline3d reader.
            cPolyLinePoints = new List<Point2d>();

            if (Program.Document.DocumentDestroyed)
                return false;

            if (!cPoly2D.ObjectId.IsValid || cPoly2D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.Document.ActiveDocument;

            using (DocumentLock doclock = cDoc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId id in cPoly2D)
                        {
                            Vertex2d ent = ta.GetObject(id, OpenMode.ForRead) as Vertex2d;

                            if (ent != null)
                            {
                                Point2d cCurrentPoint = new Point2d(ent.Position.X, ent.Position.Y);
                                cPolyLinePoints.Add(cCurrentPoint);
                            }
                        }

                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception e)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + e.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal length: the sum of XY distances between consecutive points, with Z ignored.
        /// For points (0,0,0) and (3,4,10) the result is 5. A closed polyline includes its closing
        /// segment because the reader repeats the first point. The temporary Line objects are only
        /// used to measure and are never added to a database.
        /// </summary>
        public static double GetPolylineLenghtH(Polyline3d cPoly)
        {
            List<Point3d> cPoints;
            GetPoints3DFromPolyline3D(cPoly, out cPoints);

            double dLenH = 0.0;

            for (int i = 1; i < cPoints.Count; i++)
            {
                Point3d cPt1 = cPoints[i - 1];
                Point3d cPt2 = cPoints[i];

                Line cLine = new Line(new Point3d(cPt1.X, cPt1.Y, 0.0), new Point3d(cPt2.X, cPt2.Y, 0.0));

                dLenH = dLenH + cLine.Length;
            }

            return dLenH;
        }

        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPoly2D">Poly selecionada</param>
        /// <returns></returns>
        public static bool GetPoints3DFromPolyline2D(Polyline2d cPoly2D, out List<Point3d> cPolyLinePoints)
        {
            // Converts Polyline2d vertices to 3D points whose Z is the polyline's Elevation,
            // inside its own lock and transaction. The first point is not repeated for closed
            // polylines.
            cPolyLinePoints = new List<Point3d>();

            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly2D == null || !cPoly2D.ObjectId.IsValid || cPoly2D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.Document.ActiveDocument;

            using (DocumentLock doclock = cDoc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId id in cPoly2D)
                        {
                            Vertex2d ent = ta.GetObject(id, OpenMode.ForRead) as Vertex2d;

                            if (ent != null)
                            {
                                Point3d cCurrentPoint = new Point3d(ent.Position.X, ent.Position.Y, cPoly2D.Elevation);
                                cPolyLinePoints.Add(cCurrentPoint);
                            }
                        }

                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception e)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + e.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Obtém a lista de pontos da polilinha selecionada
        /// </summary>
        /// <param name="cPoly2D">Poly selecionada</param>
        /// <returns></returns>
        public static bool GetPoints3DFromPolyline2D(Polyline2d cPoly2D, Transaction ta, out List<Point3d> cPolyLinePoints)
        {
            // Transaction-supplied variant of the Polyline2d reader: no lock and no commit, so it
            // must be called while the caller's transaction is active.
            cPolyLinePoints = new List<Point3d>();

            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly2D == null || !cPoly2D.ObjectId.IsValid || cPoly2D.IsErased)
                return false;

            try
            {

                foreach (ObjectId id in cPoly2D)
                {
                    Vertex2d ent = ta.GetObject(id, OpenMode.ForRead) as Vertex2d;

                    if (ent != null)
                    {
                        Point3d cCurrentPoint = new Point3d(ent.Position.X, ent.Position.Y, cPoly2D.Elevation);
                        cPolyLinePoints.Add(cCurrentPoint);
                    }
                }

                return true;
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
                Autodesk.AutoCAD.EditorInput.Editor ed = Program.Document.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + e.ToString());
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Resamples a point chain every dLen along its length. With bVertex true, each original
        /// vertex is kept and cuts restart from each segment start, at dLen, 2*dLen and so on. With
        /// bVertex false, only the cuts plus the first and last points are kept, and leftover
        /// distance carries across vertices. Example with dLen 10 and segments of 25 then 12: cuts
        /// fall at 10 and 20 in the first segment, carry 5, and the next cut is 5 into the second
        /// segment, leaving 7 carried. An empty input returns false.
        /// </summary>
        public static bool SplitPolyArray(double dLen, List<Point3d> cArrayVtx, bool bVertex, out List<Point3d> cArrayNewVtx)
        {
            cArrayNewVtx = new List<Point3d>();

            if (cArrayVtx.Count == 0)
                return false;

            Point3d cPoint = cArrayVtx[0];
            cArrayNewVtx.Add(cPoint);
            double dLenCurr = 0.0;
            double dLenPointCut = 0.0;

            for (int i = 0; i < cArrayVtx.Count - 1; i++)
            {
                cPoint = cArrayVtx[i];
                Point3d cPointNext = cArrayVtx[i + 1];

                // Measurement is done on points flattened to Z 0, so cut points and kept
                // intermediate vertices have Z 0; the final point added after the loop keeps its
                // original Z.
                cPoint = new Point3d(cPoint.X, cPoint.Y, 0.0);
                cPointNext = new Point3d(cPointNext.X, cPointNext.Y, 0.0);

                if (bVertex)
                    cArrayNewVtx.Add(cPoint);

                LineSegment3d cLine = new LineSegment3d(cPoint, cPointNext);
                double dLenCut = dLen;

                // dLenCurr is the length of the current segment; what was covered on earlier
                // segments since the last cut is carried in dLenPointCut.
                dLenCurr = cPoint.DistanceTo(cPointNext);

                Point3d cOldPoint = cPointNext;

                // A cut falls inside this segment only when the part of dLen still to cover is
                // shorter than the segment length.
                if (dLenCut - dLenPointCut < dLenCurr)
                {
                    if (!bVertex)
                    {
                        // BaryComb takes a fraction of the segment. For example, 3 left over out
                        // of a segment length of 10 puts the point at 0.3 along the line.
                        cOldPoint = cLine.BaryComb((dLenCut - dLenPointCut) / dLenCurr);
                        cArrayNewVtx.Add(cOldPoint);
                        // Moves the cut position to where the next cut falls along this segment.
                        // In the example above, 10 + (10 - 0) gives 20.
                        dLenCut = dLenCut + (dLen - dLenPointCut);
                    }

                    // Adds every further cut that still falls before the segment's end.
                    while (dLenCut < dLenCurr)
                    {
                        cOldPoint = cLine.BaryComb(dLenCut / dLenCurr);
                        cArrayNewVtx.Add(cOldPoint);
                        dLenCut = dLenCut + dLen;
                    }

                    // Distance from the last cut to the segment end is carried to the next
                    // segment. In the example this is 25 - 20 = 5.
                    if (!bVertex)
                        dLenPointCut = cOldPoint.DistanceTo(cPointNext);
                }
                else
                {
                    // No cut was made here, so the whole segment is carried over.
                    if (!bVertex)
                        dLenPointCut += dLenCurr;
                }
            }

            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);
            return true;
        }

        /// <summary>
        /// Resamples with alternating spacing: in each segment the first cut is at dLen2 from the
        /// segment start, and later cuts alternate between adding dLen and dLen2. The counter runs
        /// across all segments. For example, with dLen 3, dLen2 1, a segment of length 10 and a
        /// counter starting at 0, cuts fall at 1, 4, 5, 8 and 9. Points keep their Z, since
        /// segments are not flattened here.
        /// </summary>
        public static bool SplitPolyArray(double dLen, double dLen2, List<Point3d> cArrayVtx, bool bVertex, out List<Point3d> cArrayNewVtx)
        {
            cArrayNewVtx = new List<Point3d>();

            if (cArrayVtx.Count == 0)
                return false;

            Point3d cPoint = cArrayVtx[0];
            cArrayNewVtx.Add(cPoint);
            int nNumSegmentos = 0;

            for (int i = 0; i < cArrayVtx.Count - 1; i++)
            {
                cPoint = cArrayVtx[i];
                Point3d cPointNext = cArrayVtx[i + 1];

                if (bVertex)
                    cArrayNewVtx.Add(cPoint);

                LineSegment3d cLine = new LineSegment3d(cPoint, cPointNext);

                double dDistSegment = cPoint.DistanceTo(cPointNext);
                double dLenCut = dLen2;

                while (dLenCut < dDistSegment)
                {
                    Point3d cPointCut = cLine.BaryComb(dLenCut / dDistSegment);
                    cArrayNewVtx.Add(cPointCut);

                    if (nNumSegmentos % 2 == 0)
                        dLenCut = dLenCut + dLen;
                    else
                        dLenCut = dLenCut + dLen2;

                    nNumSegmentos++;
                }
            }

            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);
            return true;
        }

        /// <summary>
        /// Uses the COM model space: it makes a region from the 3D polyline, puts the first region
        /// on the layer, and extrudes it by nHeight with taper angle 0 into a solid on the same
        /// layer. The temporary region is then deleted, while the source polyline stays in the
        /// drawing.
        /// </summary>
        public static void ExtrudePolylineToSolid(Acad3DPolyline c3dPolyline, string csLayerName, double nHeight)
        {
            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.Document.ActiveDocument;

            using (DocumentLock doclock = cDoc.LockDocument())
            {
                AcadEntity[] acEntities = new AcadEntity[1];
                acEntities[0] = c3dPolyline as AcadEntity;

                object rEnts = Program.Document.ActiveAcadDatabase.ModelSpace.AddRegion(acEntities);

                object[] rEntsArray = rEnts as object[];
                // Only the first region returned by AddRegion is extruded; any further regions are
                // left as they are.
                AcadRegion regions = rEntsArray[0] as AcadRegion;
                regions.Layer = csLayerName;

                Acad3DSolid cSolid = Program.Document.ActiveAcadDatabase.ModelSpace.AddExtrudedSolid(regions, nHeight, 0.0);
                cSolid.Layer = csLayerName;

                regions.Delete();
            }
        }

        /// <summary>
        /// Offsets through the COM polyline's own Offset method and returns the first resulting
        /// entity as a managed ObjectId. If Offset returns nothing, the result is false with
        /// ObjectId.Null. Exceptions are written to the editor only, without a message box.
        /// </summary>
        public static bool Offset(AcadPolyline cPoly, double dDistance, out ObjectId cObjIdRes)
        {
            cObjIdRes = ObjectId.Null;

            if (Program.Document.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.Document.ActiveDocument;

            using (DocumentLock doclock = cDoc.LockDocument())
            {
                try
                {
                    object[] oArrayOffPoly = cPoly.Offset(dDistance) as object[];

                    if (oArrayOffPoly == null || oArrayOffPoly.Length == 0)
                        return false;

                    AcadEntity cPolyRes = oArrayOffPoly[0] as AcadEntity;
                    // The COM ObjectID value is wrapped in an IntPtr to build the managed ObjectId
                    // for the same object.
                    cObjIdRes = new ObjectId(new IntPtr(cPolyRes.ObjectID));

                    return true;
                }
                catch (System.Exception e)
                {
                    Autodesk.AutoCAD.EditorInput.Editor ed = Program.Document.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + e.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Retorna a area de uma poly
        /// </summary>
        /// <param name="cPointsPoly"></param>
        /// <returns></returns>
        public static double GetArea(List<Point3d> cPointsPoly)
        {
            // Fewer than 3 points cannot enclose an area, so the method returns 0. Otherwise a
            // temporary closed Polyline3d is built in memory and its Area is read; any exception
            // during construction or reading Area also yields 0.
            if (cPointsPoly.Count < 3)
                return 0.0;

            try
            {
                Point3dCollection cPoints3Dcollection = new Point3dCollection(cPointsPoly.ToArray());
                Polyline3d cPoly3d = new Polyline3d(Poly3dType.SimplePoly, cPoints3Dcollection, true);
                return cPoly3d.Area;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Ordena função do X
        /// </summary>
        /// <param name="cPointsSection"></param>
        public static List<Point3d> AddOrderPoint(List<Point3d> cPointsSection, Point3d cPointIn)
        {
            List<Point3d> cPointsOut = new List<Point3d>();

            if (cPointsSection.Count == 0)
            {
                cPointsOut.Add(cPointIn);
                return cPointsOut;
            }

            if (cPointIn.X < cPointsSection[0].X)
            {
                cPointsOut.Add(cPointIn);
                cPointsOut.AddRange(cPointsSection);
                return cPointsOut;
            }
            else if (cPointIn.X > cPointsSection[cPointsSection.Count - 1].X)
            {
                cPointsOut.AddRange(cPointsSection);
                cPointsOut.Add(cPointIn);
                return cPointsOut;
            }

            cPointsOut.Add(cPointsSection[0]);

            bool bInsert = false;

            for (int i = 1; i < cPointsSection.Count; i++)
            {
                Point3d cPointA = cPointsSection[i - 1];
                Point3d cPointB = cPointsSection[i];

                // bInsert stops the point from being added again when several neighbouring pairs
                // also bracket its X, as with repeated X values.
                if (cPointA.X <= cPointIn.X && cPointB.X >= cPointIn.X && !bInsert)
                {
                    cPointsOut.Add(cPointIn);
                    bInsert = true;
                }

                cPointsOut.Add(cPointsSection[i]);
            }

            return cPointsOut;
        }

        /// <summary>
        /// Returns the points where the polyline and the line intersect, counting only points that
        /// lie on both, as Intersect.OnBothOperands requires. The result is an empty collection
        /// when they do not meet, and null when the id does not resolve to one of the three
        /// polyline types.
        /// </summary>
        public static Point3dCollection IntersectWith(ObjectId cPolyId, Line cLineConfr)
        {
            DBObject obj = null;

            SgPromptMng.GetEntityById(cPolyId, out obj);

            if (obj is Polyline)
            {
                Polyline cPoly = obj as Polyline;
                if (cPoly != null)
                {
                    Point3dCollection cIntersectRes = new Point3dCollection();

                    // IntPtr.Zero is passed for both graphics-system markers, so the whole
                    // entities are tested rather than subentities.
                    cPoly.IntersectWith(cLineConfr, Intersect.OnBothOperands,
                        cIntersectRes,
                        IntPtr.Zero, IntPtr.Zero);

                    return cIntersectRes;
                }
            }
            else if (obj is Polyline2d)
            {
                Polyline2d cPoly = obj as Polyline2d;
                if (cPoly != null)
                {
                    Point3dCollection cIntersectRes = new Point3dCollection();

                    cPoly.IntersectWith(cLineConfr, Intersect.OnBothOperands,
                        cIntersectRes,
                        IntPtr.Zero, IntPtr.Zero);

                    return cIntersectRes;
                }
            }
            else if (obj is Polyline3d)
            {
                Polyline3d cPoly = obj as Polyline3d;
                if (cPoly != null)
                {
                    Point3dCollection cIntersectRes = new Point3dCollection();

                    cPoly.IntersectWith(cLineConfr, Intersect.OnBothOperands,
                        cIntersectRes,
                        IntPtr.Zero, IntPtr.Zero);

                    return cIntersectRes;
                }
            }

            return null;
        }


        /// <summary>
        /// Determines if a given point is inside a polygon. The polygon does not
        /// need to be convex.
        /// </summary>
        /// <param name="p">The close point.</param>
        /// <param name="vertices">The list of vertices.</param>
        /// <returns>True if the point is in the polygon.</returns>
        public static bool PointInPolygon(Point3d p, List<Point3d> vertices)
        {
            if (vertices.Count == 0)
                return false;

            int counter = 0;
            double xinters;

            int N = vertices.Count;
            Point3d p2 = vertices[0];

            for (int i = 1; i <= N; i++)
            {
                Point3d p1 = vertices[i % N];

                // The half-open test (above the lower Y, at most the upper Y) makes a vertex
                // shared by two edges count for only one of them.
                if (p.Y > Math.Min(p1.Y, p2.Y))
                {
                    if (p.Y <= Math.Max(p1.Y, p2.Y))
                    {
                        if (p.X <= Math.Max(p1.X, p2.X))
                        {
                            // Horizontal edges are skipped; this also keeps the division below
                            // from dividing by zero.
                            if (p1.Y != p2.Y)
                            {
                                xinters = (p.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;
                                // For a vertical edge xinters equals its X, which p.X <= max
                                // already confirmed, so the crossing is counted directly.
                                if (p1.X == p2.X || p.X <= xinters)
                                {
                                    counter++;
                                }
                            }
                        }
                    }
                }

                // Only X and Y of the previous vertex are used, so dropping its Z has no effect.
                p2 = new Point3d(p1.X, p1.Y, 0.0);
            }

            if (counter % 2 == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Among the entities whose m_cPoints contain the point, it picks the one with the smallest
        /// GetArea. -1 marks that no match has been found yet, and on a tie the earlier entity is
        /// kept because the comparison is strict. With no match, the out value is a new SgEntity
        /// and the result is false.
        /// </summary>
        public static bool GetPolyByPoint(List<SgEntity> cEntities, Point3d cPoint, out SgEntity cEntity)
        {
            cEntity = new SgEntity();
            double dAreaMin = -1.00;
            double dArea = 0.00;

            foreach (SgEntity cEnt in cEntities)
            {
                if (SgPolylineMng.PointInPolygon(cPoint, cEnt.m_cPoints))
                {
                    dArea = cEnt.GetArea();

                    if (dAreaMin == -1.00 || dAreaMin > dArea)
                    {
                        dAreaMin = dArea;
                        cEntity = cEnt;
                    }
                }
            }

            if (dAreaMin > -1.00)
                return true;

            return false;
        }
    }


}
