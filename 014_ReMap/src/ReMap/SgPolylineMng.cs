/*
 * Reads vertex lists out of AutoCAD polylines, 2D and 3D polylines, faces and hatches, and works
 * on them: it builds or shifts unsaved polylines, splits vertex chains into evenly spaced points,
 * measures plan length and area, and finds which contour holds a point. Lookups by ObjectId go
 * through SgPromptMng.GetEntityById and then branch on the entity type to a per-type reader. Most
 * readers lock Program.Document.ActiveDocument and open their own read transaction, while the
 * overloads that take a Transaction read through the caller's. All methods share the active
 * document, database, editor and DocumentDestroyed flag exposed by Program.Document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Xml.Linq;

using Autodesk.AutoCAD;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.EditorInput;
using Acad = Autodesk.AutoCAD.Interop.AcadApplication;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using acad = Autodesk.AutoCAD;

namespace ReMap
{
    /// <summary>
    /// Stateless helper class of static methods. Vertex readers report failure by returning false
    /// or an empty list, and show unexpected exceptions both in a message box and on the editor
    /// command line.
    /// </summary>
    internal class SgPolylineMng
    {

        #region  ПОЛИЛИНИЯ
        //обновление объекта
        public static bool GetPolylineFromId(ObjectId cPolyId, out Polyline cPolyLine)
        {
            // The out value is null on every false return. The method returns false without
            // opening anything when the document is gone or the id is invalid or erased. It also
            // returns false when the object is not a lightweight Polyline, because the as-cast on
            // the clone then yields null.
            cPolyLine = null;

            if (Program.Document.DocumentDestroyed)
                return false;
            if (!(cPolyId.IsValid) || cPolyId.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.Document.ActiveDocument;
            // The document lock is held around the transaction, so the read is allowed even when
            // the caller has not already locked the document.
            using (doc.LockDocument()) 
            {
                Database db = Program.Document.ActiveDatabase;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                { 
                    // A copy, not in the drawing, so it can still be read once the transaction is closed.
                    cPolyLine = tr.GetObject(cPolyId, OpenMode.ForRead).Clone() as Polyline;
                    // The read-only transaction is committed before the type check, so it closes
                    // the same way whether or not the clone turned out to be a Polyline.
                    tr.Commit();
                    if (cPolyLine == null)
                        return false;
                    return true;
                }

            }
        }

        public static List<Point3d> GetPoints3DFromPolyline(Polyline cPolyLine)
        {
            // Each 2D vertex is lifted to 3D with the polyline's single Elevation as Z, and arc
            // bulges are ignored. For example, vertices (0,0) and (10,0) at elevation 5 give
            // (0,0,5) and (10,0,5). A closed polyline does not get its first vertex repeated at
            // the end here. A null polyline gives an empty list.
            List<Point3d> cRes = new List<Point3d>();

            if (cPolyLine == null)
                return cRes;
            int nCnt = cPolyLine.NumberOfVertices;
            for (int i = 0; i < nCnt; i++)
            {
                Point2d cPt = cPolyLine.GetPoint2dAt(i);
                cRes.Add(new Point3d(cPt.X, cPt.Y, cPolyLine.Elevation));
            }
            return cRes;
        }

        public static List<Point2d> GetPointsFromPolyline(Polyline cPolyLine)
        {
            // Returns the raw vertex coordinates as GetPoint2dAt gives them, with no elevation and
            // no bulges. A null polyline gives an empty list.
            List<Point2d> cRes = new List<Point2d>();

            if (cPolyLine == null)
                return cRes;
            int nCnt = cPolyLine.NumberOfVertices;
            for (int i = 0; i < nCnt; i++)
            {
                Point2d cPt = cPolyLine.GetPoint2dAt(i);
                cRes.Add(cPt);
            }
            return cRes;
        }

        public static List<Point2d> GetPointsFromPolyline(ObjectId cPolyId)
        {
            // The result of GetEntityById is not checked. A failed lookup, a Polyline3d or any
            // other entity type falls through both type tests and returns the empty list.
            List<Point2d> cRes = new List<Point2d>();

            DBObject cEntity;
            SgPromptMng.GetEntityById(cPolyId, out cEntity);

            if (cEntity is Polyline)
            {
                cRes = GetPointsFromPolyline(cEntity as Polyline);
            }
            else if (cEntity is Polyline2d)
            {
                // This branch opens its own locked transaction inside GetPointsFromPolyline2D. Its
                // bool result is dropped, so a failed read returns whatever points were collected
                // before the failure.
                GetPointsFromPolyline2D(cEntity as Polyline2d, out cRes);
            }

            return cRes;
        }

        public static int GetColorIndexFromPolyline(ObjectId cPolyId)
        {
            List<Point2d> cRes = new List<Point2d>();

            DBObject cEntity;
            SgPromptMng.GetEntityById(cPolyId, out cEntity);

            // The three polyline kinds are separate types, each read through its own cast. Any
            // other entity, or a failed lookup that leaves cEntity null, falls through to the 0
            // returned at the end.
            if (cEntity is Polyline)
            {
                Polyline cPoly = cEntity as Polyline;
                return cPoly.ColorIndex;
            }
            else if (cEntity is Polyline2d)
            {
                Polyline2d cPoly = cEntity as Polyline2d;
                return cPoly.ColorIndex;
            }
            else if (cEntity is Polyline3d)
            {
                Polyline3d cPoly = cEntity as Polyline3d;
                return cPoly.ColorIndex;
            }

            return 0;
        }

        //сдвинуть полилинию
        public static Polyline GetMovedPoly(List<Point2d> cPolyPoints, Point3d cPointPlot, Point3d cPointRef)
        {
            // Translates every point by the vector cPointPlot minus cPointRef, with Z ignored. For
            // example, Ref (10,10), Plot (100,50) and point (12,15) give dx2 = 100 - (10 - 12) =
            // 102 and dy2 = 50 - (10 - 15) = 55, a shift of (90,40). The returned Polyline has
            // zero bulges and widths and is not added to any database, so the caller must append
            // it and dispose of it.
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            for (int j = 0; j < cPolyPoints.Count; j++)
            {
                Point2d cPt = cPolyPoints[j];

                double dx2 = cPointPlot.X - (cPointRef.X - cPt.X);
                double dy2 = cPointPlot.Y - (cPointRef.Y - cPt.Y);
                cPoly.AddVertexAt(j, new Point2d(dx2, dy2), 0, 0, 0);
            }
            return cPoly;
        }

        //сдвинуть полилинию
        public static Polyline GetMovedPoly(List<Point2d> cPolyPoints, Point3d cPointPlot, Point3d cPointRef, out List<Point2d> cPolyPointsOut)
        {
            // Same translation as the overload above. It also hands back the shifted vertices as a
            // list, in the same order as the polyline's vertices.
            cPolyPointsOut = new List<Point2d>();
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            for (int j = 0; j < cPolyPoints.Count; j++)
            {
                Point2d cPt = cPolyPoints[j];

                double dx2 = cPointPlot.X - (cPointRef.X - cPt.X);
                double dy2 = cPointPlot.Y - (cPointRef.Y - cPt.Y);
                cPoly.AddVertexAt(j, new Point2d(dx2, dy2), 0, 0, 0);

                cPolyPointsOut.Add(new Point2d(dx2, dy2));
            }
            return cPoly;
        }

        public static Polyline GetPolyline(List<Point2d> cPolyPoints)
        {
            // Builds an unsaved, open polyline with straight segments, because every bulge and
            // width is 0. An empty list gives a polyline with no vertices.
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            for (int j = 0; j < cPolyPoints.Count; j++)
            {
                Point2d cPt = cPolyPoints[j];
                cPoly.AddVertexAt(j, cPt, 0, 0, 0);
            }
            return cPoly;
        }
        

        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId)
        {
            // The id is checked before the lookup, so a null, invalid or erased id returns an
            // empty list without calling GetEntityById. The Z values depend on the type. Polyline
            // and Polyline2d use the entity's Elevation for every point, and Polyline3d keeps the
            // Z of each vertex. Only the Polyline3d reader repeats the first point at the end when
            // the polyline is closed.
            List<Point3d> cRes = new List<Point3d>();

            if (cPolyId == ObjectId.Null || !cPolyId.IsValid || cPolyId.IsErased)
            {
                return cRes;
            }

            DBObject cEntity;
            bool bRes = SgPromptMng.GetEntityById(cPolyId, out cEntity);

            if (!bRes)
                return cRes;

            if (cEntity is Polyline)
            {
                cRes = GetPoints3DFromPolyline(cEntity as Polyline);
            }
            else if (cEntity is Polyline2d)
            {
                // This reader and the Polyline3d reader below each start their own locked
                // transaction.
                GetPoints3DFromPolyline2D(cEntity as Polyline2d, out cRes);
            }
            else if (cEntity is Polyline3d)
            {
                GetPoints3DFromPolyline3D(cEntity as Polyline3d, out cRes);
            }

            return cRes;
        }

        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId, out bool bIsClosed)
        {
            // Extends the ObjectId reader with faces and hatches, which are always flagged closed.
            // For a hatch, only the first boundary loop is read, and its points have Z 0. For a
            // closed Polyline3d the returned list already ends with its first point again. For
            // Polyline and Polyline2d the closure is only reported through bIsClosed. Any other
            // entity type leaves the list empty and the flag false.
            bIsClosed = false;
            List<Point3d> cRes = new List<Point3d>();

            DBObject cEntity;
            // No id check comes before this lookup. A false result from GetEntityById returns the
            // empty list with bIsClosed still false.
            bool bRes = SgPromptMng.GetEntityById(cPolyId, out cEntity);

            if (!bRes)
                return cRes;

            if (cEntity is Polyline)
            {
                Polyline cPoly = cEntity as Polyline;
                bIsClosed = cPoly.Closed;
                cRes = GetPoints3DFromPolyline(cPoly);
            }
            else if (cEntity is Polyline2d)
            {
                Polyline2d cPoly = cEntity as Polyline2d;
                bIsClosed = cPoly.Closed;
                GetPoints3DFromPolyline2D(cPoly, out cRes);
            }
            else if (cEntity is Polyline3d)
            {
                Polyline3d cPoly = cEntity as Polyline3d;
                bIsClosed = cPoly.Closed;
                GetPoints3DFromPolyline3D(cPoly, out cRes);
            }
            else if (cEntity is Face)
            {
                bIsClosed = true;
                Face cPoly = cEntity as Face;
                AnpFacesMng.GetPointsFromFace(cPoly, out cRes);
            }
            else if (cEntity is Hatch)
            {
                bIsClosed = true;
                Hatch cPoly = cEntity as Hatch;
                cRes = GetHatchBoundary(cPoly);
            }


            return cRes;
        }
        
        public static bool IsPolylineClosed(Entity cPolyEnt)
        {
            // Only the three polyline kinds report their Closed flag. Any other entity, and null,
            // gives false.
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

        public static List<Point3d> GetPoints3DNoElevation(List<Point3d> cPointsIn)
        {
            // Returns a new list with every Z set to 0. The input list is left unchanged, and an
            // empty input gives an empty result.
            List<Point3d> cRes = new List<Point3d>();
            foreach(Point3d cPt in cPointsIn)
            {
                cRes.Add(new Point3d(cPt.X, cPt.Y, 0));
            }
            return cRes;
        }

        //вызов внутри транзакции
        public static Polyline3d GetPoly3dNoElevation(Polyline3d cPoly3d)
        {
            // A null input is returned as null. Otherwise the parameter is reassigned to a new,
            // unsaved Polyline3d with every vertex dropped to Z 0 and the source's Closed flag,
            // and the source object is left untouched. The reader used here starts its own locked
            // transaction and returns no points for an entity that is not in a database. A
            // non-database input therefore yields a polyline with no vertices.
            if (cPoly3d != null)
            {
                List<Point3d> cPoints;
                GetPoints3DFromPolyline3D(cPoly3d, out cPoints);
                
                cPoints = GetPoints3DNoElevation(cPoints);
                Point3dCollection cPointCollection = new Point3dCollection(cPoints.ToArray());
                // SimplePoly builds straight segments between the points, with no spline or curve
                // fitting.
                cPoly3d = new Polyline3d(Poly3dType.SimplePoly, cPointCollection, cPoly3d.Closed);//0 Poly3dType.SimplePoly

            }

            return cPoly3d;
        }

        public static bool GetPointsFrom3DPolyLine(Polyline3d cPoly3D, out System.Collections.ArrayList cPolyLinePoints)
        {
            // Returns each vertex as a double[3] of X, Y and Z in an ArrayList. The first point is
            // not repeated for a closed polyline. The polyline must already be in a database,
            // because its vertices are separate objects whose ids have to be opened through a
            // transaction.
            cPolyLinePoints = new System.Collections.ArrayList();
            if (Program.Document.DocumentDestroyed)
                return false;

            if (!cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Enumerating a Polyline3d yields the ObjectIds of its vertex subentities
                        // rather than points. Any id that does not open as a PolylineVertex3d is
                        // skipped.
                        IEnumerator enumerator = cPoly3D.GetEnumerator();//ObjectIdCollection
                        while (enumerator.MoveNext())
                        {
                            double[] cP = new double[3];
                            ObjectId cVertex = (ObjectId)enumerator.Current;
                            PolylineVertex3d pVertex = ta.GetObject(cVertex, OpenMode.ForRead) as PolylineVertex3d;
                            if (pVertex == null)
                            {
                                continue;
                            }
                            cP[0] = pVertex.Position.X;
                            cP[1] = pVertex.Position.Y;
                            cP[2] = pVertex.Position.Z;
                            cPolyLinePoints.Add(cP);
                        }

                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // Nothing was opened for write, so committing here only closes the
                        // transaction. Points read before the exception stay in the out list even
                        // though the method returns false.
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, out List<Point3d> cPolyLinePoints)
        {
            // Keeps the Z of every vertex. Null, non-database, erased or destroyed-document input
            // gives an empty list and false.
            cPolyLinePoints = new List<Point3d>();
            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly3D == null || !cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator enumerator = cPoly3D.GetEnumerator();//ObjectIdCollection
                        int nn = 0;
                        while (enumerator.MoveNext())
                        {
                           
                            ObjectId cVertex = (ObjectId)enumerator.Current;
                            PolylineVertex3d pVertex = ta.GetObject(cVertex, OpenMode.ForRead) as PolylineVertex3d;
                            if (pVertex == null)
                            {
                                continue;
                            }

                            Point3d pt = new Point3d(pVertex.Position.X, pVertex.Position.Y, pVertex.Position.Z);
                            cPolyLinePoints.Add(pt);
                            nn++;
                        }

                        //для замкнутой полилинии первую точку добавляем в конец
                        if (cPoly3D.Closed && cPolyLinePoints.Count > 0)
                        {
                            // Repeating the first point makes every caller that walks consecutive
                            // pairs also see the closing segment. For example, a closed triangle
                            // A, B, C comes back as A, B, C, A, so GetPolylineLenghtH includes the
                            // C-to-A edge in its total.
                            cPolyLinePoints.Add(cPolyLinePoints[0]);
                        }
                        
                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        //вызов очень внутри транзакции
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, Transaction ta, out List<Point3d> cPolyLinePoints)
        {
            // Reads through the caller's transaction, without locking the document and without
            // committing. The caller must keep that transaction open while the vertices are read.
            // Unlike the overload above, this one does not append the first point for a closed
            // polyline.
            cPolyLinePoints = new List<Point3d>();
            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly3D == null || !cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
                return false;

                try
                    {
                        IEnumerator enumerator = cPoly3D.GetEnumerator();//ObjectIdCollection
                    while (enumerator.MoveNext())
                    {
                            ObjectId cVertex = (ObjectId)enumerator.Current;
                        PolylineVertex3d pVertex = ta.GetObject(cVertex, OpenMode.ForRead) as PolylineVertex3d;
                        if (pVertex == null)
                            {
                                continue;
                            }

                        Point3d pt = new Point3d(pVertex.Position.X, pVertex.Position.Y, pVertex.Position.Z);
                            cPolyLinePoints.Add(pt);
                        }
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                }
        }

        public static bool GetPointsFromPolyline2D(Polyline2d cPoly2D, out List<Point2d> cPolyLinePoints)
        {
            // Returns only the X and Y of each vertex position and does not repeat the first point
            // for a closed polyline. It locks the document and opens its own transaction, like the
            // 3D reader.
            cPolyLinePoints = new List<Point2d>();
            if (Program.Document.DocumentDestroyed)
                return false;

            if (!cPoly2D.ObjectId.IsValid || cPoly2D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator enumerator = cPoly2D.GetEnumerator();//ObjectIdCollection
                        while (enumerator.MoveNext())
                        {
                            ObjectId cVertex = (ObjectId)enumerator.Current;
                            Vertex2d pVertex = ta.GetObject(cVertex, OpenMode.ForRead) as Vertex2d;
                            if (pVertex == null)
                            {
                                continue;
                            }

                            Point2d pt = new Point2d(pVertex.Position.X, pVertex.Position.Y);
                            cPolyLinePoints.Add(pt);
                        }

                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        public static double GetPolylineLenghtH(Polyline3d cPoly)
        {
            List<Point3d> cPoints;
            GetPoints3DFromPolyline3D(cPoly, out cPoints);
            // Sums the plan length, projecting each consecutive pair of points to Z 0 before
            // measuring. For example, going from (0,0,0) to (3,4,10) adds 5, not the sloped
            // distance. Because the reader repeats the first point for a closed polyline, the
            // closing edge is counted. Fewer than two points, or a failed read, give 0.
            double dRes = 0;
            for (int j = 1; j < cPoints.Count; j++)
            {
                Point3d cPt1 = cPoints[j - 1];
                Point3d cPt2 = cPoints[j];
                // The temporary Line is never added to a database. It is used only to get the plan
                // distance through its Length.
                Line cLine = new Line(new Point3d(cPt1.X, cPt1.Y, 0), new Point3d(cPt2.X, cPt2.Y, 0));
                dRes += cLine.Length;
            }

            return dRes;
        }

        public static bool GetPoints3DFromPolyline2D(Polyline2d cPoly2D, out List<Point3d> cPolyLinePoints)
        {
            // Every point takes the polyline's single Elevation as Z, because a 2D polyline keeps
            // all its vertices in one plane. The first point is not repeated when the polyline is
            // closed.
            cPolyLinePoints = new List<Point3d>();
            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly2D == null || !cPoly2D.ObjectId.IsValid || cPoly2D.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator enumerator = cPoly2D.GetEnumerator();//ObjectIdCollection
                        while (enumerator.MoveNext())
                        {
                            ObjectId cVertex = (ObjectId)enumerator.Current;
                            Vertex2d pVertex = ta.GetObject(cVertex, OpenMode.ForRead) as Vertex2d;
                            if (pVertex == null)
                            {
                                continue;
                            }

                            Point3d pt = new Point3d(pVertex.Position.X, pVertex.Position.Y, cPoly2D.Elevation);
                            cPolyLinePoints.Add(pt);
                        }

                        ta.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        public static bool GetPoints3DFromPolyline2D(Polyline2d cPoly2D, Transaction ta, out List<Point3d> cPolyLinePoints)
        {
            // Same read as the overload above, but through the caller's transaction, with no
            // document lock and no commit. The caller must keep that transaction open while the
            // vertices are read.
            cPolyLinePoints = new List<Point3d>();
            if (Program.Document.DocumentDestroyed)
                return false;

            if (cPoly2D == null || !cPoly2D.ObjectId.IsValid || cPoly2D.IsErased)
                return false;

            { 
               
                {
                    try
                    {
                        IEnumerator enumerator = cPoly2D.GetEnumerator();//ObjectIdCollection
                        while (enumerator.MoveNext())
                {
                            ObjectId cVertex = (ObjectId)enumerator.Current;
                            Vertex2d pVertex = ta.GetObject(cVertex, OpenMode.ForRead) as Vertex2d;
                    if (pVertex == null)
                    {
                                continue;
                            }

                            Point3d pt = new Point3d(pVertex.Position.X, pVertex.Position.Y, cPoly2D.Elevation);
                            cPolyLinePoints.Add(pt);
                        }
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        
        //разбиваем линию на отрезки
        public static bool SplitPolyArray(double dLen, List<Point3d> cArrayVtx, bool bVertex, out List<Point3d> cArrayNewVtx)
        {
            // dLen must be positive, because with zero or less the inner while loop never ends. An
            // empty input returns false. Otherwise the output starts with the first input vertex
            // as given and ends with the last. Generated points lie on the segments flattened to Z
            // 0. With bVertex set, spacing restarts at every vertex and segment starts are also
            // emitted. Without it, spacing runs continuously along the whole path.
            cArrayNewVtx = new List<Point3d>();

            if (cArrayVtx.Count == 0)
                return false;
            Point3d cPtOld = cArrayVtx[0];
            cArrayNewVtx.Add(cPtOld);
            double dLenAll = 0;
            // dLen0 is the path length already walked since the last emitted point. It carries the
            // spacing across vertices when bVertex is false, and stays 0 when bVertex is true.
            double dLen0 = 0;

            //обход точек
            for (int j = 0; j < cArrayVtx.Count - 1; j++)
            {
                cPtOld = cArrayVtx[j];
                Point3d cPtNext = cArrayVtx[j + 1];

                cPtOld = new Point3d(cPtOld.X, cPtOld.Y, 0);
                cPtNext = new Point3d(cPtNext.X, cPtNext.Y, 0);

                if (bVertex)
                    cArrayNewVtx.Add(cPtOld);
                Autodesk.AutoCAD.Geometry.LineSegment3d line = new Autodesk.AutoCAD.Geometry.LineSegment3d(cPtOld, cPtNext);
                double dLenStep = dLen;//длина сегмента

                dLenAll = cPtOld.DistanceTo(cPtNext);

                Point3d cPtNew = cPtNext;
                // Trace without bVertex, with dLen 4 and vertices (0,0), (10,0), (10,3), (10,10).
                // The first segment emits (4,0) and (8,0), leaving dLen0 at 2. The second segment
                // emits (10,2) at 4 - 2 = 2 from its start, leaving dLen0 at 1. The third emits
                // (10,6), and then the end point (10,10) is appended. Every step along the path is
                // 4.
                if (dLenStep - dLen0 < dLenAll)
                {
                    if (!bVertex)
                    {
                        // The first point of the segment is placed where the spacing that was
                        // carried in completes a full dLen. The fraction is the distance divided
                        // by the segment length. dLenStep is then moved on to the next multiple
                        // measured from that point.
                        cPtNew = line.BaryComb((dLenStep - dLen0) / dLenAll);
                        cArrayNewVtx.Add(cPtNew);
                        dLenStep += dLen - dLen0;
                    }

                    //отрезки длиной dLen
                    while (dLenStep < dLenAll)
                    {
                        cPtNew = line.BaryComb(dLenStep / dLenAll);
                        cArrayNewVtx.Add(cPtNew);
                        dLenStep += dLen;
                    }

                    if (!bVertex)
                        dLen0 = cPtNew.DistanceTo(cPtNext);
                }
                else
                {
                    // A segment shorter than the remaining gap emits nothing. Its whole length is
                    // added to the carried distance, so the next segment's first point stays dLen
                    // from the last emitted one.
                    if (!bVertex)
                        dLen0 += dLenAll;
                }
                
            }

            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);
            return true;
        }

        //разбиваем линию на отрезки с чередованием
        public static bool SplitPolyArray(double dLen, double dLen2, List<Point3d> cArrayVtx, bool bVertex, out List<Point3d> cArrayNewVtx)
        {
            // Both lengths must be positive, otherwise the inner loop never ends. Points are
            // interpolated in full 3D with no flattening. Each segment starts at dLen2 from its
            // start vertex, and the gaps then alternate between dLen and dLen2. The nCount parity
            // that picks which gap comes next carries over from segment to segment, while the
            // dLen2 start does not. An empty input returns false.
            cArrayNewVtx = new List<Point3d>();

            if (cArrayVtx.Count == 0)
                return false;
            Point3d cPtOld = cArrayVtx[0];
            cArrayNewVtx.Add(cPtOld);
           
            int nCount = 0;

            //обход точек
            for (int j = 0; j < cArrayVtx.Count - 1; j++)
            {
                cPtOld = cArrayVtx[j];
                Point3d cPtNext = cArrayVtx[j + 1];

                if (bVertex)
                    cArrayNewVtx.Add(cPtOld);
                Autodesk.AutoCAD.Geometry.LineSegment3d line = new Autodesk.AutoCAD.Geometry.LineSegment3d(cPtOld, cPtNext);
                double dLenAll = cPtOld.DistanceTo(cPtNext);//общая длина элемента линии
                double dLenStep = dLen2;//длина сегмента

                
                //отрезки длиной dLen
                while (dLenStep < dLenAll)
                {
                    // Trace with dLen 1, dLen2 3, a segment 10 long and nCount at 0. Points fall
                    // at 3, 4, 7 and 8, and the next step, 11, ends the loop. This gives dashes of
                    // length 1 separated by gaps of 3.
                    Point3d cPtNew = line.BaryComb(dLenStep / dLenAll);
                    cArrayNewVtx.Add(cPtNew); 
                    if (nCount % 2 == 0)
                        dLenStep += dLen;
                    else
                        dLenStep += dLen2;

                    nCount++;
                }

            }

            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);
            return true;
        }


        /// <summary>
        /// Works through the COM interop objects in model space. It builds a region from the
        /// polyline, extrudes that region by nHeight with a taper angle of 0, and puts both the
        /// region and the solid on csLayerName. The temporary region is then deleted, and the
        /// source polyline is left in place. AddRegion returns an array of regions, and only the
        /// first is used.
        /// </summary>
        public static void ExtrudePolylineToSolid(Autodesk.AutoCAD.Interop.Common.Acad3DPolyline c3dPolyline, string csLayerName, double nHeight)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                Autodesk.AutoCAD.Interop.Common.AcadEntity[] cArrayEnt = new Autodesk.AutoCAD.Interop.Common.AcadEntity[1];
                cArrayEnt[0] = c3dPolyline as Autodesk.AutoCAD.Interop.Common.AcadEntity;

                object objs = Program.Document.ActiveAcadDatabase.ModelSpace.AddRegion(cArrayEnt);
                object[] objsArr = objs as object[];
                Autodesk.AutoCAD.Interop.Common.AcadRegion region = objsArr[0] as Autodesk.AutoCAD.Interop.Common.AcadRegion;
                region.Layer = csLayerName;

                Autodesk.AutoCAD.Interop.Common.Acad3DSolid cExtrusion = Program.Document.ActiveAcadDatabase.ModelSpace.AddExtrudedSolid(region, nHeight, 0);
                cExtrusion.Layer = csLayerName;

                region.Delete();
            }
        }

        //смещение
        public static bool Offset(Autodesk.AutoCAD.Interop.Common.AcadPolyline cPoly, double dDistance, out ObjectId cObjIdRes)
        {
            // The COM Offset call can return several new entities, but only the first is reported.
            // Its COM ObjectID is converted into a managed ObjectId through an IntPtr. An empty or
            // missing result returns false. Exceptions are only written to the command line, with
            // no message box.
            cObjIdRes = ObjectId.Null;
            if (Program.Document.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    object[] cRes = cPoly.Offset(dDistance) as object[];
                    if (cRes == null || cRes.Length == 0)
                        return false;
                    Autodesk.AutoCAD.Interop.Common.AcadEntity pNewPoly = cRes[0] as Autodesk.AutoCAD.Interop.Common.AcadEntity;
                    cObjIdRes = new ObjectId(new IntPtr(pNewPoly.ObjectID));
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor ed = Program.Document.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        /////////////////////////////////
        #endregion

       
        //получить Area  не совсем точно
        public static double GetArea(List<Point3d> cPointsPoly)
        {

            // Fewer than three points gives 0. The points are wrapped in a temporary closed
            // SimplePoly Polyline3d that is never added to a database, and its Area is returned.
            // Any exception gives 0.
            if (cPointsPoly.Count < 3)
            {
                return 0.0;
            }

            try
            {
                Point3dCollection cPt = new Point3dCollection(cPointsPoly.ToArray());
                Polyline3d cPoly3 = new Polyline3d(Poly3dType.SimplePoly, cPt, true);//0 Poly3dType.SimplePoly//Полигон SimplePoly
                return cPoly3.Area;
            }
            catch
            {
                return 0.0;
            }
        }

        //получить очередную точку полигона с учетом сечения по оси X
        public static List<Point3d> AddOrderPoint(List<Point3d> cPointsSection, Point3d cPointIn)
        {
            // Expects the section points sorted by ascending X, and returns a new list with
            // cPointIn placed at its X position. For example, X values 0, 5 and 10 with a new
            // point at X 7 become 0, 5, 7, 10. A point below the first X is put at the front and a
            // point above the last X at the back. An empty list gives just the new point.
            List<Point3d> cRes = new List<Point3d>();

            if (cPointsSection.Count == 0)
            {
                cRes.Add(cPointIn);
                return cRes;
            }

            if (cPointIn.X < cPointsSection[0].X)
            {
                cRes.Add(cPointIn);
                cRes.AddRange(cPointsSection);
                return cRes;
            }

            if (cPointIn.X > cPointsSection[cPointsSection.Count - 1].X)
            {
                cRes.AddRange(cPointsSection);
                cRes.Add(cPointIn);
                return cRes;
            }


            cRes.Add(cPointsSection[0]);
            bool bAdded = false;

            // The bAdded flag stops the point being inserted again once a bracketing pair has been
            // found. A point whose X equals an existing X therefore goes in only before the later
            // element of the first matching pair.
            for (int j = 1; j < cPointsSection.Count; j++)
            {
                Point3d cPt1 = cPointsSection[j - 1];
                Point3d cPt2 = cPointsSection[j];

                if (cPt1.X <= cPointIn.X && cPt2.X >= cPointIn.X && !bAdded)
                {
                    cRes.Add(cPointIn);
                    bAdded = true;
                }
                cRes.Add(cPointsSection[j]);
            }

            return cRes;
        }
        //проверка попадания точки в полигон
        public static bool PointInPolygon(Point3d p, List<Point3d> vertices)
        {
            // Uses even-odd ray casting towards +X and looks only at X and Y. The polygon is
            // closed by wrapping the index with i % N, so the last vertex need not repeat the
            // first. Trace with the square (0,0), (10,0), (10,10), (0,10) and p at (5,5). Only the
            // edge at X 10 is crossed, so the count is 1 and the point is inside. An empty list
            // gives false.
            if (vertices.Count == 0)
                return false;
            int counter = 0;
            double xinters;
            int N = vertices.Count;
            Point3d p1 = vertices[0];
            for (int i = 1; i <= N; ++i)
            {
                Point3d p2 = vertices[i % N];
                // The Y test is half-open, so a ray passing exactly through a shared vertex is
                // counted for only one of the two edges there. Horizontal edges can never pass it.
                if (p.Y > System.Math.Min(p1.Y, p2.Y))
                {
                    if (p.Y <= System.Math.Max(p1.Y, p2.Y))
                    {
                        if (p.X <= System.Math.Max(p1.X, p2.X))
                        {
                            if (p1.Y != p2.Y)
                            {
                                xinters = (p.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;
                                // For a vertical edge the crossing X is just that edge's X, which
                                // the p.X <= Max check above has already compared.
                                if (p1.X == p2.X || p.X <= xinters)
                                    ++counter;
                            }
                        }
                    }
                }
                p1 = new Point3d(p2.X, p2.Y, 0);
            }

            if (counter % 2 == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        //получить индекс наименьшего контура содержащего точку
        public static bool GetPolyByPoint(List<SgEntity> cEntities, Point3d cPoint, out SgEntity cEntity)
        {
            // Among the entities whose m_cPoints contain the point, keeps the one with the
            // smallest GetArea. A dMin of -1 marks that nothing has matched yet. On equal areas
            // the first one found is kept, because the comparison is strict. When no entity
            // contains the point, the method returns false and cEntity is a newly constructed
            // SgEntity.
            cEntity = new SgEntity();
            double dMin = -1;//наименьшая площадь контура
            double dMinRes = 0;

            foreach (SgEntity cEnt in cEntities)
            {
               
                //проверяем попадание в полигон
                if (!(PointInPolygon(cPoint, cEnt.m_cPoints)))
                    continue;

                //получаем площадь
                dMinRes = cEnt.GetArea();

                //ищем наименьший контур
                if (dMin == -1 || dMin > dMinRes)
                {
                    dMin = dMinRes;
                    cEntity = cEnt;

                }
            }

            if (dMin > -1)
                return true;
            else
                return false;
        }

        public static List<Point3d> GetHatchBoundary(Hatch cHatch)
        {
            // Reads only the first boundary loop of the hatch and flattens its points to Z 0. A
            // point equal to one already in the list is skipped, which also drops a repeated
            // closing vertex. Any exception is swallowed, and the points collected up to that
            // moment are returned.
            List<Point3d> points = new List<Point3d>();

            try
            {
                HatchLoop loop = cHatch.GetLoopAt(0);
                // just get the polyline, since our loop is of polyline type
                if (loop.IsPolyline)
                {
                    BulgeVertexCollection loopPts = loop.Polyline;

                    foreach (BulgeVertex p in loopPts)
                    {
                        Point3d pt = new Point3d(p.Vertex.X, p.Vertex.Y, 0);
                        if (!points.Contains(pt))
                            points.Add(pt);
                            
                    }
                }
                else
                {
                    // For a loop made of edge curves, only the start and end of each edge are
                    // kept. Arcs, ellipses and splines are therefore reduced to their endpoints.
                    foreach (Curve2d p in loop.Curves)
                    {
                        Point3d pt1 = new Point3d(p.StartPoint.X, p.StartPoint.Y, 0);
                        Point3d pt2 = new Point3d(p.EndPoint.X, p.EndPoint.Y, 0);
                        if (!points.Contains(pt1))
                            points.Add(pt1);
                        if (!points.Contains(pt2))
                            points.Add(pt2);
                    }
                }
            }
            catch
            {

            }
            return points;
        }
    }
}
