/*
 * Reads vertex positions out of AutoCAD 2D and 3D polylines into point lists, flattens or
 * transforms them, fits a least-squares line through them, measures their XY length and subdivides
 * segments or curves into spaced points. Most readers come in pairs: one form locks the active
 * document and opens and commits its own transaction, the other runs inside a transaction the
 * caller already holds and leaves commit to that caller. Each reader first checks that the
 * document still exists and that the polyline id is valid and not erased, and returns false with
 * an empty list otherwise. Most readers append the first point again at the end for closed
 * polylines, so callers walking consecutive pairs also see the closing segment. The Point3d
 * readers for 3D polylines go through EstraiPunti3DFiltrati, which prefers non-control vertices,
 * and the fit and flattening helpers build on that output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    partial class AnpPolylineMng
    {
        /// <summary>
        /// Applies cMat to each point and then sets Z to 0, so elevation is dropped after the
        /// transform, not before. With a translation of (1, 2, 3), the point (5, 5, 10) becomes (6,
        /// 7, 13) and is output as (6, 7, 0). Order and count of the input are kept, and an empty
        /// input gives an empty list.
        /// </summary>
        public static List<Point3d> GetPoints3DNoElevation(List<Point3d> cPointsIn, Matrix3d cMat)
        {
            List<Point3d> cPointsOut = new List<Point3d>();

            foreach (Point3d cPoint in cPointsIn)
            {
                Point3d cPointTr = cPoint.TransformBy(cMat);
                cPointsOut.Add(new Point3d(cPointTr.X, cPointTr.Y, 0));
            }

            return cPointsOut;
        }

        /// <summary>
        /// Returns null unchanged for null input. Otherwise it reads the filtered vertices,
        /// flattens them to Z = 0 through the one-argument overload and builds a new in-memory
        /// SimplePoly with the input's Closed flag. The caller receives that polyline in place of
        /// the original reference. For a closed input the point list already ends with a repeat of
        /// the first vertex.
        /// </summary>
        public static Polyline3d GetPoly3dNoElevation(Polyline3d cPoly3d)
        {
            if (cPoly3d != null)
            {
                List<Point3d> cTemp;

                // The bool result is not checked; when reading fails, cTemp is an empty list
                // rather than null.
                GetPoints3DFromPolyline3D(cPoly3d, out cTemp);

                cTemp = GetPoints3DNoElevation(cTemp);

                Point3dCollection cPointsCollection = new Point3dCollection(cTemp.ToArray());

                cPoly3d = new Polyline3d(Poly3dType.SimplePoly, cPointsCollection, cPoly3d.Closed);
            }

            return cPoly3d;
        }

        /// <summary>
        /// Always builds an open SimplePoly, whatever the first and last points are; the entity is
        /// not added to any database here.
        /// </summary>
        public static Polyline3d GetPoly3d(List<Point3d> cListPoints)
        {
            Point3dCollection cPointsCollection = new Point3dCollection(cListPoints.ToArray());

            return new Polyline3d(Poly3dType.SimplePoly, cPointsCollection, false);
        }

        /// <summary>
        /// Unlike the List-based readers, this one collects each PolylineVertex3d as a double[3] of
        /// X, Y, Z in an ArrayList. It takes control vertices along with the rest and does not
        /// repeat the first point for closed polylines.
        /// </summary>
        public static bool GetPointsFrom3DPolyLine(Polyline3d cPoly3D, out ArrayList cPolyLinePoints)
        {
            cPolyLinePoints = new ArrayList();

            // The document check comes before any access to the entity, so a destroyed document
            // returns false with the empty list already assigned to the out parameter.
            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly3D.ObjectId.IsValid == false) || (cPoly3D.IsErased)) { return false; }

            // The lock plus a fresh transaction on the active document's database let this be
            // called with no transaction open; the transaction is committed even though vertices
            // are only opened for read.
            using (DocumentLock cDocL = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                using (Transaction ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Enumerating a Polyline3d yields the ObjectIds of its vertex subentities,
                        // which must be opened through the transaction before their positions can
                        // be read.
                        IEnumerator Myenum = cPoly3D.GetEnumerator();

                        while (Myenum.MoveNext())
                        {
                            ObjectId polyRef = (ObjectId)Myenum.Current;

                            PolylineVertex3d polyObj = ta.GetObject(polyRef, OpenMode.ForRead) as PolylineVertex3d;

                            if (polyObj != null)
                            {
                                double[] pE = new double[3];
                                
                                pE[0] = polyObj.Position.X;
                                pE[1] = polyObj.Position.Y;
                                pE[2] = polyObj.Position.Z;

                                cPolyLinePoints.Add(pE);
                            }
                        }

                        ta.Commit();

                        return true;


                    }
                    catch (System.Exception ex)
                    {
                        // On error the user sees both a message box and an editor line, and the
                        // caller gets false.
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Reads the filtered vertices, fits a least-squares line y = m·x + p through their XY
        /// positions and moves each vertex parallel to Y onto that line.
        /// </summary>
        public static bool FitPointsFromPolyline3D(Polyline3d cPoly3D, out List<Point3d> cOut)
        {
            cOut = new List<Point3d>();

            if (cPoly3D == null) { return false; }

            List<Point3d> cPoints;

            // The read's bool result is not checked, so a failed read leaves cPoints empty and the
            // method still returns true. For a closed polyline the repeated first vertex is
            // counted twice in the sums and appears twice in the output.
            GetPoints3DFromPolyline3D(cPoly3D, out cPoints);

            // With N = 0 the sums stay zero and m and p come out as NaN, but the output loop adds
            // nothing, so the method returns true with an empty list.
            int N = cPoints.Count;

            double m = 0;
            double p = 0;
            double xSum = 0;
            double x2Sum = 0;
            double ySum = 0;
            double xySum = 0;

            for (int i = 0; i < N; i++)
            {
                Point3d cP = cPoints[i];
                xSum = xSum + cP.X;
                x2Sum = x2Sum + Math.Pow(cP.X, 2);
                ySum = ySum + cP.Y;
                xySum = xySum + (cP.X * cP.Y);
            }

            // Slope and intercept of the least-squares line y = m·x + p over the XY vertices. For
            // (0,1), (1,3), (2,5): N = 3, xSum = 3, x2Sum = 5, ySum = 9, xySum = 13, so m = (39 −
            // 27) / (15 − 9) = 2 and p = (9 − 6) / 3 = 1. When all vertices share one X the fitted
            // line is the vertical x = X, and each point keeps its own Y on it.
            bool bVertical = (N > 0) && cPoints.All(c => c.X == cPoints[0].X);
            // When every X is equal, the denominator N·Σx² − (Σx)² is zero; for example, X = 2
            // twice gives 2·8 − 16 = 0, so m is NaN or infinite. The bVertical test keeps that
            // value out of the output.
            m = (N * xySum - (xSum * ySum)) / ((N * x2Sum) - Math.Pow(xSum, 2));
            p = (ySum - (m * xSum)) / N;


            foreach (Point3d cP in cPoints)
            {
                // Each output point keeps its own X and gets the Y of the fitted line, with Z set
                // to 0. The Y values (but on a vertical line) and elevations of the input are lost.
                Point3d cOutP = new Point3d(cP.X, bVertical ? cP.Y : (cP.X * m) + p, 0);
                cOut.Add(cOutP);
            }

            return true;

        }

        /// <summary>
        /// Same fit and projection as the Point3d overload, but each projected point is wrapped in
        /// a new AnpPoint through its Point property; no other AnpPoint member is set here.
        /// </summary>
        public static bool FitPointsFromPolyline3D(Polyline3d cPoly3D, out List<AnpPoint> cOut)
        {
            cOut = new List<AnpPoint>();

            if (cPoly3D == null) { return false; }

            List<Point3d> cPoints;

            GetPoints3DFromPolyline3D(cPoly3D, out cPoints);

            int N = cPoints.Count;

            double m = 0;
            double p = 0;
            double xSum = 0;
            double x2Sum = 0;
            double ySum = 0;
            double xySum = 0;

            for (int i = 0; i < N; i++)
            {

                Point3d cP = cPoints[i];
                xSum = xSum + cP.X;
                x2Sum = x2Sum + Math.Pow(cP.X, 2);
                ySum = ySum + cP.Y;
                xySum = xySum + (cP.X * cP.Y);



            }

            // Same fit as the Point3d overload: m = (N·Σxy − Σx·Σy) / (N·Σx² − (Σx)²) and p = (Σy
            // − m·Σx) / N, and the vertical line x = X when all vertices share one X.
            bool bVertical = (N > 0) && cPoints.All(c => c.X == cPoints[0].X);
            m = (N * xySum - (xSum * ySum)) / ((N * x2Sum) - Math.Pow(xSum, 2));
            p = (ySum - (m * xSum)) / N;



            foreach (Point3d cP in cPoints)
            {
                AnpPoint cOutP = new AnpPoint();

                cOutP.Point = new Point3d(cP.X, bVertical ? cP.Y : (cP.X * m) + p, 0);
                cOut.Add(cOutP);
            }

            return true;

        }

        /// <summary>
        /// Classifies the vertex by the name of its VertexType enum value: any name containing
        /// "Control" in any letter case, such as ControlVertex, counts as a control vertex. A null
        /// vertex is not a control vertex.
        /// </summary>
        private static bool IsVertexDiControllo(PolylineVertex3d cVertex)
        {
            if (cVertex == null)
            {
                return false;
            }

            return cVertex.VertexType.ToString().IndexOf("Control", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Appends to cPolyLinePoints without clearing it and never adds a closing point; the
        /// callers handle closure. Vertices that are not PolylineVertex3d or whose X is NaN are
        /// skipped, and the rest are sorted into control vertices and others, each group in
        /// enumeration order.
        /// </summary>
        private static void EstraiPunti3DFiltrati(Polyline3d cPoly3D, Transaction ta, List<Point3d> cPolyLinePoints)
        {
            List<Point3d> cUtiliPoints = new List<Point3d>();
            List<Point3d> cControlPoints = new List<Point3d>();

            IEnumerator Myenum = cPoly3D.GetEnumerator();

            while (Myenum.MoveNext())
            {
                ObjectId polyRef = (ObjectId)Myenum.Current;
                PolylineVertex3d polyObj = ta.GetObject(polyRef, OpenMode.ForRead) as PolylineVertex3d;

                if (polyObj == null)
                {
                    continue;
                }

                // A NaN X drops the whole vertex from both groups.
                if (double.IsNaN(polyObj.Position.X))
                {
                    continue;
                }

                Point3d pE = new Point3d(polyObj.Position.X, polyObj.Position.Y, polyObj.Position.Z);

                if (IsVertexDiControllo(polyObj))
                {
                    cControlPoints.Add(pE);
                }
                else
                {
                    cUtiliPoints.Add(pE);
                }
            }

            // Se ci sono punti di progetto, esporta solo quelli; i vertici di controllo entrano solo come fallback.
            cPolyLinePoints.AddRange(cUtiliPoints.Count > 0 ? cUtiliPoints : cControlPoints);
        }

        /// <summary>
        /// Locks the active document and runs its own transaction, so it can be called with no
        /// transaction open; within an existing transaction the overloads taking ta do the same
        /// work. For a closed polyline with kept vertices A, B, C the result is A, B, C, A.
        /// </summary>
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, out List<Point3d> cPolyLinePoints)
        {
            cPolyLinePoints = new List<Point3d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly3D == null) || (cPoly3D.ObjectId.IsValid == false) || (cPoly3D.IsErased)) { return false; }

            using (DocumentLock cDocL = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                using (Transaction ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {

                        EstraiPunti3DFiltrati(cPoly3D, ta, cPolyLinePoints);

                        // The closing point is appended after filtering, so it repeats the first
                        // kept point, which is a control vertex when the polyline has no other
                        // kind.
                        if (cPoly3D.Closed && (cPolyLinePoints.Count > 0))
                        {
                            cPolyLinePoints.Add(cPolyLinePoints[0]);
                        }

                        ta.Commit();

                        return true;


                    }
                    catch (System.Exception ex)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Same extraction as GetPoints3DFromPolyline3D but inside the caller's transaction ta. No
        /// document lock is taken and nothing is committed, so the caller owns ta and must keep it
        /// open while this runs.
        /// </summary>
        public static bool GetPoints3DFromPolyline3DOneTr(Transaction ta, Polyline3d cPoly3D, out List<Point3d> cPolyLinePoints)
        {
            cPolyLinePoints = new List<Point3d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly3D == null) || (cPoly3D.ObjectId.IsValid == false) || (cPoly3D.IsErased)) { return false; }

            try
            {

                EstraiPunti3DFiltrati(cPoly3D, ta, cPolyLinePoints);

                if (cPoly3D.Closed && (cPolyLinePoints.Count > 0))
                {
                    cPolyLinePoints.Add(cPolyLinePoints[0]);
                }

                return true;



            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same body as GetPoints3DFromPolyline3DOneTr, with the arguments in the other order.
        /// </summary>
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, Transaction ta, out List<Point3d> cPolyLinePoints)
        {
            cPolyLinePoints = new List<Point3d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly3D == null) || (cPoly3D.ObjectId.IsValid == false) || (cPoly3D.IsErased)) { return false; }

            try
            {

                EstraiPunti3DFiltrati(cPoly3D, ta, cPolyLinePoints);

                if (cPoly3D.Closed && (cPolyLinePoints.Count > 0))
                {
                    cPolyLinePoints.Add(cPolyLinePoints[0]);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads the XY positions of a 2D polyline's vertices through its own lock and transaction.
        /// Each point passes through AddUnique, so a vertex within 0.0001 of any earlier kept
        /// vertex, not only the previous one, is dropped; a path that returns to an earlier vertex
        /// loses that return.
        /// </summary>
        public static bool GetPointsFromPolyline2D(Polyline2d cPoly2D, out List<Point2d> cPolyLinePoints)
        {

            cPolyLinePoints = new List<Point2d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly2D.ObjectId.IsValid == false) || (cPoly2D.IsErased)) { return false; }

            using (DocumentLock cDocL = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                using (Transaction ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator Myenum = cPoly2D.GetEnumerator();

                        while (Myenum.MoveNext())
                        {
                            ObjectId polyRef = (ObjectId)Myenum.Current;

                            Vertex2d polyObj = ta.GetObject(polyRef, OpenMode.ForRead) as Vertex2d;

                            if (polyObj != null)
                            {
                                Point2d pE = new Point2d(polyObj.Position.X, polyObj.Position.Y);

                                AddUnique(cPolyLinePoints, pE);
                            }
                        }

                        // The closing copy is added directly, bypassing AddUnique, because it
                        // equals the first point and AddUnique would reject it.
                        if (cPoly2D.Closed && (cPolyLinePoints.Count > 0))
                        {
                            cPolyLinePoints.Add(cPolyLinePoints[0]);
                        }

                        ta.Commit();

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Works like GetPointsFromPolyline2D but opens vertices through the shared
        /// AnpTransactionMng.m_ta instead of its own transaction, so that transaction must already
        /// be started. No lock is taken, nothing is committed, and errors go only to the editor,
        /// not to a message box.
        /// </summary>
        public static bool GetPointsFromPolyline2DTr(Polyline2d cPoly2D, out List<Point2d> cPolyLinePoints)
        {

            cPolyLinePoints = new List<Point2d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly2D.ObjectId.IsValid == false) || (cPoly2D.IsErased)) { return false; }

            try
            {
                IEnumerator Myenum = cPoly2D.GetEnumerator();

                while (Myenum.MoveNext())
                {
                    ObjectId polyRef = (ObjectId)Myenum.Current;

                    Vertex2d polyObj = AnpTransactionMng.m_ta.GetObject(polyRef, OpenMode.ForRead) as Vertex2d;

                    if (polyObj != null)
                    {
                        Point2d pE = new Point2d(polyObj.Position.X, polyObj.Position.Y);

                        AddUnique(cPolyLinePoints, pE);
                    }
                }

                if (cPoly2D.Closed && (cPolyLinePoints.Count > 0))
                {
                    cPolyLinePoints.Add(cPolyLinePoints[0]);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sums the plan lengths of consecutive segments, with Z forced to 0 at both ends. For
        /// (0,0,5), (3,4,0), (3,4,9) the segments measure 5 and 0, giving 5. Fewer than two points
        /// give 0. A closing segment is measured only if the list already repeats the first point.
        /// </summary>
        public static double GetPolylineLengthNoElevation(List<Point3d> cPointsList)
        {
            double dLenTotal = 0;

            for (int i = 1; i < cPointsList.Count; i++)
            {
                Point3d cP1 = cPointsList[i - 1];
                Point3d cP2 = cPointsList[i];

                // A Line entity is created for each segment only to read its length; it is never
                // added to a database.
                Line cLinea = new Line(new Point3d(cP1.X, cP1.Y, 0), new Point3d(cP2.X, cP2.Y, 0));

                dLenTotal = dLenTotal + cLinea.Length;
            }

            return dLenTotal;
        }

        /// <summary>
        /// Delegates point reading to GetPoints3DFromPolyline for the given id and measures that
        /// list as above.
        /// </summary>
        public static double GetPolylineLengthNoElevation(ObjectId cPolyId)
        {
            List<Point3d> cList = GetPoints3DFromPolyline(cPolyId);

            return GetPolylineLengthNoElevation(cList);
        }

        /// <summary>
        /// Scans every kept point, so building a list of n points this way costs on the order of n²
        /// distance checks. The 0.0001 threshold is an absolute distance in drawing units.
        /// </summary>
        private static void AddUnique(List<Point2d> cList, Point2d cPoint)
        {
            foreach (Point2d cPointExisting in cList)
            {
                if (cPointExisting.GetDistanceTo(cPoint) < 0.0001)
                {
                    return;
                }
            }

            cList.Add(cPoint);
        }

        /// <summary>
        /// 3D form of the same rule; the distance includes Z, so two points with the same XY but
        /// elevations 0.0001 or more apart are both kept.
        /// </summary>
        private static void AddUnique(List<Point3d> cList, Point3d cPoint)
        {
            foreach (Point3d cPointExisting in cList)
            {
                if (cPointExisting.DistanceTo(cPoint) < 0.0001)
                {
                    return;
                }
            }

            cList.Add(cPoint);
        }

        /// <summary>
        /// Like GetPointsFromPolyline2D, with the same duplicate removal and closing point, but
        /// returns Point3d whose Z is the polyline's Elevation for every vertex, not a value read
        /// from the vertex.
        /// </summary>
        public static bool GetPoints3DFromPolyline2D(Polyline2d cPoly2D, out List<Point3d> cPolyLinePoints)
        {

            cPolyLinePoints = new List<Point3d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly2D == null) || (cPoly2D.ObjectId.IsValid == false) || (cPoly2D.IsErased)) { return false; }

            using (DocumentLock cDocL = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                using (Transaction ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        IEnumerator Myenum = cPoly2D.GetEnumerator();

                        while (Myenum.MoveNext())
                        {
                            ObjectId polyRef = (ObjectId)Myenum.Current;

                            Vertex2d polyObj = ta.GetObject(polyRef, OpenMode.ForRead) as Vertex2d;

                            if (polyObj != null)
                            {
                                Point3d pE = new Point3d(polyObj.Position.X, polyObj.Position.Y, cPoly2D.Elevation);

                                AddUnique(cPolyLinePoints, pE);
                            }
                        }

                        if (cPoly2D.Closed && (cPolyLinePoints.Count > 0))
                        {
                            cPolyLinePoints.Add(cPolyLinePoints[0]);
                        }

                        ta.Commit();

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        ta.Commit();
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Caller's-transaction version of GetPoints3DFromPolyline2D: same duplicate removal and
        /// closing point, but no lock and no commit.
        /// </summary>
        public static bool GetPoints3DFromPolyline2DOneTr(Transaction ta, Polyline2d cPoly2D, out List<Point3d> cPolyLinePoints)
        {

            cPolyLinePoints = new List<Point3d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly2D == null) || (cPoly2D.ObjectId.IsValid == false) || (cPoly2D.IsErased)) { return false; }

            try
            {
                IEnumerator Myenum = cPoly2D.GetEnumerator();

                while (Myenum.MoveNext())
                {
                    ObjectId polyRef = (ObjectId)Myenum.Current;

                    Vertex2d polyObj = ta.GetObject(polyRef, OpenMode.ForRead) as Vertex2d;

                    if (polyObj != null)
                    {
                        Point3d pE = new Point3d(polyObj.Position.X, polyObj.Position.Y, cPoly2D.Elevation);

                        AddUnique(cPolyLinePoints, pE);
                    }
                }

                if (cPoly2D.Closed && (cPolyLinePoints.Count > 0))
                {
                    cPolyLinePoints.Add(cPolyLinePoints[0]);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Unlike the OneTr variant, this overload keeps duplicate vertices and never appends a
        /// closing point, so a closed polyline with vertices A, B, C yields just A, B, C, each with
        /// Z from the polyline's Elevation.
        /// </summary>
        public static bool GetPoints3DFromPolyline2D(Polyline2d cPoly2D, Transaction ta, out List<Point3d> cPolyLinePoints)
        {

            cPolyLinePoints = new List<Point3d>();

            if (Program.AnpDocument.DocumentDestroyed) { return false; }
            if ((cPoly2D == null) || (cPoly2D.ObjectId.IsValid == false) || (cPoly2D.IsErased)) { return false; }

            try
            {
                IEnumerator Myenum = cPoly2D.GetEnumerator();

                while (Myenum.MoveNext())
                {
                    ObjectId polyRef = (ObjectId)Myenum.Current;

                    Vertex2d polyObj = ta.GetObject(polyRef, OpenMode.ForRead) as Vertex2d;

                    if (polyObj != null)
                    {
                        Point3d pE = new Point3d(polyObj.Position.X, polyObj.Position.Y, cPoly2D.Elevation);

                        cPolyLinePoints.Add(pE);
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads the polyline's points through GetPoints3DFromPolyline and subdivides each
        /// consecutive pair with SplitLine, appending to the caller's list. Each pair is passed as
        /// (later, earlier), so every segment is walked from its later vertex back toward the
        /// earlier one. Always returns true.
        /// </summary>
        public static bool SplitPolyline(Polyline cPoly, double dStep, ref List<Point3d> cArrayNewVtx)
        {
            List<Point3d> cListPoints = GetPoints3DFromPolyline(cPoly.ObjectId);

            for (int i = 1; i < cListPoints.Count; i++)
            {
                SplitLine(cListPoints[i], cListPoints[i - 1], dStep, ref cArrayNewVtx);
            }

            return true;

        }

        /// <summary>
        /// Linear search with Point3d equality; SplitLine uses it so that stations shared by
        /// adjacent segments, such as their common vertex, are stored once.
        /// </summary>
        public static bool ArrayFindPoint(List<Point3d> cArrayNewVtx, Point3d cP)
        {
            for (int i = 0; i < cArrayNewVtx.Count; i++)
            {

                if (cArrayNewVtx[i] == cP)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks from p1 toward p2 in steps of dStep, adding each station not already in the list,
        /// and ends with p2 once the remaining length is shorter than one step. For length 10 and
        /// step 3 the stations are at 0, 3 and 6, then p2 at 10. For length 9 they are 0, 3, 6 and
        /// then p2, since at 9 the remaining 0 is under the step. Equal end points return false and
        /// add nothing.
        /// </summary>
        public static bool SplitLine(Point3d p1, Point3d p2, double dStep, ref List<Point3d> cArrayNewVtx)
        {
            if (p1 == p2) { return false; }

            Line cLinea = new Line(p1, p2);

            double dBegin = cLinea.StartParam;
            double dEnd = cLinea.EndParam;
            double dLenTotal = cLinea.Length;


            double dCurrLen = 0;
            Point3d cATemp = p1;

            while (dCurrLen <= dLenTotal)
            {

                // The remaining-length test comes first, so the last interval may be shorter than
                // dStep but never longer, and the final point is p2 itself rather than a point
                // computed from a distance.
                if ((dLenTotal - dCurrLen) < dStep)
                {

                    if (ArrayFindPoint(cArrayNewVtx, p2)) { break; }
                    cArrayNewVtx.Add(p2);
                    break;
                }
                else
                {
                    cATemp = cLinea.GetPointAtDist(dCurrLen);
                    if (!ArrayFindPoint(cArrayNewVtx, cATemp)) { cArrayNewVtx.Add(cATemp); }
                    dCurrLen += dStep;
                }



            }

            return true;
        }

        /// <summary>
        /// Adds the point at every multiple of dStep from p1 while the distance does not exceed the
        /// length, with no duplicate check and no forced end point. Length 10 with step 3 gives
        /// stations 0, 3, 6 and 9, leaving p2 out. Length 9 gives 0, 3, 6 and 9, where the last one
        /// lies at p2's position.
        /// </summary>
        public static bool SplitLine2(Point3d p1, Point3d p2, double dStep, ref List<Point3d> cArrayNewVtx)
        {
            if (p1 == p2) { return false; }

            Line cLinea = new Line(p1, p2);

            double dBegin = cLinea.StartParam;
            double dEnd = cLinea.EndParam;
            double dLenTotal = cLinea.Length;


            double dCurrLen = 0;
            Point3d cATemp = p1;

            while (dCurrLen <= dLenTotal)
            {


                cATemp = cLinea.GetPointAtDist(dCurrLen);
                cArrayNewVtx.Add(cATemp);
                dCurrLen += dStep;




            }

            return true;
        }

        /// <summary>
        /// Samples the curve at equal parameter steps: 3 intervals if its length is under 0.2,
        /// otherwise 9. The start point is not added; the interior parameters and then the end
        /// point are. For parameters 0 to 1 with 9 intervals the step is 1/9, giving points near
        /// 1/9 through 8/9 and then the end at 1. Rounding in the repeated addition can add or drop
        /// one interior point near the end. Equal parameter steps need not be equal arc lengths.
        /// </summary>
        public static bool SplitCurve(Curve cCurve, ref List<Point3d> cArrayNewVtx)
        {

            double dBegin = cCurve.StartParam;
            double dEnd = cCurve.EndParam;
            // The distance at the end parameter is the full arc length; it is used only to choose
            // between 3 and 9 intervals.
            double dLenTotal = cCurve.GetDistanceAtParameter(dEnd);

            double dStep = 0;

            if (dLenTotal < 0.2)
            {
                dStep = 3;
            }
            else
            {
                dStep = 9;
            }

            // From here dStep holds a parameter increment rather than an interval count.
            dStep = (dEnd - dBegin) / dStep;


            Point3d cp = cCurve.GetPointAtParameter(dBegin);

            for (double i = dBegin + dStep; i < dEnd; i += dStep)
            {
                cp = cCurve.GetPointAtParameter(i);
                cArrayNewVtx.Add(cp);

            }

            cp = cCurve.GetPointAtParameter(dEnd);
            cArrayNewVtx.Add(cp);

            return true;
        }

    }
}
