using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace AnalistPrj
{
    /// <summary>
    /// Comando: HATCH2PLINE
    ///
    /// Converte tutti gli oggetti Hatch nello spazio corrente in polilinee chiuse,
    /// rimuovendo il retino. La polilinea risultante conserva layer, quota e normale del bordo.
    ///
    /// Funziona sullo spazio corrente (Model o layout attivo).
    /// I loop di testo, non chiusi o isole di testo vengono ignorati.
    /// </summary>
    public sealed class HatchToPolylineCmd
    {
        // ── Risoluzione tessellation arco/ellisse/spline in polilinea ──
        // 32 segmenti = compromesso fra fedeltà visiva e dimensione del dato.
        // Per arrotondamenti molto fini alzare a 64; per dati piccoli va bene 16.
        private const int N_TESS_SEGMENTS = 32;

        // ── Tolleranza nei confronti di angoli/distanze ──
        private const double D_COINCIDENCE_TOL = 1e-6;   // distanza che consideriamo "stesso punto"
        private const double D_FULL_CIRCLE_TOL = 1e-9;   // tolleranza su sweep ≈ 2π
        /// <summary>
        /// Beyond half a turn a single bulge would exceed 1 in magnitude, and tan(θ/4) grows
        /// without bound as θ nears 2π.
        /// </summary>
        private const double D_SPLIT_THRESHOLD = Math.PI; // oltre 180° splittiamo l'arco

        #region Command Entry

        [CommandMethod("HATCH2PLINE", CommandFlags.UsePickSet)]
        public void ExecHatchToPolyline()
        {
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            int nHatchConv = 0;
            int nPlineOut  = 0;
            // Counts loops rejected by type and loops that produced fewer than two vertices.
            int nLoopSkip  = 0;

            // Stato originale dei layer lockati, da ripristinare al termine.
            Dictionary<string, bool> layerLockState = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

            using (doc.LockDocument())
            {
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTableRecord btr = (BlockTableRecord)ta.GetObject(
                            db.CurrentSpaceId, OpenMode.ForRead);

                        // --- raccoglie gli hatch prima di iterare (body cambia durante l'append) ---
                        List<ObjectId> lstHatch = new List<ObjectId>();
                        RXClass hc = RXObject.GetClass(typeof(Hatch));

                        foreach (ObjectId id in btr)
                            if (id.ObjectClass.IsDerivedFrom(hc))
                                lstHatch.Add(id);

                        if (lstHatch.Count == 0)
                        {
                            ed.WriteMessage("\n[HATCH2PLINE] Nessun hatch trovato nello spazio corrente.");
                            // Committed even though nothing changed, so the transaction is not
                            // aborted on dispose.
                            ta.Commit();
                            return;
                        }

                        ed.WriteMessage(
                            $"\n[HATCH2PLINE] Trovati {lstHatch.Count} hatch. " +
                            "Conversione in corso...");

                        // --- salva lo stato dei layer lockati e li sblocca temporaneamente ---
                        HashSet<string> lstLayer = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        // Layer names are case-insensitive in the drawing, so each layer record is
                        // visited once however its hatches spell it.
                        foreach (ObjectId id in lstHatch)
                        {
                            Hatch hp = (Hatch)ta.GetObject(id, OpenMode.ForRead);
                            lstLayer.Add(hp.Layer);
                        }

                        LayerTable lt = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                        foreach (string ln in lstLayer)
                        {
                            // Names absent from the table are neither recorded nor unlocked.
                            if (!lt.Has(ln)) continue;
                            ObjectId idLt = lt[ln];
                            LayerTableRecord ltr = (LayerTableRecord)ta.GetObject(idLt, OpenMode.ForRead);
                            bool bLocked = ltr.IsLocked;
                            // Every visited layer is recorded, but the restore step relocks only
                            // those stored as true.
                            layerLockState[ln] = bLocked;
                            if (bLocked)
                            {
                                ltr.UpgradeOpen();
                                // Unlocked because erasing the hatch below would fail on a locked
                                // layer.
                                ltr.IsLocked = false;
                            }
                        }

                        // --- conversione ---
                        btr.UpgradeOpen();

                        foreach (ObjectId idHatch in lstHatch)
                        {
                            Hatch hatch = (Hatch)ta.GetObject(idHatch, OpenMode.ForRead);

                            string sLayer   = hatch.Layer;
                            Vector3d v3Norm = hatch.Normal;
                            double   dElev  = hatch.Elevation;
                            // Loop geometry is 2D in the hatch's own plane, so normal and
                            // elevation are copied to put the outlines in that same plane.
                            int      nLoop  = hatch.NumberOfLoops;

                            List<Polyline> lstPline = new List<Polyline>(nLoop);

                            for (int i = 0; i < nLoop; i++)
                            {
                                HatchLoop loop = hatch.GetLoopAt(i);

                                // Evita loop di testo, non chiusi o isole di testo.
                                if (ShouldSkipLoop(loop.LoopType))
                                {
                                    nLoopSkip++;
                                    continue;
                                }

                                Polyline pline;

                                // Polyline-type loops already carry bulge vertices; other loops
                                // carry separate Curve2d edges.
                                if (loop.IsPolyline)
                                {
                                    pline = BuildFromBulgeVertices(loop.Polyline);
                                }
                                else
                                {
                                    pline = BuildFromCurve2dCollection(loop.Curves);
                                }

                                // Fewer than two vertices cannot form a closed outline. The
                                // polyline is not yet in the database, so it must be disposed
                                // here.
                                if (pline == null || pline.NumberOfVertices < 2)
                                {
                                    nLoopSkip++;
                                    pline?.Dispose();
                                    continue;
                                }

                                // Closed supplies the edge from the last vertex back to the first,
                                // so the builders never add a loop's final endpoint. The last
                                // vertex's bulge shapes that closing edge.
                                pline.Closed           = true;
                                pline.Layer            = sLayer;
                                pline.Normal           = v3Norm;
                                pline.Elevation        = dElev;
                                lstPline.Add(pline);
                            }

                            // Inserisci le polilinee in spazio corrente, poi elimina l'hatch.
                            foreach (Polyline pl in lstPline)
                            {
                                // Added only after every loop of this hatch has been built, so a
                                // hatch's outlines go in together.
                                btr.AppendEntity(pl);
                                ta.AddNewlyCreatedDBObject(pl, true);
                                nPlineOut++;
                            }

                            if (lstPline.Count == 0) continue;

                            // Eliminiamo l'hatch.
                            hatch.UpgradeOpen();
                            hatch.Erase(true);
                            nHatchConv++;
                        }

                        // --- ripristina lo stato dei layer lockati ---
                        RestoreLayerLockStates(ta, lt, layerLockState);

                        // The relock runs inside this same transaction and becomes permanent only
                        // with this commit.
                        ta.Commit();
                        ed.WriteMessage(
                            $"\n[HATCH2PLINE] Completato: {nHatchConv} hatch → {nPlineOut} polilinee." +
                            (nLoopSkip > 0 ? $" ({nLoopSkip} loop ignorati)" : string.Empty));
                    }
                    catch (System.Exception ex)
                    {
                        ed.WriteMessage($"\n[HATCH2PLINE] ERRORE: {ex.Message}");
                        // After rethrow the transaction is disposed uncommitted, so the
                        // conversions and the layer unlocks are all rolled back together.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Ripristina lo stato lock per ogni layer precedentemente lockato.
        /// </summary>
        private static void RestoreLayerLockStates(
            Transaction ta,
            LayerTable lt,
            Dictionary<string, bool> dict)
        {
            foreach (KeyValuePair<string, bool> kvp in dict)
            {
                if (!kvp.Value) continue;                   // non era lockato
                if (!lt.Has(kvp.Key)) continue;

                LayerTableRecord ltr = (LayerTableRecord)ta.GetObject(lt[kvp.Key], OpenMode.ForWrite);
                ltr.IsLocked = true;
            }
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Loop da saltare: bordi di testo, loop non chiusi e isole di testo.
        /// </summary>
        private static bool ShouldSkipLoop(HatchLoopTypes t)
            => (t & (HatchLoopTypes.Textbox | HatchLoopTypes.NotClosed | HatchLoopTypes.TextIsland)) != 0;


        /// <summary>
        /// Costruisce una polilinea chiusa a partire da vertici già con bulge
        /// (loop di tipo Polyline).
        /// </summary>
        private static Polyline BuildFromBulgeVertices(BulgeVertexCollection bvc)
        {
            // A null result here is counted as a skipped loop by the caller.
            if (bvc == null || bvc.Count < 2) return null;

            Polyline pl = new Polyline(bvc.Count);
            for (int i = 0; i < bvc.Count; i++)
            {
                BulgeVertex bv = bvc[i];
                // Bulges are copied unchanged and widths are set to zero.
                pl.AddVertexAt(i, bv.Vertex, bv.Bulge, 0.0, 0.0);
            }
            return pl;
        }


        /// <summary>
        /// Costruisce una polilinea chiusa a partire da una collezione di Curve2d
        /// (sequenza di Lines + CircularArcs + NURBS/Ellipse/Spline).
        /// 
        /// Conversione AutoCAD → Polyline:
        ///   bulge = tan(θ/4), θ = sweep dell'arco (rad)
        ///   θ &gt; 0  → arco in senso antiorario
        ///   θ &lt; 0  → arco in senso orario
        /// </summary>
        private static Polyline BuildFromCurve2dCollection(Curve2dCollection curves)
        {
            if (curves == null || curves.Count == 0) return null;

            var lst = new List<(Point2d pt, double bulge)>();

            foreach (Curve2d c in curves)
            {
                switch (c)
                {
                    // ── Retta ──
                    case LineSegment2d line:
                        // Only the start point is stored; the end arrives as the next edge's start
                        // or through the closing edge. This relies on the edges being consecutive.
                        AddLinearSegment(lst, line);
                        break;

                    // ── Arco circolare ──
                    case CircularArc2d arc:
                        AddCircularArcSegment(lst, arc);
                        break;

                    // ── Ellisse (campiona: AutoCAD non ha EllipticalArcSegment in Polyline) ──
                    case EllipticalArc2d elArc:
                        AddTessellatedSegment(lst, elArc);
                        break;

                    // ── Spline NURBS (campiona) ──
                    case NurbCurve2d nurb:
                        AddTessellatedSegment(lst, nurb);
                        break;

                    // ── Fallback generico: campionamento parametrico ──
                    default:
                        AddTessellatedSegment(lst, c);
                        break;
                }
            }

            // Checked both before and after duplicate removal, since removal can leave a single
            // point.
            if (lst.Count < 2) return null;

            // ── Rimuove il punto di chiusura duplicato (se l'hatch è già chiuso) ──
            RemoveClosingDuplicate(lst);
            if (lst.Count < 2) return null;

            Polyline pline = new Polyline(lst.Count);
            for (int i = 0; i < lst.Count; i++)
            {
                var (pt, bu) = lst[i];
                pline.AddVertexAt(i, pt, bu, 0.0, 0.0);
            }
            return pline;
        }


        // ── Segment helpers ──

        private static void AddLinearSegment(
            List<(Point2d, double)> lst,
            LineSegment2d line)
        {
            lst.Add((line.StartPoint, 0.0));
        }


        private static void AddCircularArcSegment(
            List<(Point2d, double)> lst,
            CircularArc2d arc)
        {
            // Sweep orientato: positivo = CCW, negativo = CW
            double dSweep = ComputeSignedSweep(arc);
            double dAbsSweep = Math.Abs(dSweep);

            // Cerchio completo: due archi da π ciascuno (metodo classico AutoCAD)
            bool bSamePoint     = arc.StartPoint.GetDistanceTo(arc.EndPoint) < D_COINCIDENCE_TOL;
            // A start equal to the end, or a sweep within tolerance of 2π, is treated as a full
            // circle.
            bool bNearlyFullCir = Math.Abs(dAbsSweep - (2.0 * Math.PI)) < D_FULL_CIRCLE_TOL;

            // A bulge vertex cannot describe 360°, so the circle is built as two half arcs with
            // bulge ±1 (tan(π/4) = 1). Example: centre (0,0) and start (2,0) give pt2 (-2,0).
            if (bSamePoint || bNearlyFullCir)
            {
                // Punto speculare rispetto al centro: gira 360° = primo arco da π
                Point2d pt2 = new Point2d(
                    2.0 * arc.Center.X - arc.StartPoint.X,
                    2.0 * arc.Center.Y - arc.StartPoint.Y);

                double dSign = arc.IsClockWise ? -1.0 : 1.0;
                lst.Add((arc.StartPoint, dSign));
                lst.Add((pt2,             dSign));
                return;
            }

            // Arco oltre π: splittiamo in due per evitare artefatti di tessellazione
            if (dAbsSweep > D_SPLIT_THRESHOLD)
            {
                // The parameter midpoint must split the arc into two halves of θ/2 each, because
                // both halves share one bulge.
                Interval iv = arc.GetInterval();
                Point2d ptMid = ((Curve2d)arc).EvaluatePoint(
                    (iv.LowerBound + iv.UpperBound) / 2.0);

                // Example: a 270° sweep gives two 135° halves, and the bulge is tan(33.75°) ≈
                // 0.668.
                double dBulge = Math.Tan(dSweep / 8.0);   // la metà arco ha sweep θ/2 → bulge = tan(θ/8)

                lst.Add((arc.StartPoint, dBulge));
                lst.Add((ptMid,           dBulge));
            }
            else
            {
                // Arco: concatena start→end con bulge = tan(θ/4)
                double dBulge = Math.Tan(dSweep / 4.0);
                lst.Add((arc.StartPoint, dBulge));
            }
        }


        /// <summary>
        /// Campiona curve non-arco (ellittiche, NURBS, ecc.) in N_TESS_SEGMENTS.
        /// Punti intermedi con bulge=0 (segmento rettilineo).
        /// </summary>
        private static void AddTessellatedSegment(
            List<(Point2d, double)> lst,
            Curve2d curve)
        {
            Interval iv = curve.GetInterval();
            double dStart = iv.LowerBound;
            // Example: the interval [0, 2π] gives a step of about 0.196.
            double dStep  = (iv.UpperBound - dStart) / N_TESS_SEGMENTS;

            for (int i = 0; i < N_TESS_SEGMENTS; i++)
            {
                // i stops at 31, so the upper bound is never sampled and a closed ellipse does not
                // repeat its start point.
                double dParam = dStart + i * dStep;
                Point2d pt    = curve.EvaluatePoint(dParam);
                lst.Add((pt, 0.0));
            }
            // Non aggiungiamo l'ultimo punto: lo aggiunge la chiusura o il segmento successivo.
        }


        // ── Geometria ──

        /// <summary>
        /// Sweep orientato in radianti (positivo = CCW).
        /// </summary>
        private static double ComputeSignedSweep(CircularArc2d arc)
        {
            Vector2d v1 = arc.StartPoint - arc.Center;
            Vector2d v2 = arc.EndPoint   - arc.Center;

            double dCross = v1.X * v2.Y - v1.Y * v2.X;
            double dDot   = v1.X * v2.X + v1.Y * v2.Y;
            // Atan2 of cross and dot gives the angle from v1 to v2 in (-π, π], but that angle does
            // not yet know the arc's direction.
            double dRaw   = Math.Atan2(dCross, dDot);

            // Allinea il segno alla direzione reale dell'oggetto
            if (!arc.IsClockWise)
            {
                // The counter-clockwise result lies in (0, 2π]. Coincident ends (raw 0) become 2π.
                // Example: centre (0,0) from (1,0) to (0,-1) gives raw -π/2, which becomes 3π/2.
                if (dRaw <= 0.0) dRaw += 2.0 * Math.PI;
                return dRaw;
            }
            else
            {
                // The clockwise result lies in [-2π, 0), mirroring the counter-clockwise case.
                if (dRaw >= 0.0) dRaw -= 2.0 * Math.PI;
                return dRaw;
            }
        }


        /// <summary>
        /// Se il primo e l'ultimo vertice coincidono entro D_COINCIDENCE_TOL, rimuove l'ultimo.
        /// </summary>
        private static void RemoveClosingDuplicate(List<(Point2d, double)> lst)
        {
            if (lst.Count < 2) return;

            var first = lst[0];
            var last  = lst[lst.Count - 1];

            // With Closed set, a repeated first point would add a zero-length edge. Only the last
            // entry is compared, so at most one point is removed.
            if (first.Item1.GetDistanceTo(last.Item1) < D_COINCIDENCE_TOL)
                lst.RemoveAt(lst.Count - 1);
        }

        #endregion
    }
}
