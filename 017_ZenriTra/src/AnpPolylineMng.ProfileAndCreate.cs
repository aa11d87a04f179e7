/*
 * Builds and edits AutoCAD curves. It splits a profile into pieces by height range, reverses,
 * measures, resamples and re-grades existing curves, and makes polylines, splines, arcs, regions
 * and extruded solids from points. On the profile path, DrawProfiloSpezzato cuts the point list
 * wherever the height range of the current piece passes a limit. It hands each piece to
 * DrawPolySpezzSegment, which shifts the piece to a running base point, draws it and labels its
 * reference elevation. The builders return entities that are not in the drawing yet; AddPolyline
 * or the AnpPromptMng drawing calls put geometry into model space. Commands that replace an entity
 * draw the new one first and delete the original afterwards, and several methods report failure
 * through LastError with a null or error result.
 */
using ZenriTra.Class.AnpBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AcadWin = Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Class.AcadUtility;

namespace ZenriTra
{
    using AnpInfo = ZenriTra.Properties.AnpCustomResource;

    internal partial class AnpPolylineMng
    {
        #region Profilo
        /// <summary>
        /// Splits a profile, given as points whose Y is the height, into pieces whose height range
        /// stays within dDiff, and draws each one through DrawPolySpezzSegment. dMin and dMax track
        /// the lowest and highest Y since the current piece began, and dHInf holds the Y of the
        /// previous point, which decides whether the profile rises or falls at a cut. cPointBase
        /// advances along X after every drawn piece, so the pieces are laid out one after another.
        /// cPointsPoly needs at least one point.
        /// </summary>
        internal static void DrawProfiloSpezzato(double dDiff, Point3d cPointBase, double dQuotaFirst, List<Point3d> cPointsPoly, string csLayer, double dYDiff, double dFattScFinche, double dScaleY, AcadWin.AcadText cQuotaRifText, List<Point3d> cPointsPolyProj, string csLayerProj, out List<List<Point3d>> cPoliesProjOut, out List<List<Point3d>> cPoliesOut)
        {
            // Both output lists start empty here and gain entries as pieces are drawn.
            cPoliesOut = new List<List<Point3d>>();
            cPoliesProjOut = new List<List<Point3d>>();
            List<Point3d> cPolyTmpProj;
            // cPointTmp is the first point of the current piece; its Y enters the base elevation
            // formula when the piece is drawn.
            Point3d cPointTmp = cPointsPoly[0];
            // dHSup keeps the height of the very first profile point; every later piece measures
            // its starting elevation from it.
            double dHSup = cPointTmp.Y;
            double dHInf = cPointTmp.Y;
            double dMax = dHInf;
            double dMin = dHInf;
            List<Point3d> cPointsPolyTmp = new List<Point3d>();
            cPointsPolyTmp.Add(cPointTmp);
            // False until the first piece is drawn. The first piece writes its elevation into
            // cQuotaRifText, while later pieces get their own marker and text.
            bool bDrawQuotaRif = false;
            // Running elevation label, starting from dQuotaFirst, which is the elevation that
            // belongs to height dHSup.
            double dQuotaRif = dQuotaFirst;
            for (int i = 1; i < cPointsPoly.Count; i++)
            {
                Point3d cPointTmp2 = cPointsPoly[i];
                cPointsPolyTmp.Add(cPointTmp2);
                double dHCorr = cPointTmp2.Y;

                // bHInf records whether this point lowered the minimum; a falling cut needs this
                // below to reset dMin.
                bool bHInf = false;
                if (dHCorr < dMin)
                {
                    dMin = dHCorr;
                    bHInf = true;
                }
                else if (dHCorr > dMax)
                {
                    dMax = dHCorr;
                }

                // A cut is needed only once the range since the piece start exceeds dDiff; a range
                // equal to dDiff still fits.
                double dDiffTmp = dMax - dMin;
                if (dDiffTmp > dDiff)
                {
                    Point3d cPointInt1;
                    double dHInter = 0;
                    // Comparing with the previous point's height chooses the cut height. Example
                    // with dDiff 5: rising from a minimum of 40, the cut is at 45. Falling from a
                    // maximum of 60, it is at 55, and if this point set a new minimum, dMin
                    // becomes 55, so the piece is lowered by the cut height instead of the point
                    // below it.
                    if (dHCorr > dHInf)
                    {
                        // pendenza in salita
                        dHInter = dMin + dDiff;
                    }
                    else
                    {
                        // pendenza in discesa
                        dHInter = dMax - dDiff;
                        if (bHInf)
                        {
                            dMin = dHInter;
                        }
                    }

                    // The horizontal cut line runs from the piece's start X to one unit past the
                    // current point's X, so it reaches over the newest segment.
                    cPointInt1 = new Point3d(cPointTmp.X, dHInter, 0);
                    Point3d cPointInt2 = new Point3d(cPointTmp2.X + 1, dHInter, 0);

                    List<Point3d> cPointsInt;
                    // When no crossing is found, the cut is skipped and the loop carries on with
                    // this point still in the piece.
                    GetIntersectPoints2D(cPointsPolyTmp, cPointInt1, cPointInt2, out cPointsInt);

                    if (cPointsInt.Count > 0)
                    {
                        // The current point is replaced by the crossing, so the finished piece
                        // ends exactly at the cut height.
                        cPointsPolyTmp[cPointsPolyTmp.Count - 1] = cPointsInt[0];
                        // Elevation of the piece's base, derived from its starting elevation.
                        // Example: starting elevation 100, start Y 50, dMin 40, dScaleY 1 and
                        // dYDiff 2 give 100 minus 10 minus 2 = 88.
                        dQuotaRif = dQuotaRif - ((cPointTmp.Y - dMin) * dScaleY) - dYDiff * dScaleY;
                        if (!bDrawQuotaRif)
                            cQuotaRifText.TextString = Math.Round(dQuotaRif, 2).ToString();
                        DrawPolySpezzSegment(csLayer, dFattScFinche, ref cPointsPolyTmp, ref cPointBase, dYDiff, dMin, bDrawQuotaRif, dQuotaRif, cPointsPolyProj, out cPolyTmpProj);
                        // DrawPolySpezzSegment has already shifted this list in place, so the
                        // output holds the drawn coordinates.
                        cPoliesOut.Add(cPointsPolyTmp);
                        if (cPolyTmpProj.Count > 1)
                            cPoliesProjOut.Add(cPolyTmpProj);
                        bDrawQuotaRif = true;

                        // The next piece starts at the crossing point, with its extremes reset to
                        // that height.
                        cPointsPolyTmp = new List<Point3d>();
                        cPointTmp = cPointsInt[0];
                        cPointsPolyTmp.Add(cPointTmp);
                        // The new piece's starting elevation comes from its drop below the first
                        // profile point: with dQuotaFirst 100, first Y 50, a crossing at 45 and
                        // dScaleY 1, it is 95.
                        dQuotaRif = dQuotaFirst - ((dHSup - cPointTmp.Y) * dScaleY);
                        dHInf = cPointTmp.Y;
                        dMax = dHInf;
                        dMin = dHInf;

                        // Stepping i back makes the loop handle the same source point again, now
                        // against the new piece that starts at the crossing.
                        i--;
                        continue;
                    }
                }

                // Reached only when no cut was made; the point becomes the previous height for the
                // next direction test.
                dHInf = dHCorr;
            }

            // The piece left after the last cut is drawn the same way, unless only its start point
            // remains.
            if (cPointsPolyTmp.Count >= 2)
            {
                dQuotaRif = dQuotaRif - ((cPointTmp.Y - dMin) * dScaleY) - dYDiff * dScaleY;
                if (!bDrawQuotaRif)
                    cQuotaRifText.TextString = Math.Round(dQuotaRif, 2).ToString();

                DrawPolySpezzSegment(csLayer, dFattScFinche, ref cPointsPolyTmp, ref cPointBase, dYDiff, dMin, bDrawQuotaRif, dQuotaRif, cPointsPolyProj, out cPolyTmpProj);
                cPoliesOut.Add(cPointsPolyTmp);
                if (cPolyTmpProj.Count > 1)
                    cPoliesProjOut.Add(cPolyTmpProj);
            }
        }

