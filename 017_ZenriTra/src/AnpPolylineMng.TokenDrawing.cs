/*
 * Turns parsed polyline tokens into AutoCAD drawing entities and collects helper geometry for
 * polylines: perpendiculars, containment tests, arc-to-polyline conversion, orientation, and a
 * smoothing routine that bends each segment into a short cubic arc. ProcessPolyToken is the main
 * path. It walks the token's nodes to build a list of curve pieces, then draws each piece as an
 * outline, a region, or a band of the token's width built from offset curves. The GetPerpAt
 * overloads record failures in the shared static LastError rather than throwing. AddPolyline3dTr
 * relies on the transaction and block table record already held by AnpTransactionMng.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ZenriTra.Class.AcadUtility;
using ZenriTra.Class.AnpBase;


namespace ZenriTra
{

    internal partial class AnpPolylineMng
    {
        #region Variabili Globali
        /// <summary>
        /// Written only by the GetPerpAt overloads when they catch an exception; it keeps the last
        /// message until the next failure overwrites it.
        /// </summary>
        public static string LastError { get; set; }

        #endregion Variabili Globali

        /// <summary>
        /// Returns false only when an exception escapes, after printing its message; every other
        /// path returns true, including tokens whose nodes yield no pieces at all.
        /// </summary>
        public static bool ProcessPolyToken(AnpPolyLineToken pPolyToken) {
            try
            {
                string cLayer = "";
                // The fill flag only picks the target layer here; what gets drawn depends on
                // Width, Closed and how many pieces the nodes produce.
                if (pPolyToken.Fill) cLayer = "ARCIT-REGION";
                else cLayer = "ARCIT-OUTLINE";

                ObjectId OidLayer;
                // The layer is created before anything is drawn so that later region and polyline
                // additions can refer to it by name.
                AnpLayerMng.Create(cLayer, out OidLayer);

                List<Curve> Outs = new List<Curve>();

                int cnt = 0;
                
                // Tracks the kind of the last node handled: 0 after a move, 1 during a run of
                // straight segments, 2 right after a curve. It decides whether the pen point must
                // open a new point run.
                int nMode = 0;
                List<Point2d> p2dList = new List<Point2d>();
                // Current pen position: the start of the next straight run or curve, advanced
                // after every line or curve node.
                Point2d oP0 = new Point2d();


                // Declared outside the loop because the open-band branch below builds it up over
                // several joins before turning it into a region.
                Curve oCurve = null;
                foreach (AnpPolyNode item in pPolyToken.Items)
                {

                    cnt++;
                    if (item.Mode == 0)
                    {
                        nMode = 0;
                        // A move only resets the pen position; it does not flush a pending
                        // straight run, so later line nodes keep adding to the same point list.
                        oP0 = item.P1;
                    }

                    if (item.Mode == 1)
                    {
                        // The pen point starts a new run only when coming from a move or a curve;
                        // inside a run it is already the last stored point.
                        if (nMode == 0 || nMode == 2) p2dList.Add(oP0);
                        p2dList.Add(item.P1);
                        oP0 = item.P1;
                        nMode = 1;
                        
                    }

                    if (item.Mode == 2)
                    {
                       
                        // A straight run still pending before a curve is emitted first as an open
                        // polyline, so pieces keep their drawing order.
                        if (p2dList.Count > 1 && nMode == 1)
                        {
                            AnpUtil.DeleteDoublePoints(ref p2dList);
                            Polyline poly = CreatePolyFromArrays(p2dList, false);
                            Outs.Add((Curve)poly);
                            p2dList.Clear();
                        }

                        // The curve uses the pen point plus the node's three points; these four
                        // points form the input to CreateSpLine.
                        p2dList.Add(oP0);
                        p2dList.Add(item.P1);
                        p2dList.Add(item.P2);
                        p2dList.Add(item.P3);
                        Spline spline = CreateSpLine(p2dList);

                        // The spline is flattened into a polyline-type curve and then disposed, so
                        // only the converted curve is kept in Outs.
                        Curve p = spline.ToPolyline(true, true);
                        spline.Dispose();
                        Outs.Add(p);
                        nMode = 2;
                        oP0 = item.P3;
                        p2dList.Clear();

                    }

                }

                // After the last node, a pending straight run becomes the final piece; a run of a
                // single point is dropped.
                if (p2dList.Count > 1 && nMode == 1)
                {

                    AnpUtil.DeleteDoublePoints(ref p2dList);
                    bool bClosed = false;
                    // Closing is only applied when at least three distinct points survive
                    // duplicate removal; two points cannot form a closed outline. A run that
                    // follows other pieces stays open, like the pieces before it.
                    if (p2dList.Count > 2 && pPolyToken.Closed && Outs.Count == 0)
                        bClosed = true;

                    Polyline poly = CreatePolyFromArrays(p2dList, bClosed);
                    Outs.Add((Curve)poly);
                    p2dList.Clear();

                }

                // Each collected piece is drawn on its own. With width, a piece becomes a filled
                // band; without width, it becomes a region when it is the only closed piece, and a
                // plain polyline otherwise.
                for (var index = 0; index < Outs.Count; index++)  {

                        Curve entity = Outs[index];
                        Polyline poly = entity as Polyline;
                        // With several pieces, the token's Closed flag is not applied to any of
                        // them, so each keeps the state it was created with.
                        if (Outs.Count == 1)
                            poly.Closed = pPolyToken.Closed;

                        if (pPolyToken.Width > 0)
                        {


                            if (poly.Closed)
                            {

                                // A closed piece is offset by half the width to each side.
                                // Example: Width 2 gives offsets of +1 and -1, one outside and one
                                // inside the outline.
                                DBObjectCollection aOffset = poly.GetOffsetCurves(+pPolyToken.Width / 2);
                                DBObjectCollection bOffset = poly.GetOffsetCurves(-pPolyToken.Width / 2);
                                if (aOffset.Count == 1 && bOffset.Count == 1)
                                {
                                    Polyline polyOut = aOffset[0] as Polyline;
                                    Polyline polyIn = bOffset[0] as Polyline;

                                    Region rA, rB;
                                    AnpPromptMng.RegionCreate(polyOut, out rA);
                                    AnpPromptMng.RegionCreate(polyIn, out rB);
                                    // The larger offset is treated as the outer boundary whatever
                                    // its sign, so subtracting the smaller region leaves a ring of
                                    // the given width.
                                    if (polyOut.Area > polyIn.Area)
                                    {

                                        rA.BooleanOperation(BooleanOperationType.BoolSubtract, rB);
                                        AnpPromptMng.RegionAdd(rA, cLayer);
                                    }
                                    else
                                    {

                                        rB.BooleanOperation(BooleanOperationType.BoolSubtract, rA);
                                        AnpPromptMng.RegionAdd(rB, cLayer);
                                    }

                                }
                                else
                                {
                                    // When an offset splits into several curves or yields none, no
                                    // ring region is built; the offset curves are drawn as
                                    // separate outlines instead.
                                    foreach (var o in aOffset)
                                    {
                                        DBObject oo = (DBObject)o;
                                        Curve c = oo as Curve;
                                        AddPolyline(c, cLayer);

                                    }

                                    foreach (var o in bOffset)
                                    {
                                        DBObject oo = (DBObject)o;
                                        Curve c = oo as Curve;
                                        AddPolyline(c, cLayer);

                                    }
                                }
                            }

                            else
                            {

                                // An open piece gets a band outline: both side offsets, plus a
                                // segment joining their far ends, merged into one curve.
                                DBObjectCollection aOff = poly.GetOffsetCurves(+pPolyToken.Width / 2);
                                DBObjectCollection bOff = poly.GetOffsetCurves(-pPolyToken.Width / 2);
                                // Only the last curve of each offset collection gives the end
                                // point that the joining segment starts or ends at.
                                Curve aE = aOff[aOff.Count - 1] as Curve;
                                Curve bE = bOff[bOff.Count - 1] as Curve;
                                Point3d pa1 = aE.GetPointAtParameter(aE.EndParam);
                                Point3d pb1 = bE.GetPointAtParameter(bE.EndParam);

                                Polyline joinL = CreatePolyFromArrays(new List<Point3d> { pa1, pb1 }, "", false);
                                List<Curve> cCurve = new List<Curve>();
                                foreach (var o in aOff)
                                {
                                    DBObject oo = (DBObject)o;
                                    cCurve.Add(oo as Curve);

                                }
                                cCurve.Add(joinL);


                                foreach (var o in bOff)
                                {
                                    DBObject oo = (DBObject)o;
                                    cCurve.Add(oo as Curve);

                                }
                                // The first collected curve takes in all the others through
                                // JoinEntity, so oCurve holds the merged outline. Setting Closed
                                // afterwards adds the edge across the start ends.
                                for (int i= 0; i < cCurve.Count; i++)
                                {
                                    if (i == 0)
                                    {
                                        oCurve = cCurve[i];
                                    }
                                    else
                                    {
                                        Curve c = cCurve[i];
                                        oCurve.JoinEntity(c);

                                    }
                                }

                                (oCurve as Polyline).Closed = true;
                                Region reg;
                                AnpPromptMng.AddRegion(oCurve as Polyline, cLayer, out reg);



                            }

                        }
                        else
                        if (pPolyToken.Closed && Outs.Count == 1)
                        {
                            Region reg;
                            // A single closed piece without width is filled as a region; if the
                            // region cannot be added, the outline is drawn instead so nothing is
                            // lost.
                            if (!AnpPromptMng.AddRegion(poly, cLayer, out reg))
                            {
                                AddPolyline(poly, cLayer);
                            }
                        }
                        else
                        {
                            AddPolyline(poly, cLayer);
                        }
                    }



                // The offsets, regions and outlines added above are separate objects; the piece
                // list is only a working list and is cleared before returning.
                Outs.Clear();
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Projects the given point onto the polyline, takes the unit tangent there and turns it 90
        /// degrees about the polyline's normal. Example: tangent (1,0,0) with normal Z gives
        /// (0,1,0), the left side in the direction of travel.
        /// </summary>
        public static Vector3d GetPerpAt(Polyline cPoly, Point3d cPointPlot, out Point3d cP)
        {
            try {
                // Passing false means the projection stays on the drawn extent rather than on an
                // extension of the end segments.
                cP = cPoly.GetClosestPointTo(cPointPlot, false);
                double u = cPoly.GetParameterAtPoint(cP);
                cP = cPoly.GetPointAtParameter(u);
                Vector3d  nrmv = ((Curve)cPoly).GetFirstDerivative(cP);
                nrmv = nrmv.GetNormal();
                nrmv =nrmv.TransformBy(Matrix3d.Rotation(Math.PI / 2, cPoly.Normal, Point3d.Origin));
                return nrmv;
            }
            catch(System.Exception ex) {
                // On any failure, the caller gets its own input point back and the fixed vector
                // (1,1,0), which is neither unit length nor perpendicular; LastError is the only
                // signal.
                LastError = ex.Message;
                cP = cPointPlot;
                return new Vector3d(1, 1,0);
            }
        }
        

        /// <summary>
        /// Same method for 3D polylines, except the derivative is taken at the parameter and the
        /// rotation is always about the world Z axis.
        /// </summary>
        public static Vector3d GetPerpAt(Polyline3d cPoly, Point3d cPointPlot, out Point3d cP)
        {
            try
            {
                cP = cPoly.GetClosestPointTo(cPointPlot, false);
                double u = cPoly.GetParameterAtPoint(cP);
                cP = cPoly.GetPointAtParameter(u);
                Vector3d nrmv = ((Curve)cPoly).GetFirstDerivative(u);
                nrmv = nrmv.GetNormal();
                nrmv = nrmv.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, Point3d.Origin));
                return nrmv;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                cP = cPointPlot;
                return new Vector3d(1, 1, 0);
            }
        }
        /// <summary>
        /// Same method for old-style 2D polylines, rotating about the entity's own normal as the
        /// lightweight version does.
        /// </summary>
        public static Vector3d GetPerpAt(Polyline2d cPoly, Point3d cPointPlot, out Point3d cP)
        {
            try
            {
                cP = cPoly.GetClosestPointTo(cPointPlot, false);
                double u = cPoly.GetParameterAtPoint(cP);
                cP = cPoly.GetPointAtParameter(u);
                Vector3d nrmv = ((Curve)cPoly).GetFirstDerivative(cP);
                nrmv = nrmv.GetNormal();
                nrmv =nrmv.TransformBy(Matrix3d.Rotation(Math.PI / 2, cPoly.Normal, Point3d.Origin));
                return nrmv;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                cP = cPointPlot;
                return new Vector3d(1, 1, 0);
            }
        }
        /// <summary>
        /// Returns true only for a 3D polyline whose every vertex passes PointInPolygonEx against
        /// the border; any other entity type gives false. A polyline with no vertices passes.
        /// </summary>
        public static bool IsPolylineInPolygon(Entity cEnt, List<Point3d> cBorder)
        {

            if (cEnt as Polyline3d != null)
            {
                List<Point3d> p3D;
                GetPoints3DFromPolyline3D(cEnt as Polyline3d,out p3D);

                foreach (Point3d p in p3D)
                {

                    if(!AnpUtil.PointInPolygonEx(p, cBorder))
                            return false;
                }
                return true;
              
            }
            return false;

        }

        /// <summary>
        /// Unlike the method above, this accepts any entity GetPoints3DFromPolylineEx can read, and
        /// applies the same rule: each point must lie inside the border.
        /// </summary>
        public static bool IsPolylineInPolygonEx(Entity cEnt, List<Point3d> cBorder)
        {

            List <Point3d> p3d = GetPoints3DFromPolylineEx(cEnt);

            foreach (Point3d p in p3d)
            {

                if (!AnpUtil.PointInPolygonEx(p, cBorder))
                    return false;
            }
            return true;

        }

        /// <summary>
        /// Shows the escarpment dialog again after each OK, regenerating the display after every
        /// close. Abort sends an undo command and stops; any other result simply ends the loop.
        /// </summary>
        public static void DrawEscarp()
        {
            AnpPolyRapprScarpateDlg o = new AnpPolyRapprScarpateDlg();
            DialogResult Dr;
            do
            {
                Dr = o.ShowDialog();
                AnpPromptMng.Regen();
                if (Dr == DialogResult.Abort)
                {
                    AnpPromptMng.SendCommand("._u ");
                    break;
                }
            }
            while (Dr == DialogResult.OK);
            o.Dispose();
        }

        /// <summary>
        /// Command to fillet all the vertices of selected polylines
        /// </summary>
        [CommandMethod("FILLETPOLYLINE")]
        public static void DoFilletPolyline()
        {
            // Fillets every vertex of the selected lightweight polylines with one radius, all
            // within one transaction.
            Document doc =
              Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The DXF start-code filter restricts the selection to LWPOLYLINE, which matches the
            // Polyline cast in the loop below.
            TypedValue[] types = new TypedValue[] {
            new TypedValue((int)DxfCode.Start, "LWPOLYLINE")
        };
            SelectionFilter filter = new SelectionFilter(types);
            PromptSelectionResult psr = ed.GetSelection(filter);
            if (psr.Status != PromptStatus.OK)
                return;

            PromptDistanceOptions pdo =
              new PromptDistanceOptions("\nSpecify the radius: ");
            // The prompt offers the current fillet radius as its default, and the chosen value is
            // stored back into the system variable for the next use.
            pdo.DefaultValue =
              (double)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILLETRAD");

            PromptDoubleResult pdr = ed.GetDistance(pdo);
            if (pdr.Status != PromptStatus.OK)
                return;

            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(
              "FILLETRAD", pdr.Value
            );

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (SelectedObject obj in psr.Value)
                {
                    Extensions.FilletAll( (Polyline)tr.GetObject(obj.ObjectId, OpenMode.ForWrite),pdr.Value);
                }
                // Nothing is written unless the loop completes; an exception from any polyline
                // leaves the transaction uncommitted.
                tr.Commit();
            }
        }

        /// <summary>
        /// Bulge is the tangent of a quarter of the included angle. Example: start 3π/2, end π/2
        /// gives -π, raised to π by adding 2π, so the bulge is tan(π/4) = 1, a half circle.
        /// </summary>
        public static double GetArcBulge(Arc arc)
        {
            double includedAngle = arc.EndAngle - arc.StartAngle;
            if (includedAngle < 0)
                includedAngle += 2.0 * Math.PI;
            return Math.Tan(includedAngle * 0.25);
        }

        /// <summary>
        /// Always returns tan(π/4) = 1, the bulge of a half circle; the circle argument is not
        /// read.
        /// </summary>
        public static double GetArcBulge(Circle arc)
        {
            return Math.Tan(Math.PI * 0.25);
        }
        /// <summary>
        /// Builds a new, unsaved polyline on the entity's layer from an arc or a circle and returns
        /// false for anything else, leaving the output null.
        /// </summary>
        public static bool Arc2Poly(Entity cEntity, out Polyline cOutPoly)
        {
            cOutPoly = null;

            if (cEntity as Arc != null)
            {
                Arc aArc = cEntity as Arc;

                cOutPoly = new Polyline();
                cOutPoly.SetDatabaseDefaults();
                // The arc keeps its direction: the bulge sits on the start vertex, and the end
                // vertex carries 0 because nothing follows it.
                cOutPoly.AddVertexAt(0, new Point2d(aArc.StartPoint.X, aArc.StartPoint.Y), GetArcBulge(aArc), 0, 0);
                
                cOutPoly.AddVertexAt(1, new Point2d(aArc.EndPoint.X, aArc.EndPoint.Y), 0, 0, 0);
                cOutPoly.LayerId = aArc.LayerId;
                return true;
            }

            if (cEntity as Circle != null)
            {
                Circle aArc = cEntity as Circle;
                // Half the parameter range locates the point opposite the start, so the two
                // bulge-1 spans start to middle and middle to end each cover half the circle, and
                // the end vertex coincides with the start.
                double area = aArc.EndParam - aArc.StartParam;
                Point3d ppaMid = aArc.GetPointAtParameter(area / 2.0);



                cOutPoly =new Polyline();
                cOutPoly.SetDatabaseDefaults();
                cOutPoly.AddVertexAt(0, new Point2d(aArc.StartPoint.X, aArc.StartPoint.Y), GetArcBulge(aArc), 0, 0);
                cOutPoly.AddVertexAt(1, new Point2d(ppaMid.X, ppaMid.Y), GetArcBulge(aArc), 0, 0);
                cOutPoly.AddVertexAt(2, new Point2d(aArc.EndPoint.X, aArc.EndPoint.Y), GetArcBulge(aArc), 0, 0);
                cOutPoly.LayerId = aArc.LayerId;


                return true;
            }

            return false;
        }

        /// <summary>
        /// Create base line for profile
        /// </summary>
        /// <param name="cOrigin"></param>
        /// <param name="cLine"></param>
        /// <param name="dMult"></param>
        /// <returns></returns>
        public static bool GetLine(Entity cOrigin, out Line cLine,double dMult = 1)
        {
            // The output line is always assigned, even when false is returned for a null entity.
            // Any non-null entity must yield at least two points, since the first two are indexed.
            cLine =  new Line();
            if (cOrigin == null)  return false;
            List<Point3d> p3d = GetPoints3DFromPolyline(cOrigin);
            // The line lies along the first two vertices, centered on their midpoint, with length
            // scaled by dMult. Example: (0,0) and (10,0) with dMult 2 give dist 10, so the line
            // runs from (-5,0) to (15,0).
            Vector3d dir = (p3d[1] - p3d[0]).GetNormal();
            Point3d mid = p3d[0] + (p3d[1] - p3d[0]) * 0.5;
            double dist = p3d[1].DistanceTo(p3d[0]) * dMult/2;
            Point3d pA = mid - dir.MultiplyBy(dist);
            Point3d pB = mid + dir.MultiplyBy(dist);

            cLine.StartPoint = pA;
            cLine.EndPoint = pB; 
            return true;
        }
        /// <summary>
        /// Change directions of the vertices
        /// </summary>
        /// <param name="cList"></param>
        /// <returns></returns>
        static private Point3dCollection DoReverse(Point3dCollection cList)
        {
            // Returns a new collection in reverse order; the input collection is left unchanged.
            Point3dCollection pts = new Point3dCollection();
            for (int j = cList.Count-1; j >= 0; j--)
            {
                pts.Add(cList[j]);
            }
            return pts;
        }

        /// <summary>
        /// Execute orientation of vertices
        /// </summary>
        /// <param name="cPoints"></param>
        /// <param name="cLine"></param>
        /// <returns></returns>
        public static Point3dCollection Orient(Point3dCollection cPoints, Line cLine)
        {

            // Only the first two points set the direction that is compared with the line. Unless
            // they point the same way within tolerance, the result is reversed, including the
            // perpendicular case.
            Vector3d v1 = new Vector3d(cLine.EndPoint.ToArray()) - new Vector3d(cLine.StartPoint.ToArray());
            Vector3d v2 = new Vector3d(cPoints[1].ToArray()) - new Vector3d(cPoints[0].ToArray());
            if (v1.IsCodirectionalTo(v2))
            {
                return cPoints;
            }
            else
            {
                return DoReverse(cPoints);
            }


        }


        /// <summary>
        /// Returns a bearing in radians, measured from +Y toward +X, in the range 0 to 2π, and
        /// stores the vector's length in dDist. Example: (1,1) gives π/4, (1,-1) gives -π/4+π =
        /// 3π/4, and (-1,1) gives -π/4+2π = 7π/4.
        /// </summary>
        static private double AlfaRad(double dx, double dy, ref double dDist)
        {
            dDist = Math.Sqrt(dx * dx + dy * dy);
            //  Calcola l'angolo compreso tra  0  e 2*pi radianti


            if (dy != 0)
            {
                double alfa = Math.Atan(dx / dy);
                // Aggiusta il quadrante  ?
                if (dy < 0)
                {
                    alfa = alfa + Math.PI;
                }
                if (alfa < 0)
                {
                    alfa = alfa + 2 * Math.PI;
                }
                return alfa;
            }
            else if (dx == 0)
            {
                // A zero vector has no direction, so this value outside 0 to 2π is returned in its
                // place.
                return -1000;
            }
            else if (dx > 0)
            {
                return Math.PI / 2;
            }

            return 3 * Math.PI / 2;
        }

        /// <summary>
        /// Replaces each segment with a short cubic arc and returns a polyline through the sampled
        /// points. The input collection is cleared and refilled with those points, so the caller's
        /// collection changes. At least two input points are needed, since the first and last
        /// segments are read directly.
        /// </summary>
        public static Entity SpPolyline(Point3dCollection cPointsOut, string csLayer,double dSmooth = 5)
        {
            List<AnpLine> Lines = new List<AnpLine>();
            int PntCnt = cPointsOut.Count;
            for (int i = 0; i < PntCnt - 1; i++)
            {

                AnpLine oLine = new AnpLine(cPointsOut[i], cPointsOut[i + 1]);
                Lines.Add(oLine);

            }
            cPointsOut.Clear();

            // The deviation at each segment end is clamped to ±0.20 rad before its tangent is
            // taken, which limits how far a sampled arc can bow away from its chord.
            double maxAngle = 0.20; //max Angle for arc offset
            AnpLine item = null, next = null, pre = null, first = null;
            Point3d p0, p1;

            Matrix3d ucs = Program.AnpDocument.ActiveDocument.Editor.CurrentUserCoordinateSystem;
            Point3d extPos = Point3d.Origin;
            double dist = 0;

            first = Lines[0];
            pre = Lines[Lines.Count - 1];
            // Each segment's Alfa is the bearing from the previous segment's start to its own end,
            // an estimate of the tangent at its start vertex. The first segment wraps around and
            // uses the last segment as its predecessor.
            for (int i = 0; i < Lines.Count; i++)
            {
                AnpLine cLine = Lines[i];
                p1 = cLine.PointEnd;
                p0 = pre.PointStart;
                cLine.Alfa = AlfaRad(p1.X - p0.X, p1.Y - p0.Y, ref dist);
                pre = cLine;
                
            }


            p1 = first.PointEnd;
            next = Lines[Lines.Count - 1];
            p0 = next.PointStart;

            // The last segment's exit tangent comes from the wrap-around chord, from the last
            // segment's start to the first segment's end.
            double alfa_f = AlfaRad(p1.X - p0.X, p1.Y - p0.Y, ref dist);
            double lenPline = -1;
            for (int i = 0; i < Lines.Count; i++)
            {
                item = Lines[i];
                double alfa_n;
                if (item == next)
                {
                    alfa_n = alfa_f;
                }
                else
                {
                    AnpLine oalfa = Lines[i + 1];
                    alfa_n = oalfa.Alfa;
                }

                p0 = item.PointStart;
                p1 = item.PointEnd;

                double alfa_c = AlfaRad(p1.X - p0.X, p1.Y - p0.Y, ref dist);
                double c_2 = dist / 2;

                // A segment shorter than about 0.00002 adds no points to the output at all.
                if (Math.Abs(c_2) < 0.00001)
                {

                    item = Lines[i];
                }
                else
                {
                    //  Calcola la differenza angolare nei vertici di testa e coda della polilinea
                    //  attuale e quelli della precedente e della successiva
                    double alfa_1 = alfa_c - item.Alfa;
                    double th_o = 0;
                    double th_i = 0;

                    // Differences are wrapped into -π to π so that bearings on either side of
                    // zero, such as 0.1 and 6.2, give a small angle rather than one near 2π.
                    if (alfa_1 < -Math.PI) alfa_1 = alfa_1 + 2.0 * Math.PI;
                    if (alfa_1 > Math.PI) alfa_1 = alfa_1 - 2.0 * Math.PI;
                    double sign = 1;
                    if (alfa_1 < 0) sign = -1.0;
                    if (Math.Abs(alfa_1) > maxAngle)
                        alfa_1 = sign * maxAngle;
                    th_o = Math.Tan(alfa_1);

                    alfa_1 = alfa_c - alfa_n;
                    if (alfa_1 < -Math.PI) alfa_1 = alfa_1 + 2.0 * Math.PI;
                    if (alfa_1 > Math.PI) alfa_1 = alfa_1 - 2.0 * Math.PI;
                    sign = 1;
                    if (alfa_1 < 0) sign = -1.0;
                    if (Math.Abs(alfa_1) > maxAngle)
                        alfa_1 = sign * maxAngle;
                    th_i = Math.Tan(alfa_1);

                    // These coefficients give a cubic offset yt(x) over x from -c_2 to c_2 that is
                    // zero at both chord ends, with slope th_o at the start and th_i at the end.
                    // Both ends therefore stay on the original vertices.
                    double th_o2 = (th_o + th_i) / 4 / c_2 / c_2;
                    double th_o1 = (th_i - th_o) / 4 / c_2;
                    double th_o0 = -(th_o + th_i) / 4;
                    double th_i0 = c_2 * (th_o - th_i) / 4;

                    double sl_in = dSmooth;  //linee per lato
                    Point3d oldp = p0;

                    double alfa_t = alfa_c - Math.PI / 2;
                    // Example: a chord of length 10 with dSmooth 5 gives c_2 = 5 and a step of 2,
                    // so samples fall at x = -3, -1, 1, 3, 5. The last one is the chord end.
                    double ptres = c_2 * 2.0 / sl_in;
                    double sint = Math.Sin(alfa_t);
                    double  cost = Math.Cos(alfa_t);
                    Point3d pmid = new Point3d((p1.X + p0.X) / 2, (p1.Y + p0.Y) / 2, (p1.Z + p0.Z) / 2);

                    for (int j = 1; j <= sl_in; j++)
                    {
                        double x = -c_2  + ptres * j;
                        double yt = th_i0 + x * (th_o0 + x * (th_o1 + x * th_o2));
                       
                        // The offset yt is applied perpendicular to the chord, using the direction
                        // turned back by a quarter turn, around the chord's midpoint at its
                        // height.
                        extPos = new Point3d(pmid.X + x * cost + yt * sint,  pmid.Y + yt * cost - x * sint,  pmid.Z);  //Arco spezzato
                        cPointsOut.Add(oldp);
                        lenPline = lenPline + oldp.DistanceTo(extPos);
                        oldp = extPos;
                    }
                    // Each segment adds its start point, its inner samples and its end point. The
                    // next segment's start repeats this end point.
                    cPointsOut.Add(extPos);
                }
            }


            return Polyline(cPointsOut, false,csLayer);
        }


        /// <summary>
        /// Returns a new list with every point's Z set to dZ; X, Y and order are kept.
        /// </summary>
        public static List<Point3d> SetPlanar(List<Point3d> cPoints, double dZ)
        {
            
            List<Point3d> p3dList = new List<Point3d>();

            foreach (var pt in cPoints)
            {
                Point3d pt2 = new Point3d(pt.X, pt.Y, dZ);
               p3dList.Add(pt2);
            }
            return p3dList;
        }

        public static bool IsPolylineClosed(List<Point3d> cPoints,double dTol = 0.01)
        {


            // Lists of three or fewer points never count as closed; a triangle needs a fourth
            // point repeating the first to pass.
            if (cPoints.Count <= 3) return false;

             // Closed means the first and last points lie within dTol of each other. Example: with
             // the default 0.01, points 0.005 apart count as closed.
             if (cPoints[0].DistanceTo(cPoints[cPoints.Count - 1]) <= dTol) return true;
            return false;
        }
        internal static Entity AddPolyline3dTr(List<Point3d> cPoints,string csLayerName, bool bAddEnt = true)
        {
            Polyline3d pl = null;
            try
            {
                // A simple, open 3D polyline is built from the points; closing, if wanted, is left
                // to the caller.
                Point3dCollection p3dc = new Point3dCollection(cPoints.ToArray());
                pl = new Polyline3d(Poly3dType.SimplePoly, p3dc, false);
                pl.SetDatabaseDefaults();

                if (!string.IsNullOrEmpty(csLayerName))
                    pl.Layer = csLayerName;

                // Adding requires the shared transaction and block table record in
                // AnpTransactionMng to be open. With bAddEnt false, the entity is returned
                // unattached for the caller to place.
                if (bAddEnt)
                {
                    AnpTransactionMng.m_btr.AppendEntity(pl);
                    AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(pl, true);
                }
                return pl;
            }
            catch (System.Exception ex)
            {
                // Failures are reported on the active editor's command line and return null, so
                // callers must check the result.
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

    }
}
