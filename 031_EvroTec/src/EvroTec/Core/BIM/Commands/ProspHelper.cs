/*
 * Marks closed polylines in model space as room boundaries and draws analytic lines across them
 * through a picked point. EVROTEC_PRSP stores a text tag in an XRecord on one chosen closed
 * polyline. EVROTEC_VRT, EVROTEC_ORZ and EVROTEC_CRS loop over picks and call ExecuteLines, which
 * gathers every tagged closed polyline, crosses each with an unbounded line through the pick along
 * the UCS Y and/or X axis, and spans the smallest enclosing boundary from the nearest crossing
 * behind to the nearest ahead. Each new line goes on a layer ending in _PRSP and records its
 * source boundary's handle. EVROTEC_PRSP_DIAG runs the same crossing test read-only and prints its
 * intermediate numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// The static Execute methods take a Document and return a ProspResult holding messages instead
    /// of writing to the editor; the command methods print those messages.
    /// </summary>
    public class ProspHelper
    {
        /// <summary>
        /// Distance tolerance in drawing units: a crossing with |T| below it means the pick lies on
        /// the boundary, and a sorted crossing closer than this to the previous one is merged into
        /// it.
        /// </summary>
        private const double TOL = 0.001;

        // ── XData anahtarları ──
        private const string TAG_KEY = "BIM_TAG";
        /// <summary>
        /// Text stored under TAG_KEY; CollectBoundaries compares it case-insensitively, so
        /// "boundary_prsp" also qualifies.
        /// </summary>
        private const string TAG_BOUNDARY = "BOUNDARY_PRSP";
        /// <summary>
        /// Key of the XRecord written on each generated line, holding the handle of the boundary it
        /// was cut from, as text.
        /// </summary>
        private const string BOUNDARY_SRC_KEY = "BOUNDARY_SRC";
        /// <summary>
        /// Layer name suffix; a current layer already ending in it, in any case, is used directly
        /// for new lines.
        /// </summary>
        private const string SUFFIX_PRSP = "_PRSP";

        // ══════════════════════════════════════════
        //  EVROTEC_PRSP — Mahal Sınırı Etiketleme
        // ══════════════════════════════════════════

        [CommandMethod("EVROTEC_PRSP")]
        public void EvrotecPrsp()
        {
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            PromptEntityOptions peo = new PromptEntityOptions("\n" + Properties.Resource.prospPrmSelectBoundary);
            peo.SetRejectMessage("\n  " + Properties.Resource.prospErrSelectPolyline);
            // The true flag admits Polyline and its subclasses; any other entity gets the reject
            // message and the prompt repeats.
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AllowNone = false;

            PromptEntityResult per = ed.GetEntity(peo);
            // Escape or any other non-OK status ends the command before the database is touched.
            if (per.Status != PromptStatus.OK) return;

            try
            {
                // Only BoundaryId is set, and ExecuteTag reads nothing else from p.
                ProspTagParams p = new ProspTagParams();
                p.BoundaryId = per.ObjectId;
                ProspResult res = ExecuteTag(doc, p);
                // Messages carry their own leading newline and indentation, so they are written
                // unchanged.
                foreach (string m in res.Messages) ed.WriteMessage(m);
            }
            catch (global::System.Exception ex)
            {
                // Exceptions from ExecuteTag are reported and swallowed, so the command still ends
                // normally.
                ed.WriteMessage("\n  " + string.Format(Properties.Resource.prospErrCommand, "EVROTEC_PRSP", ex.Message) + "\n");
            }
        }

        // ── Tek etiketleme — standalone + toplu aynı yol ──

        public static ProspResult ExecuteTag(Document doc, ProspTagParams p)
        {
            Database db = doc.Database;
            ProspResult res = new ProspResult();

            // The read, the checks and the write share one lock and one transaction; the early
            // returns abort, so nothing is written for a rejected boundary.
            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // 'as' yields null for an object that is not a Polyline, which is reported
                    // instead of thrown.
                    Polyline pline = tr.GetObject(p.BoundaryId, OpenMode.ForRead) as Polyline;
                    if (pline == null)
                    {
                        res.Messages.Add("\n  " + Properties.Resource.prospErrNotPolyline + "\n");
                        tr.Abort();
                        return res;
                    }
                    // Open polylines are refused because the inside/outside parity test needs a
                    // closed outline, and CollectBoundaries would skip them anyway.
                    if (!pline.Closed)
                    {
                        res.Messages.Add("\n  " + Properties.Resource.prospErrBoundaryNotClosed + "\n");
                        tr.Abort();
                        return res;
                    }

                    WriteBoundaryTag(tr, p.BoundaryId);
                    string layer = pline.Layer;
                    tr.Commit();

                    // On success Created is 1; the rejection paths return without setting it.
                    res.Created = 1;
                    // The Layer is read before Commit, so only that value and the handle are used
                    // for the message.
                    res.Messages.Add("\n  ✓ " + string.Format(Properties.Resource.prospMsgTagged, TAG_BOUNDARY, p.BoundaryId.Handle, layer) + "\n");
                }
            }
            return res;
        }

        // ══════════════════════════════════════════
        //  EVROTEC_VRT — Dikey Analitik Çizgi
        // ══════════════════════════════════════════

        [CommandMethod("EVROTEC_VRT")]
        public void EvrotecVrt() { RunPickLoop(true, false); }

        // ══════════════════════════════════════════
        //  EVROTEC_ORZ — Yatay Analitik Çizgi
        // ══════════════════════════════════════════

        [CommandMethod("EVROTEC_ORZ")]
        public void EvrotecOrz() { RunPickLoop(false, true); }

        // ══════════════════════════════════════════
        //  EVROTEC_CRS — İkisi Birden
        // ══════════════════════════════════════════

        [CommandMethod("EVROTEC_CRS")]
        public void EvrotecCrs() { RunPickLoop(true, true); }

        // ══════════════════════════════════════════
        //  Pick-Loop'lar — ince shim; hesap ExecuteLines'ta
        // ══════════════════════════════════════════

        private void RunPickLoop(bool vertical, bool horizontal)
        {
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // Each pick is a separate ExecuteLines call with its own lock and transaction, so
            // lines from earlier picks stay committed if a later pick fails.
            while (true)
            {
                PromptPointOptions ppo = new PromptPointOptions("\n" + Properties.Resource.prospPrmPickPoint);
                // AllowNone lets Enter end the loop: it returns PromptStatus.None, which is not
                // OK.
                ppo.AllowNone = true;
                PromptPointResult ppr = ed.GetPoint(ppo);
                if (ppr.Status != PromptStatus.OK) break;

                try
                {
                    // GetPoint returns UCS coordinates; transforming by the UCS matrix gives the
                    // WCS point that TryGetCrossings expects.
                    Matrix3d m = ed.CurrentUserCoordinateSystem;
                    CoordinateSystem3d cs = m.CoordinateSystem3d;
                    ProspLineParams p = new ProspLineParams();
                    p.PickWcs = ppr.Value.TransformBy(m);
                    // These axis vectors are expressed in WCS, so vertical means the current UCS Y
                    // direction and horizontal its X, not world Y and X.
                    p.AxisVertical = cs.Yaxis;
                    p.AxisHorizontal = cs.Xaxis;
                    p.DoVertical = vertical;
                    p.DoHorizontal = horizontal;

                    ProspResult res = ExecuteLines(doc, p);
                    foreach (string s in res.Messages) ed.WriteMessage(s);
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage("\n  " + string.Format(Properties.Resource.prospErrGeneric, ex.Message) + "\n");
                    // Unlike an empty pick, an exception ends the loop after it is reported.
                    break;
                }
            }
        }

        // ── Analitik çizgi üretimi — standalone + toplu aynı yol ──

        public static ProspResult ExecuteLines(Document doc, ProspLineParams p)
        {
            Database db = doc.Database;
            ProspResult res = new ProspResult();

            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Model space is opened ForWrite up front because new lines are appended to
                    // it; only boundaries in model space are considered.
                    BlockTableRecord btr = tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite) as BlockTableRecord;

                    List<ObjectId> boundaries = CollectBoundaries(tr, btr);
                    // With no tagged boundary the transaction is aborted before any layer is
                    // resolved or created.
                    if (boundaries.Count == 0)
                    {
                        res.Messages.Add("\n  " + string.Format(Properties.Resource.prospErrNoBoundary, TAG_BOUNDARY) + "\n");
                        tr.Abort();
                        return res;
                    }

                    // The layer is resolved once and shared by both directions.
                    string prspLayer = EnsurePrspLayer(db, tr);

                    // Each direction is handled independently; for EVROTEC_CRS one line may be
                    // created while the other reports why not, and both outcomes are committed
                    // together.
                    if (p.DoVertical)
                        CreateForDirection(tr, btr, boundaries, p.PickWcs, p.AxisVertical,
                            Properties.Resource.prospTxtLineVertical, prspLayer, res);

                    if (p.DoHorizontal)
                        CreateForDirection(tr, btr, boundaries, p.PickWcs, p.AxisHorizontal,
                            Properties.Resource.prospTxtLineHorizontal, prspLayer, res);

                    // Commit runs even when neither direction produced a line; then only the layer
                    // step can have changed the drawing.
                    tr.Commit();
                }
            }
            return res;
        }

        /// <summary>
        /// Treats the pick as inside a boundary when an odd number of crossings lie on each side of
        /// it along dirWcs; among the boundaries that contain it, the one with the smallest
        /// absolute area, the innermost of nested rooms, is spanned. Example: crossings at T = -6,
        /// -2, 3, 9 give two behind and two ahead, so the pick is outside; T = -2, 3 give one each,
        /// so it is inside and the line runs from the T = -2 point to the T = 3 point.
        /// </summary>
        private static void CreateForDirection(Transaction tr, BlockTableRecord btr,
            List<ObjectId> boundaries, Point3d pickWcs, Vector3d dirWcs, string label, string prspLayer, ProspResult res)
        {
            // en küçük alan kazanır
            Candidate best = null;
            // These counters are used only to choose the failure reason when no boundary contains
            // the pick.
            int nDegenerate = 0, nOnBoundary = 0;

            foreach (ObjectId id in boundaries)
            {
                Polyline pl = (Polyline)tr.GetObject(id, OpenMode.ForRead);
                List<Crossing> cs;
                // False means dirWcs is parallel to this boundary's normal; it is skipped without
                // being counted.
                if (!TryGetCrossings(pl, pickWcs, dirWcs, out cs))
                    continue;

                // A crossing at the pick itself would fall in neither side list and spoil the
                // counts, so the boundary is skipped.
                if (cs.Exists(c => Math.Abs(c.T) < TOL))
                { nOnBoundary++; continue; }

                List<Crossing> minus = cs.FindAll(c => c.T < 0);
                List<Crossing> plus = cs.FindAll(c => c.T > 0);
                // For a closed outline both sides have the same parity; a mismatch such as T = -2,
                // 3, 7 comes from a crossing lost or merged at a vertex or tangent point.
                if (minus.Count % 2 != plus.Count % 2)
                { nDegenerate++; continue; }   // ray bir uç tepesinden geçti
                if (minus.Count % 2 == 0)
                    continue;                   // nokta dışarıda

                // Crossings are sorted ascending, so minus's last element is the nearest behind
                // and plus[0] the nearest ahead; both lists are non-empty because both counts are
                // odd.
                Candidate cand = new Candidate
                {
                    Pl = pl,
                    Area = Math.Abs(pl.Area),
                    Minus = minus[minus.Count - 1],
                    Plus = plus[0]
                };
                // On equal areas the boundary met first in model-space order is kept.
                if (best == null || cand.Area < best.Area) best = cand;
            }

            if (best == null)
            {
                // Reason precedence: any on-boundary skip beats any degenerate skip, which beats
                // plain outside, counted over all boundaries.
                string why = nOnBoundary > 0 ? Properties.Resource.prospTxtWhyOnBoundary
                    : nDegenerate > 0 ? Properties.Resource.prospTxtWhyDegenerate
                    : Properties.Resource.prospTxtWhyOutside;
                res.Messages.Add("\n  " + string.Format(Properties.Resource.prospMsgLineNotCreated, label, why) + "\n");
                return;
            }

            // ── Çizgiyi oluştur — kaynak sınırın düzleminde (XY değil) ──
            Polyline l = new Polyline();
            // The crossing points are 2D values taken from the source's own segments; copying its
            // Normal and Elevation keeps the line in the source's plane.
            l.Normal = best.Pl.Normal;
            l.Elevation = best.Pl.Elevation;
            l.AddVertexAt(0, best.Minus.Pt, 0, 0, 0);
            l.AddVertexAt(1, best.Plus.Pt, 0, 0, 0);
            l.Layer = prspLayer;
            btr.AppendEntity(l);
            tr.AddNewlyCreatedDBObject(l, true);
            // This must follow AppendEntity and AddNewlyCreatedDBObject, because an extension
            // dictionary can only be created on an object already in the database.
            WriteBoundarySrc(tr, l, best.Pl.ObjectId.Handle.ToString());

            res.Created++;
            // For EVROTEC_CRS both new ids are collected here, vertical first.
            res.CreatedIds.Add(l.ObjectId);
            res.Messages.Add("\n  ✓ " + string.Format(Properties.Resource.prospMsgLineCreated, label, l.ObjectId.Handle, prspLayer, best.Pl.ObjectId.Handle) + "\n");
        }

        /// <summary>
        /// T is the signed distance from the pick along the unit direction, negative behind and
        /// positive ahead; Pt is the 2D hit point.
        /// </summary>
        private sealed class Crossing { public double T; public Point2d Pt; }
        /// <summary>
        /// One boundary that contains the pick, with its area and the two crossings that bracket
        /// the pick.
        /// </summary>
        private sealed class Candidate
        {
            public Polyline Pl;
            public double Area;
            public Crossing Minus;
            public Crossing Plus;
        }

        // T = kesim noktasının seçilen noktadan yön boyunca uzaklığı, Pt = kesim noktası.
        private static bool TryGetCrossings(Polyline pl, Point3d pickWcs, Vector3d dirWcs,
            out List<Crossing> list)
        {
            // The out list is assigned first, so callers get an empty list rather than null when
            // false is returned.
            list = new List<Crossing>();

            // Çoklu çizginin kendi düzlemine al — pickWcs ve dirWcs WCS'tedir.
            Matrix3d wcsToPl = Matrix3d.PlaneToWorld(pl.Normal).Inverse();
            // After this transform only X and Y are kept, so the pick is projected onto the
            // polyline's plane along its normal.
            Point3d pick = pickWcs.TransformBy(wcsToPl);
            Vector3d dir = dirWcs.TransformBy(wcsToPl);

            Vector2d d = new Vector2d(dir.X, dir.Y);
            // A direction parallel to the normal projects to almost nothing, so no crossing line
            // exists and false tells callers to skip this boundary.
            if (d.Length < 1e-9) return false;
            d = d.GetNormal();
            Point2d p0 = new Point2d(pick.X, pick.Y);
            // Line2d is unbounded, so hits come back from both sides of the pick; the sign of T
            // separates them.
            Line2d ray = new Line2d(p0, d);   // yönlü — izdüşüm referansı

            int n = pl.NumberOfVertices;
            // A closed polyline has a closing segment from the last vertex back to the first,
            // hence n segments instead of n - 1.
            int segCount = pl.Closed ? n : n - 1;
            List<Crossing> raw = new List<Crossing>();

            for (int i = 0; i < segCount; i++)
            {
                Point2d[] hits = null;
                SegmentType st = pl.GetSegmentType(i);
                // Only line and arc segments are intersected; other segment types add no hits.
                if (st == SegmentType.Line)
                {
                    hits = pl.GetLineSegment2dAt(i).IntersectWith(ray);
                }
                else if (st == SegmentType.Arc)
                {
                    hits = pl.GetArcSegment2dAt(i).IntersectWith(ray);
                }
                // Segment geometry is bounded, so only hits within a segment come back; null means
                // none.
                if (hits == null) continue;

                // T is the hit's offset projected on the unit direction, e.g. hit (5, 7) from pick
                // (5, 3) along (0, 1) gives T = 4.
                foreach (Point2d h in hits)
                    raw.Add(new Crossing { T = (h - p0).DotProduct(d), Pt = h });
            }

            // Sorting lets the merge below compare only neighbours and gives CreateForDirection
            // its nearest-first order.
            raw.Sort((a, b) => a.T.CompareTo(b.T));
            foreach (Crossing c in raw)
            {
                // A line through a shared vertex hits both adjacent segments at one point; merging
                // hits within TOL counts it once, e.g. T = 2.0000 and 2.0004 become one crossing
                // at 2.0000.
                if (list.Count > 0 && Math.Abs(c.T - list[list.Count - 1].T) < TOL) continue;
                list.Add(c);
            }
            return true;
        }

        // ══════════════════════════════════════════
        //  EVROTEC_PRSP_DIAG — Tanı
        // ══════════════════════════════════════════

        [CommandMethod("EVROTEC_PRSP_DIAG")]
        public void EvrotecPrspDiag()
        {
            // Runs three independent read-only stages: inspect a picked entity's extension
            // dictionary and tag, list tagged boundaries, then trace each boundary's crossings and
            // verdict for a picked point in both UCS directions. Every stage aborts its
            // transaction, so the drawing is left unmodified.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n═══ EVROTEC_PRSP_DIAG ═══");

            // ── 1) XData tanısı ──
            PromptEntityOptions peo = new PromptEntityOptions("\n" + Properties.Resource.prospDiagPrmSelectEntity);
            // Enter skips the entity stage and goes straight to the boundary list.
            peo.AllowNone = true;
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status == PromptStatus.OK)
            {
                using (doc.LockDocument())
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        Entity ent = (Entity)tr.GetObject(per.ObjectId, OpenMode.ForRead);
                        ed.WriteMessage($"\n  [{ent.Handle}] {ent.GetType().Name} layer=\"{ent.Layer}\"");

                        if (ent.ExtensionDictionary == ObjectId.Null)
                        {
                            ed.WriteMessage("\n  ExtDict: " + Properties.Resource.prospDiagTxtAbsent);
                        }
                        else
                        {
                            DBDictionary ext = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                            List<string> sKeys = new List<string>();
                            foreach (DBDictionaryEntry de in ext)
                            { DictionaryEntry kv = (DictionaryEntry)de; sKeys.Add((string)kv.Key); }
                            ed.WriteMessage("\n  ExtKeys : [" + string.Join(", ", sKeys) + "]");

                            // The nested dictionary's keys are listed only when an entry exists
                            // under this exact key.
                            if (ext.Contains("MelteRex_BIM_Data"))
                            {
                                DBDictionary bim = (DBDictionary)tr.GetObject(
                                    ext.GetAt("MelteRex_BIM_Data"), OpenMode.ForRead);
                                List<string> bKeys = new List<string>();
                                foreach (DBDictionaryEntry bde in bim)
                                { DictionaryEntry kv = (DictionaryEntry)bde; bKeys.Add((string)kv.Key); }
                                ed.WriteMessage("\n  BIM_Data: [" + string.Join(", ", bKeys) + "]");
                            }
                        }
                        // A missing tag prints the absent text in parentheses; a first value that
                        // is not text also reads as missing.
                        ed.WriteMessage("\n  BIM_TAG = " + (ReadBoundaryTag(tr, per.ObjectId) ?? "(" + Properties.Resource.prospDiagTxtAbsent + ")"));
                        tr.Abort();
                    }
                }
            }

            // ── 2) Model uzayı sınır envanteri ──
            List<ObjectId> boundaries;
            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTableRecord btr = tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead) as BlockTableRecord;
                    // This is the same collection ExecuteLines uses, so the list shows exactly the
                    // boundaries the drawing commands will consider.
                    boundaries = CollectBoundaries(tr, btr);

                    ed.WriteMessage("\n\n  " + string.Format(Properties.Resource.prospDiagMsgBoundaries, TAG_BOUNDARY, boundaries.Count));
                    foreach (ObjectId id in boundaries)
                    {
                        Polyline pl = (Polyline)tr.GetObject(id, OpenMode.ForRead);
                        ed.WriteMessage("\n    " + string.Format(Properties.Resource.prospDiagMsgBoundaryInfo, id.Handle, pl.Layer, pl.NumberOfVertices, Math.Abs(pl.Area)));
                    }
                    tr.Abort();
                }
            }

            // ── 3) Nokta ver → dik + yatay kesim izi ──
            if (boundaries.Count == 0) { ed.WriteMessage("\n"); return; }

            // Point tracing is offered only when the list above found at least one boundary.
            PromptPointOptions ppo = new PromptPointOptions("\n" + Properties.Resource.prospDiagPrmPoint);
            ppo.AllowNone = true;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK) { ed.WriteMessage("\n"); return; }

            Matrix3d m = ed.CurrentUserCoordinateSystem;
            CoordinateSystem3d cs = m.CoordinateSystem3d;
            // Same UCS-to-WCS conversion and axes as RunPickLoop, so the trace matches what
            // EVROTEC_VRT and EVROTEC_ORZ compute for that pick.
            Point3d pickWcs = ppr.Value.TransformBy(m);

            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    (string Label, Vector3d Dir)[] dirs = new (string, Vector3d)[]
                    {
                        ("VRT (Y UCS)", cs.Yaxis),
                        ("ORZ (X UCS)", cs.Xaxis)
                    };
                    foreach (var (label, dirWcs) in dirs)
                    {
                        ed.WriteMessage("\n\n  ── " + label + " ──");
                        foreach (ObjectId id in boundaries)
                        {
                            Polyline pl = (Polyline)tr.GetObject(id, OpenMode.ForRead);
                            List<Crossing> cs2;
                            if (!TryGetCrossings(pl, pickWcs, dirWcs, out cs2))
                            { ed.WriteMessage("\n    " + string.Format(Properties.Resource.prospDiagMsgParallel, id.Handle)); continue; }

                            int nMinus = cs2.FindAll(c => c.T < 0).Count;
                            int nPlus = cs2.FindAll(c => c.T > 0).Count;
                            // Mirrors the decision order in CreateForDirection: on boundary, then
                            // parity mismatch, then an odd behind count means inside; the two must
                            // change together or the trace stops matching real results.
                            string verdict = cs2.Exists(c => Math.Abs(c.T) < TOL) ? Properties.Resource.prospDiagTxtOnBoundary
                                : (nMinus % 2 != nPlus % 2) ? Properties.Resource.prospDiagTxtDegenerate
                                : (nMinus % 2 == 1 ? Properties.Resource.prospDiagTxtInside : Properties.Resource.prospDiagTxtOutside);
                            List<string> tvals = new List<string>();
                            foreach (Crossing c in cs2) tvals.Add(c.T.ToString("F3"));
                            ed.WriteMessage($"\n    [{id.Handle}] t=[{string.Join("; ", tvals)}]  −:{nMinus} +:{nPlus}  → {verdict}");
                        }
                    }
                    tr.Abort();
                }
            }
            ed.WriteMessage("\n═════════════════════════\n");
        }

        // ══════════════════════════════════════════
        //  Yardımcılar — XData okuma/yazma + katman
        // ══════════════════════════════════════════

        private static string EnsurePrspLayer(Database db, Transaction tr)
        {
            // Example: current layer "A-ROOM" is passed with "_PRSP" to
            // BimLayerUtils.EnsureTargetLayer, whose result names the layer used; current
            // "a-room_prsp" is returned unchanged, so the suffix is not doubled.
            string current = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
            if (current.EndsWith(SUFFIX_PRSP, StringComparison.OrdinalIgnoreCase))
                return current;

            return BimLayerUtils.EnsureTargetLayer(db, tr, current, SUFFIX_PRSP);
        }

        private static List<ObjectId> CollectBoundaries(Transaction tr, BlockTableRecord btr)
        {
            List<ObjectId> result = new List<ObjectId>();
            RXClass plClass = RXObject.GetClass(typeof(Polyline));
            foreach (ObjectId id in btr)
            {
                // Checking ObjectClass first avoids opening non-polyline entities; IsDerivedFrom
                // also admits Polyline subclasses.
                if (!id.ObjectClass.IsDerivedFrom(plClass)) continue;
                Polyline pl = (Polyline)tr.GetObject(id, OpenMode.ForRead);
                if (!pl.Closed) continue;
                // ReadBoundaryTag returns null for untagged entities, and string.Equals with null
                // is false, so they are skipped.
                if (!string.Equals(ReadBoundaryTag(tr, id), TAG_BOUNDARY, StringComparison.OrdinalIgnoreCase)) continue;
                result.Add(id);
            }
            return result;
        }

        private static void WriteBoundaryTag(Transaction tr, ObjectId id)
        {
            // Stores a single text value; ReadBoundaryTag reads back only the first value.
            BimLayerUtils.WriteXRecord(tr, id, TAG_KEY,
                new ResultBuffer(new TypedValue((int)DxfCode.Text, TAG_BOUNDARY)));
        }

        private static string ReadBoundaryTag(Transaction tr, ObjectId id)
        {
            ResultBuffer rb = BimLayerUtils.ReadXRecord(tr, id, TAG_KEY);
            if (rb == null) return null;
            TypedValue[] vals = rb.AsArray();
            // 'as string' gives null when the first value is not text.
            return vals.Length > 0 ? vals[0].Value as string : null;
        }

        private static void WriteBoundarySrc(Transaction tr, Polyline np, string srcHandle)
        {
            // np must already be in the database and open for write, as it is when called from
            // CreateForDirection.
            if (np.ExtensionDictionary == ObjectId.Null) np.CreateExtensionDictionary();
            DBDictionary nd = (DBDictionary)tr.GetObject(np.ExtensionDictionary, OpenMode.ForWrite);
            Xrecord xr = new Xrecord { Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, srcHandle)) };
            // SetAt replaces any existing entry under this key.
            nd.SetAt(BOUNDARY_SRC_KEY, xr);
            // Registering the xrecord with the transaction ties it to the line's commit or
            // rollback.
            tr.AddNewlyCreatedDBObject(xr, true);
        }
    }
}