        /// <summary>
        /// Moves a piece so that its first point lands on cPointBase.X and its lowest height dMin
        /// lands on cPointBase.Y, then draws it as a polyline on csLayer. The caller's list is
        /// overwritten with the moved points. Example: base (1000, 200), first X 10 and dMin 40
        /// give a shift of (990, 160), so (10, 50) becomes (1000, 210).
        /// </summary>
        private static void DrawPolySpezzSegment(string csLayer, double dFattScFinche, ref List<Point3d> cPolyTmp, ref Point3d cPointBase, double dYDiff,
            double dMin, bool bDrawQuotaRif, double dQuotaRif, List<Point3d> cPointsPolyProj, out List<Point3d> cPolySegProj)
        {
            double dMoveX = cPointBase.X - cPolyTmp[0].X;
            double dMoveY = cPointBase.Y - dMin;

            cPolySegProj = new List<Point3d>();

            for (int i = 0; i < cPolyTmp.Count; i++)
            {
                Point3d cPointTmp = cPolyTmp[i];
                double dXCorr = cPointTmp.X + dMoveX;
                double dYCorr = cPointTmp.Y + dMoveY;

                Point3d cPointCorr = new Point3d(dXCorr, dYCorr, 0);

                cPolyTmp[i] = cPointCorr;

                // After the last point, the base moves along X only, so the next piece starts
                // where this one ended but at the same base height.
                if (i == cPolyTmp.Count - 1)
                    cPointBase = new Point3d(dXCorr, cPointBase.Y, 0);
            }

            AnpPromptMng.DrawPolyline(cPolyTmp, csLayer, false, 0);
            // Elevation marker drawn under the piece's first point, dYDiff below the base line. It
            // has a horizontal bar 2 times dFattScFinche above the tip, two strokes from the bar
            // down to the tip, and the rounded elevation as text above the bar, all scaled by
            // dFattScFinche.
            if (bDrawQuotaRif)
            {
                string cLayer = AnpCommon.LayerProfili;
                Point3d cInsPoint2 = new Point3d(cPolyTmp[0].X, cPointBase.Y - dYDiff, 0);
                // The bar's left end is offset by a fixed 2 units, while its other offsets scale
                // with dFattScFinche.
                AnpPromptMng.DrawLine(new Point3d(cInsPoint2.X - 2, cInsPoint2.Y + 2 * dFattScFinche, 0),
                    new Point3d(cInsPoint2.X + 10 * dFattScFinche, cInsPoint2.Y + 2 * dFattScFinche, 0), cLayer);
                AnpPromptMng.DrawLine(new Point3d(cInsPoint2.X + 2 * dFattScFinche, cInsPoint2.Y + 2 * dFattScFinche, 0),
                     new Point3d(cInsPoint2.X, cInsPoint2.Y, 0), cLayer);
                AnpPromptMng.DrawLine(new Point3d(cInsPoint2.X - 2 * dFattScFinche, cInsPoint2.Y + 2 * dFattScFinche, 0),
                     new Point3d(cInsPoint2.X, cInsPoint2.Y, 0), cLayer);

                AnpPromptMng.DrawText(Math.Round(dQuotaRif, 2).ToString(),
                    new Point3d(cInsPoint2.X, cInsPoint2.Y + 2.5 * dFattScFinche, 0), 1 * dFattScFinche, cLayer);
            }
        }
        #endregion profilo
        /// <summary>
        /// Replaces a polyline with a new one built from the points returned by AnpUtil.InvertList,
        /// keeping only the points and the layer of the original. A Polyline3d is redrawn as a 3D
        /// polyline and anything else as a 2D one. The original is deleted only after the new one
        /// is drawn.
        /// </summary>
        internal static void InvertPolyline(Entity cPolyEnt)
        {
            List<Point3d> cPoints = GetPoints3DFromPolyline(cPolyEnt.ObjectId);
            cPoints = AnpUtil.InvertList(cPoints);
            if (cPolyEnt is Polyline3d)
                AnpPromptMng.DrawPolyline3D(cPoints, cPolyEnt.Layer, false);
            else
                AnpPromptMng.DrawPolyline(cPoints, cPolyEnt.Layer, false, 0);

            AnpPromptMng.DeleteEntity(cPolyEnt);
        }

        /// <summary>
        /// Sums the lengths of the chosen lines, arcs, splines and polylines and reports the total
        /// with three decimals on the command line and in a message box. A nonzero result from
        /// SelectEntities ends the command with no output. Each length runs from the curve's start
        /// parameter to its end parameter, so it covers the whole curve. Entities that cannot be
        /// read are left out of the sum but still counted in the reported number.
        /// </summary>
        internal static void CalculateTotalLength()
        {
            ObjectId[] cEnts;
            if (AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE,SPLINE,LINE,ARC", AnpInfo.msgSelEnt, out cEnts) > 0)
                return;

            double dTotLen = 0;
            foreach (ObjectId cId in cEnts)
            {
                DBObject cObj;
                if (AnpPromptMng.GetEntityById(cId, out cObj))
                {
                    Autodesk.AutoCAD.DatabaseServices.Curve cPoly = cObj as Autodesk.AutoCAD.DatabaseServices.Curve;
                    double dParS = cPoly.StartParam;
                    double dParE = cPoly.EndParam;
                    dTotLen += Math.Abs(cPoly.GetDistanceAtParameter(dParE) - cPoly.GetDistanceAtParameter(dParS));
                }
            }

            // CAD
            AnpPromptMng.EditorWriteMessage(AnpInfo.msgEntitySelected + " " + cEnts.Length + " " + AnpInfo.msgTotalLen + " " + dTotLen.ToString("f3") + " ");

            // winform
            MessageBox.Show(AnpInfo.msgEntitySelected + " " + cEnts.Length + "\n" + AnpInfo.msgTotalLen + " " + dTotLen.ToString("f3") + " ");
        }
        /// <summary>
        /// Asks for one 3D polyline and rewrites the Z of its vertices as an even grade from the
        /// lowest to the highest existing Z, in vertex order, keeping X and Y. Example: five
        /// vertices whose Z lie between 10 and 18 get 10, 12, 14, 16 and 18, whatever their earlier
        /// order. A cancelled prompt ends the command.
        /// </summary>
        public static void ScalaQuotePoly3D()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptEntityOptions cPolyPromptOpt = new PromptEntityOptions("\nSeleziona una Polilinea 3D: ");
            cPolyPromptOpt.SetRejectMessage("\nL'oggetto selezionato non è una Polilinea 3D.");
            // The true argument asks for an exact class match, so only Polyline3d itself can be
            // picked.
            cPolyPromptOpt.AddAllowedClass(typeof(Polyline3d), true);

            //Selezione della polilinea
            PromptEntityResult cPolySele = ed.GetEntity(cPolyPromptOpt);
            if (cPolySele.Status != PromptStatus.OK)
            {
                return;
            }

            //Ottieni la lista attuale dei punti
            List<Point3d> cPointsPolyTemp = GetPoints3DFromPolyline(cPolySele.ObjectId);

            //Calcola Z minore e maggiore
            double minZ = cPointsPolyTemp.Min(p => p.Z);
            double maxZ = cPointsPolyTemp.Max(p => p.Z);

            // Writing to the database needs the document lock when this runs outside a normal
            // document command context.
            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction transaction = db.TransactionManager.StartTransaction())
                {
                    try
                    {

                        Polyline3d polyline3d = transaction.GetObject(cPolySele.ObjectId, OpenMode.ForWrite) as Polyline3d;
                        if (polyline3d == null)
                        {
                            // Returning inside the using block disposes the transaction without
                            // Commit, which discards it.
                            return;
                        }

                        // Vertex ids are gathered in the polyline's own order, so index i pairs
                        // with the i-th point read earlier.
                        List<ObjectId> vertexIdList = new List<ObjectId>();
                        foreach (ObjectId vertexId in polyline3d)
                        {
                            vertexIdList.Add(vertexId);
                        }

                        // The count comes from the points read before the transaction and bounds
                        // the index into the vertex ids.
                        int numVertices = cPointsPolyTemp.Count;

                        if (numVertices == 0)
                        {
                            ed.WriteMessage("\nLa polilinea non contiene vertici.");
                            return;
                        }

                        //step Z
                        double zStep = (numVertices > 1) ? (maxZ - minZ) / (numVertices - 1) : 0.0;

                        //Aggiorna le quote
                        for (int i = 0; i < numVertices; i++)
                        {
                            ObjectId vertexId = vertexIdList[i];
                            PolylineVertex3d vertex = transaction.GetObject(vertexId, OpenMode.ForWrite) as PolylineVertex3d;

                            if (vertex != null)
                            {
                                Point3d currentPos = vertex.Position;

                                //quota
                                double nextZ = minZ + (i * zStep);
                                vertex.Position = new Point3d(
                                    currentPos.X,
                                    currentPos.Y,
                                    nextZ
                                );
                            }
                        }

                        // Commit happens only after all vertices are set; any exception goes to
                        // the catch, which aborts, leaving the polyline as it was.
                        transaction.Commit();
                        ed.WriteMessage($"\n[Successo] Quote aggiornate con successo su {numVertices} vertici.");
                    }
                    catch (System.Exception ex)
                    {
                        ed.WriteMessage("\nErrore durante l'elaborazione: " + ex.Message);
                        transaction.Abort();
                    }
                }
            }
        }
        /// <summary>
        /// Replaces each selected curve with a 3D polyline through dSeg + 1 points spaced evenly by
        /// length along it, on the same layer, then deletes the curve. Example: a curve 50 long
        /// with 10 segments gives points at 0, 5, up to 50. Returns Error when selection fails, the
        /// count is not positive or an exception occurs; an exception's message goes to LastError.
        /// </summary>
        public static AnpCommon.Status SegsLine()
        {
            try
            {
                ObjectId[] cEnts;
                if (AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE,SPLINE,LINE,ARC", AnpInfo.msgSelEnt, out cEnts) > 0)
                    return AnpCommon.Status.Error;
                int dSeg = 0;
                AnpPromptMng.GetIntValue(AnpInfo.msgSegmentNumber, out dSeg, 10);
                if (dSeg <= 0)
                    return AnpCommon.Status.Error;

                foreach (ObjectId cId in cEnts)
                {
                    DBObject cObj;
                    List<Point3d> cPoints = new List<Point3d>();
                    if (AnpPromptMng.GetEntityById(cId, out cObj))
                    {
                        Autodesk.AutoCAD.DatabaseServices.Curve cCurve = cObj as Autodesk.AutoCAD.DatabaseServices.Curve;
                        if (cCurve == null)
                            continue;
                        double dParS = cCurve.StartParam;
                        double dParE = cCurve.EndParam;
                        double dTotLen = Math.Abs(cCurve.GetDistanceAtParameter(dParE) - cCurve.GetDistanceAtParameter(dParS));
                        // Zero-length curves are left in the drawing untouched.
                        if (dTotLen == 0)
                            continue;
                        // scale is the length of one segment; through rounding, i times scale can
                        // end slightly past dTotLen.
                        double scale = dTotLen / dSeg;
                        for (int i = 0; i <= dSeg; i++)
                        {
                            double distance = i * scale;
                            // Ensure the distance does not exceed the total length
                            if (distance > dTotLen)
                                distance = dTotLen;

                            Point3d point3d = cCurve.GetPointAtDist(distance);
                            cPoints.Add(point3d);
                        }
                        // The curve is deleted only after its replacement has been drawn.
                        AnpPromptMng.DrawPolyline3D(cPoints, cCurve.Layer, false);
                        AnpPromptMng.DeleteEntity(cCurve);
                    }
                }
                return AnpCommon.Status.Ok;
            }
            catch (Exception err)
            {
                LastError = err.Message;
                return AnpCommon.Status.Error;
            }

        }

        /// <summary>
        /// Joins two point rows into one closed outline by reversing the right row and appending it
        /// to the left. For example, left A, B, C and right D, E, F give A, B, C, F, E, D. Both
        /// lists passed in are changed in place. A row with fewer than two points gives null.
        /// </summary>
        public static Polyline CreateClosedPolyFromArrays(List<Point3d> cLPoints, List<Point3d> cRPoints, string csLayer)
        {
            if (cLPoints.Count < 2)
                return null;
            if (cRPoints.Count < 2)
                return null;
            cRPoints.Reverse();
            cLPoints.AddRange(cRPoints);
            return AnpPromptMng.AddPolyline(cLPoints, csLayer, true, 0);
        }

        /// <summary>
        /// Builds a lightweight polyline in memory from each point's X and Y, dropping Z, with no
        /// bulges or widths; it is not added to any database. SetDatabaseDefaults runs before the
        /// layer is set, so a given layer stays, and an empty one leaves the default.
        /// </summary>
        public static Polyline CreatePolyFromArrays(List<Point3d> Points, string csLayer = "", bool bClosed = false)
        {
            Polyline polyLine = new Polyline((int)Points.Count);
            for (int i = 0; i < Points.Count; i++)
                polyLine.AddVertexAt(i, new Point2d(Points[i].X, Points[i].Y), 0, 0, 0);

            polyLine.SetDatabaseDefaults();

            if (!string.IsNullOrEmpty(csLayer))
                polyLine.Layer = csLayer;
            polyLine.Closed = bClosed;
            return polyLine;
        }

        /// <summary>
        /// Creates a spline fitted through ptColl with fit tolerance 0, so it passes through the
        /// points. The layer is set only when given, and the spline is not added to the drawing.
        /// </summary>
        public static Spline SpLine(Point3dCollection ptColl,
             bool bClosed, string csLayer)
        {
            Spline curve = new Spline(ptColl,
                    0, 0.0);

            curve.SetDatabaseDefaults();

            if (!string.IsNullOrEmpty(csLayer))
                curve.Layer = csLayer;

            return curve;
        }

        /// <summary>
        /// Builds a simple 3D polyline through the points with the given closed flag, not added to
        /// any database. On an exception the message is written out and null is returned.
        /// </summary>
        public static Polyline3d Polyline(Point3dCollection cPointsList,
            bool bClosed, string csLayer)
        {
            try
            {

                Polyline3d polyLine = new Polyline3d(Poly3dType.SimplePoly, cPointsList, bClosed);

                polyLine.SetDatabaseDefaults();

                if (!string.IsNullOrEmpty(csLayer))
                    polyLine.Layer = csLayer;

                return polyLine;

            }
            catch (Exception es)
            {
                AnpPromptMng.WriteMessage("Unexpected Error: " + es.ToString());
                return null;
            }
        }

        /// <summary>
        /// 2D counterpart of the Point3d builder, without a layer. The Closed flag is set first,
        /// and the result stays outside the database.
        /// </summary>
        public static Polyline CreatePolyFromArrays(List<Point2d> Points, bool bClosed = false)
        {
            Polyline polyLine = new Polyline((int)Points.Count);
            polyLine.Closed = bClosed;
            for (int i = 0; i < Points.Count; i++)
                polyLine.AddVertexAt(i, new Point2d(Points[i].X, Points[i].Y), 0, 0, 0);

            polyLine.SetDatabaseDefaults();

            return polyLine;
        }

        /// <summary>
        /// Lifts each 2D point to Z 0 and builds the spline from the 3D list.
        /// </summary>
        public static Spline CreateSpLine(List<Point2d> cPoints)
        {
            List<Point3d> cPoint3dList = new List<Point3d>();
            foreach (Point2d cPoint in cPoints)
            {
                Point3d cPoint3d = new Point3d(cPoint.X, cPoint.Y, 0);
                cPoint3dList.Add(cPoint3d);
            }

            return CreateSpLine(cPoint3dList);
        }

        /// <summary>
        /// Builds a spline that uses the points as control points rather than passing through them.
        /// Equal runs of zeros and ones in the knot vector, with degree one less than the point
        /// count, make a single Bezier segment from the first point to the last. An empty list
        /// gives null, and any exception from the Spline constructor is stored in LastError and
        /// yields null.
        /// </summary>
        public static Spline CreateSpLine(List<Point3d> cPoints)
        {
            if (cPoints.Count <= 0)
                return null;
            try
            {
                Point3dCollection Points = new Point3dCollection(cPoints.ToArray());
                DoubleCollection knots = new DoubleCollection();
                DoubleCollection knotsWgts = new DoubleCollection();
                int deg = 2;
                // The three-point branch gives the same result as the general rule: the second
                // loop runs from 4 to 6 only to add three ones, so the knots are 0,0,0,1,1,1 for
                // degree 2.
                if (cPoints.Count == 3)
                {
                    for (int i = 0; i < 3; i++)
                        knots.Add(0);
                    for (int i = 4; i < 7; i++)
                        knots.Add(1);
                }
                else
                {
                    // Otherwise the degree is the point count minus one, with as many zeros and
                    // as many ones as there are points. That knot count is points plus degree plus 1.
                    deg = cPoints.Count - 1;
                    for (int i = 0; i < cPoints.Count; i++)
                        knots.Add(0);
                    for (int i = 0; i < cPoints.Count; i++)
                        knots.Add(1);

                }
                // The false flags and the empty weight collection make the spline open,
                // non-periodic and non-rational.
                Spline curve = new Spline(deg, false, false, false, Points, knots, knotsWgts,
                    0.0, 0.0);

                curve.SetDatabaseDefaults();
                curve.Type = SplineType.ControlPoints;

                return curve;

            }
            catch (Exception err)
            {
                LastError = err.Message;
                return null;
            }
        }

        /// <summary>
        /// Like the other builders, but each node supplies its 2D point and its bulge, so arc
        /// segments are kept.
        /// </summary>
        public static Polyline CreatePolyFromArrays(List<AnpPolyNode> Points, bool bClosed = false)
        {
            Polyline polyLine = new Polyline((int)Points.Count);
            polyLine.Closed = bClosed;
            for (int i = 0; i < Points.Count; i++)
            {
                AnpPolyNode node = Points[i];
                polyLine.AddVertexAt(i, node.P1, node.Bulge, 0, 0);
            }
            polyLine.SetDatabaseDefaults();
            return polyLine;
        }

        /// <summary>
        /// Puts a curve built elsewhere into model space and returns it, now stored in the drawing,
        /// or returns null with LastError on failure. SetDatabaseDefaults runs here again and
        /// resets properties such as the layer to the drawing's current settings. A layer set by a
        /// builder therefore survives only if it is passed again as csLayerName.
        /// </summary>
        public static Curve AddPolyline(Curve acPoly, string csLayerName)
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;

                using (doc.LockDocument())
                {
                    using (Transaction cTransaction = db.TransactionManager.StartTransaction())
                    {

                        BlockTable bt = cTransaction.GetObject(db.BlockTableId,
                                                                    OpenMode.ForRead) as BlockTable;

                        BlockTableRecord btr = cTransaction.GetObject(bt[BlockTableRecord.ModelSpace],
                                                                       OpenMode.ForWrite) as BlockTableRecord;
                        acPoly.SetDatabaseDefaults();
                        if (!string.IsNullOrEmpty(csLayerName))
                            acPoly.Layer = csLayerName;

                        btr.AppendEntity(acPoly);
                        // AddNewlyCreatedDBObject ties the new object to the transaction, so
                        // Commit keeps it in the drawing.
                        cTransaction.AddNewlyCreatedDBObject(acPoly, true);

                        cTransaction.Commit();
                        return acPoly;
                    }
                }
            }
            catch (Exception err)
            {
                LastError = err.Message;
                return null;
            }
        }

        /// <summary>
        /// Extrudes the polyline to a solid through AnpPromptMng.ExtrudePolylineToSolid only when
        /// its first and last points coincide, that is when the outline closes on itself. The
        /// returned value is false in both cases.
        /// </summary>
        public static bool ExtrudePolyline(DBObject cPolyDb, string csLayer, double dZ)
        {
            object cObj = cPolyDb as Polyline;
            List<Point3d> cPoints = GetPoints3DFromPolyline(cObj as Polyline);

            if (cPoints[0] == cPoints[cPoints.Count - 1])
            {
                AnpPromptMng.ExtrudePolylineToSolid(cObj as Polyline, csLayer, dZ);
            }
            return false;
        }

        /// <summary>
        /// Turns a closed curve into a region, moves the region along Z by dStart minus dSp and
        /// extrudes it by dSp. For an upward-facing region at Z 0, dStart 10 and dSp 3 give a solid
        /// from 7 to 10. The region is added to model space only when csLayer2D is given, and the
        /// solid only when csLayer3D is given. Returns true after commit, and false when no region
        /// can be made or an exception occurs.
        /// </summary>
        public static bool ExtrudePolyline(Entity cEnt, string csLayer2D, string csLayer3D,
            double dStart, double dSp)
        {
            Entity entExtruded = null;
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;

                using (doc.LockDocument())
                {
                    {
                        Autodesk.AutoCAD.EditorInput.Editor ed =
                                        doc.Editor;


                        Transaction tr = db.TransactionManager.StartTransaction();
                        using (tr)
                        {
                            try
                            {
                                Solid3d sol = new Solid3d();

                                //I want to see AutoCAD's history is AcDbSolid
                                //(.dwg files higher than 2000)
                                sol.RecordHistory = true;
                                sol.ShowHistory = true;

                                DBObjectCollection objs = new DBObjectCollection();

                                objs.Add(cEnt);

                                DBObjectCollection regionCollecton
                                    = new DBObjectCollection();

                                // Region.CreateFromCurves builds regions only from closed loops,
                                // so an open curve leads to the empty case below.
                                regionCollecton = Region.CreateFromCurves(objs);

                                if (regionCollecton.Count == 0)
                                {
                                    ed.WriteMessage("\nFailed to create region\n");
                                    // Returning here disposes the uncommitted transaction, so
                                    // nothing is added to the drawing.
                                    return false;
                                }

                                Region region = (Region)regionCollecton[0];

                                region.SetDatabaseDefaults();
                                if (!string.IsNullOrEmpty(csLayer2D))
                                    region.Layer = csLayer2D;
                                Point3d origin = new Point3d(0, 0, 0);
                                Point3d pt = new Point3d(0, 0, dStart - dSp);
                                Vector3d disp = origin.GetVectorTo(pt);
                                // The region is moved before extruding, so the solid starts at the
                                // shifted height, and a kept region is stored at that height too.
                                region.TransformBy(Matrix3d.Displacement(disp));

                                sol.Extrude(region, dSp, 0);
                                entExtruded = sol;
                                // SetDatabaseDefaults runs before the layer assignment, so a given
                                // layer replaces the default one.
                                entExtruded.SetDatabaseDefaults();
                                if (!string.IsNullOrEmpty(csLayer3D))
                                    entExtruded.Layer = csLayer3D;


                                BlockTable bt = (BlockTable)tr.GetObject(
                                                          db.BlockTableId,
                                                            OpenMode.ForRead);
                                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                                                            bt[BlockTableRecord.ModelSpace],
                                                            OpenMode.ForWrite);

                                if (!string.IsNullOrEmpty(csLayer2D))
                                {
                                    btr.AppendEntity(region);
                                    tr.AddNewlyCreatedDBObject(region, true);
                                }
                                if (!string.IsNullOrEmpty(csLayer3D))
                                {
                                    btr.AppendEntity(entExtruded);
                                    tr.AddNewlyCreatedDBObject(entExtruded, true);
                                }
                                tr.Commit();
                            }
                            catch (Exception err)
                            {
                                LastError = err.Message;
                                return false;
                            }
                        }
                    }
                    // Reached only when the inner block completes without an exception.
                    return true;
                }
            }
            catch (Exception err)
            {
                LastError = err.Message;
                return false;
            }

        }

        /// <summary>
        /// Inizia il disegno di una polilinea
        /// </summary>
        /// <returns></returns>
        public static AnpPolyLineToken StartPoly()
        {
            return new AnpPolyLineToken();
        }

        /// <summary>
        /// Approximates a spline by the circular arc through its start point, a middle point and
        /// its end point, dropping Z. The middle parameter is (EndParam minus StartParam) / 2,
        /// which is the middle of the range when StartParam is 0. Exceptions go back to the caller.
        /// </summary>
        private static CircularArc2d CreateArc(Spline cSpLine)
        {
            try
            {
                var dSPar = cSpLine.StartParam;
                var dEPar = cSpLine.EndParam;

                var cP_S = cSpLine.GetPointAtParameter(dSPar);
                var cP_I = cSpLine.GetPointAtParameter((dEPar - dSPar) / 2);
                var cP_E = cSpLine.GetPointAtParameter(dEPar);

                return new CircularArc2d(new Point2d(cP_S.X, cP_S.Y), new Point2d(cP_I.X, cP_I.Y), new Point2d(cP_E.X, cP_E.Y));
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Builds an Arc entity at Z 0 from the 2D arc's center, radius and start and end angles.
        /// It is not added to the drawing, and exceptions go back to the caller.
        /// </summary>
        private static Autodesk.AutoCAD.DatabaseServices.Arc CreateArc(CircularArc2d cArc2d)
        {
            try
            {
                double z = 0;
                Point3d center = new Point3d(cArc2d.Center.X, cArc2d.Center.Y, z);
                Autodesk.AutoCAD.DatabaseServices.Arc cArc = new Autodesk.AutoCAD.DatabaseServices.Arc(
                    center, cArc2d.Radius, cArc2d.StartAngle, cArc2d.EndAngle);
                return cArc;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
