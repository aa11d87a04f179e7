/*
 * Creates linear dimensions for 3D geometry, drawn on the current UCS plane. Execute works inside
 * one transaction. It ensures a dimension style, gets edges in UCS coordinates from
 * BimDim3DExtractor, drops edges beyond a depth limit, and for each UCS axis collapses edge ends
 * into clustered values with ProjectToAxis. EmitQuadrantChains3D splits those values around the
 * box centre into chains, and EmitChain3D turns each gap between consecutive values into a
 * dimension built by BuildDim3D. BuildDim3D maps the UCS points to WCS through the inverse UCS
 * matrix and sets the normal, elevation and rotation. ExecuteDiag repeats the extraction and
 * vertical projection and only prints what it finds.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MelteRex.Core.BIM.Dimensioning
{
    /// <summary>
    /// Orchestratore DIM_BIM3D. Estrae gli spigoli 3D dal bounding box, li proietta
    /// sul piano UCS corrente e produce quotature lineari RotatedDimension 3D con geometria
    /// espressa in WCS e Normal pari alla normale dell'UCS corrente.
    /// </summary>
    public static class BimDim3DEngine
    {
        /// <summary>
        /// Key of the Xrecord that MarkDimension puts in each new dimension's extension dictionary;
        /// a dictionary that already has it is left unchanged.
        /// </summary>
        private const string XRecordKey = "BIM_DIM3D_SRC";
        /// <summary>
        /// Stored as the Xrecord's string value and registered in the RegAppTable by EnsureAppId.
        /// </summary>
        private const string XAppName = "EVROTEC_DIM3D";

        // ─────────────────────────────────────────────────────────────────────
        //  Diagnostic command
        //  Stampa su command line: vettori UCS reali, view direction, punti
        //  proiettati e anteprima della quota V.
        // ─────────────────────────────────────────────────────────────────────
        public static string ExecuteDiag(Document doc, BimDim3DParams p)
        {
            Database db = doc.Database;
            var sb = new System.Text.StringBuilder();
            // Each diagnostic line goes both to the returned text and to the editor's command
            // line.
            void W(string s) { sb.AppendLine(s); doc.Editor.WriteMessage("\n" + s); }

            W("═══ DIM_BIM3D DIAGNOSTIC ═══");

            // The inverse maps UCS to WCS, so its columns 0, 1 and 2 are the UCS X, Y and Z axes
            // expressed in WCS; BuildDim3D reads them the same way.
            Matrix3d ucsInv = p.UcsMatrix.Inverse();
            var normal   = new Vector3d(ucsInv[0,2], ucsInv[1,2], ucsInv[2,2]).GetNormal();
            var xAxisWcs = new Vector3d(ucsInv[0,0], ucsInv[1,0], ucsInv[2,0]).GetNormal();
            var yAxisWcs = new Vector3d(ucsInv[0,1], ucsInv[1,1], ucsInv[2,1]).GetNormal();

            W($"UCS Normal   : ({normal.X:F4},{normal.Y:F4},{normal.Z:F4})");
            W($"UCS xAxisWcs : ({xAxisWcs.X:F4},{xAxisWcs.Y:F4},{xAxisWcs.Z:F4})");
            W($"UCS yAxisWcs : ({yAxisWcs.X:F4},{yAxisWcs.Y:F4},{yAxisWcs.Z:F4})");
            W($"ViewDir      : ({p.ViewDirection.X:F4},{p.ViewDirection.Y:F4},{p.ViewDirection.Z:F4})");
            // Only the length of the difference vector is compared, with a 0.01 threshold;
            // ViewDirection is not normalised here.
            W("UCS=view     : " + ((normal - p.ViewDirection).Length < 0.01 ? "YES ✓" : "NO ← BUG"));

            // The open-close transaction is committed right after extraction, and the rest of the
            // diagnostic works on the in-memory edge list.
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            double zPlane; bool ortho;
            BimDim3DExtractor.Extract(db, tr, p, out var edges, out zPlane, out ortho);
            tr.Commit();

            double pointerMmPerUnit = GetMmPerUnit(db);
            // The inverse of the per-unit millimetre factor is used as the clustering and
            // minimum-span length. For example, a factor of 1000 gives 0.001 units and a factor of
            // 25.4 gives about 0.0394.
            double minLength3D      = 1.0 / pointerMmPerUnit;
            // Unlike Execute, the diagnostic always uses zPlane plus DepthTolerance, whatever the
            // view direction is.
            double zMax             = zPlane + p.DepthTolerance;

            // Filtra edge under zMax
            var filtered = new List<BimEdge3D>();
            foreach (var e in edges)
                if (Math.Min(e.StartUcs.Z, e.EndUcs.Z) <= zMax) filtered.Add(e);
            W($"Edges extracted/filtered  : {edges.Count} / {filtered.Count}  zPlane={zPlane:F4} zMax={zMax:F4}");
            if (filtered.Count == 0) { W("STOP: no edges after depth filter."); return sb.ToString(); }

            var (minX, maxX, minY, maxY) = ComputeUcsBounds(filtered);

            var vPts = ProjectToAxis(filtered, DimDirection.Vertical, minLength3D);
            W($"vPts [{vPts.Count}]: {string.Join(", ", vPts.ConvertAll(v => v.V.ToString("F4")))}");

            // For the vertical chain the target direction is the UCS Y axis. With a WCS-aligned
            // UCS this gives pi/2, which prints as 90°.
            double rot = ComputeDimRotation(normal, yAxisWcs);
            W($"finalRotation V: {rot*180/Math.PI:F1}°  (expected ~90°)");

            // Dimensioning V: uso edgeNear SINISTRO e CENTER da (minX+maxX)/2 → vPts sotto splittati
            // a SX dovrebbero avere DimLinePoint X=minX (sx della box), quelli a DX X=maxX.
            W("─── V dim preview (Bug E verification) ───");
            var testVSplit = new List<double>();
            double testCenterV = (minX + maxX) / 2.0;
            // Values whose perpendicular X lies left of the box centre come first, then the rest,
            // in the same order that EmitQuadrantChains3D uses for splitA and splitB.
            foreach (var v in vPts) if (v.P < testCenterV) testVSplit.Add(v.V);
            foreach (var v in vPts) if (v.P >= testCenterV) testVSplit.Add(v.V);

            if (testVSplit.Count < 2) { W("STOP: vPts < 2 after split."); return sb.ToString(); }

            // Both preview points sit on the left box edge at zPlane, which is the near-edge
            // placement that the real vertical chain uses.
            var d1 = new Point3d(minX, testVSplit[0],          zPlane);
            var d2 = new Point3d(minX, testVSplit[testVSplit.Count > 1 ? 1 : 0], zPlane);
            var ext1 = d1.TransformBy(p.UcsMatrix.Inverse());
            var ext2 = d2.TransformBy(p.UcsMatrix.Inverse());
            // Dotting the WCS point with the unit normal gives the plane's signed distance from
            // the WCS origin along the normal, the same elevation that BuildDim3D sets.
            double ext1Z = ext1.X*normal.X + ext1.Y*normal.Y + ext1.Z*normal.Z;
            W($"ext1Wcs = ({ext1.X:F4},{ext1.Y:F4},{ext1.Z:F4})");
            W($"ext2Wcs = ({ext2.X:F4},{ext2.Y:F4},{ext2.Z:F4})");
            W($"elevation = {ext1Z:F4}");
            W($"Expected V span (|ext2-ext1|·yAxis) = {Math.Abs((ext2-ext1).DotProduct(yAxisWcs)):F4}");
            W("═══ END DIAGNOSTIC ═══");
            return sb.ToString();
        }

        // ─────────────────────────────────────────────────────────────────────
        //  Main execute
        // ─────────────────────────────────────────────────────────────────────
        public static BimDim3DResult Execute(Document doc, BimDim3DParams p)
        {
            Database db = doc.Database;

            using var tr = db.TransactionManager.StartTransaction();
            try
            {
                // The style is ensured before extraction, and the early-return paths commit, so a
                // newly created style is kept even when no dimension is emitted.
                var styleId = BimDimStyleManager.EnsureStyle(db, tr);

                BimDim3DExtractor.Extract(db, tr, p, out var edges, out double zPlane, out bool ortho);
                if (edges.Count == 0)
                {
                    tr.Commit();
                    return BimDim3DResult.Empty("Nessuna entità 3D rilevata nel bounding box.");
                }

                var axis = p.ViewDirection.GetNormal();
                // The view counts as orthogonal when it is parallel to a WCS axis within a 0.017
                // tolerance. The returned result reports the extractor's own ortho flag, not this
                // one.
                bool orthoView = axis.IsParallelTo(Vector3d.XAxis, new Tolerance(0.017, 0.017)) ||
                                 axis.IsParallelTo(Vector3d.YAxis, new Tolerance(0.017, 0.017)) ||
                                 axis.IsParallelTo(Vector3d.ZAxis, new Tolerance(0.017, 0.017));

                double zMax = zPlane;
                foreach (var e in edges)
                {
                    double eZ = Math.Max(e.StartUcs.Z, e.EndUcs.Z);
                    if (eZ > zMax) zMax = eZ;
                }
                // In an orthogonal view the limit exceeds the largest endpoint Z, so every edge
                // passes the filter below. Otherwise it is zPlane plus DepthTolerance; for
                // example, zPlane 0 and tolerance 0.2 keep an edge whose nearer end has Z 0.15 and
                // drop one at 0.3.
                double zLimit = orthoView ? zMax + 1.0 : zPlane + p.DepthTolerance;

                // Filtra edge oltre la soglia (spigoli di organismi più profondi)
                var filtered = new List<BimEdge3D>();
                foreach (var e in edges)
                {
                    double edgeMinZ = Math.Min(e.StartUcs.Z, e.EndUcs.Z);
                    if (edgeMinZ <= zLimit) filtered.Add(e);
                }
                if (filtered.Count == 0)
                {
                    tr.Commit();
                    return BimDim3DResult.Empty(
                        $"Tutti gli spigoli oltre la soglia di profondità " +
                        $"(ZPlane={zPlane:F3}, DepthTol={p.DepthTolerance:F3}, ortho={orthoView}).");
                }

                // The bounds come from the filtered edges only. They supply the near and far edges
                // and the centre line for the quadrant split.
                var (minX, maxX, minY, maxY) = ComputeUcsBounds(filtered);
                double centerX = (minX + maxX) / 2.0;
                double centerY = (minY + maxY) / 2.0;

                Matrix3d ucsInv = p.UcsMatrix.Inverse();
                // The UCS Z axis in WCS becomes the Normal of every dimension.
                var normalWcs = new Vector3d(ucsInv[0,2], ucsInv[1,2], ucsInv[2,2]).GetNormal();

                var ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                // The registered application name must exist before MarkDimension runs on the new
                // dimensions.
                EnsureAppId(db, tr);

                int emitted = 0;

                double pointerMmPerUnit = GetMmPerUnit(db);
                double minLength3D      = 1.0 / pointerMmPerUnit;

                // Horizontal chains measure UCS X values, are placed relative to the Y bounds and
                // are split at the Y centre. Vertical chains swap the two axes.
                var hPts = ProjectToAxis(filtered, DimDirection.Horizontal, minLength3D);
                if (hPts.Count >= 2)
                    emitted += EmitQuadrantChains3D(hPts, p, DimDirection.Horizontal,
                                                    minY, maxY, centerY, zPlane, normalWcs,
                                                    db, tr, ms, styleId, minLength3D);

                var vPts = ProjectToAxis(filtered, DimDirection.Vertical, minLength3D);
                if (vPts.Count >= 2)
                    emitted += EmitQuadrantChains3D(vPts, p, DimDirection.Vertical,
                                                    minX, maxX, centerX, zPlane, normalWcs,
                                                    db, tr, ms, styleId, minLength3D);

                tr.Commit();
                return BimDim3DResult.Ok(emitted, filtered.Count, ortho);
            }
            catch (Exception ex)
            {
                tr.Abort();
                return BimDim3DResult.Empty("Errore: " + ex.Message);
            }
        }

        // ─────────────────────────────────────────────────────────────────────
        //  Projection + clustering
        // ─────────────────────────────────────────────────────────────────────
        private static List<(double V, double P)> ProjectToAxis(List<BimEdge3D> edges, DimDirection dir, double minLength)
        {
            // Each end keeps its perpendicular UCS coordinate too (Y for horizontal chains, X for
            // vertical ones): the quadrant split reads it.
            var endpoints = new List<(double V, double P)>();
            foreach (var e in edges)
            {
                double startUcs = dir == DimDirection.Horizontal ? e.StartUcs.X : e.StartUcs.Y;
                double endUcs   = dir == DimDirection.Horizontal ? e.EndUcs.X   : e.EndUcs.Y;
                endpoints.Add((startUcs, dir == DimDirection.Horizontal ? e.StartUcs.Y : e.StartUcs.X));
                endpoints.Add((endUcs,   dir == DimDirection.Horizontal ? e.EndUcs.Y   : e.EndUcs.X));
            }
            // Tuples sort by V and then by P, so the perpendicular coordinate kept for a run is
            // the one at its lowest value, with ties going to the smallest P.
            endpoints.Sort();

            var clustered = new List<(double V, double P)>();
            int i = 0;
            // Greedy clustering over sorted values: every value within minLength of the first
            // value of a run joins it, and the run is replaced by its mean (with the perpendicular
            // coordinate of its first end). Example with minLength 0.001: 1.0000, 1.0004, 1.0009,
            // 1.0020 give 1.00043 and 1.0020. The window is anchored on the run's first value, not
            // chained, so a long run of close values can split.
            while (i < endpoints.Count)
            {
                double sum = endpoints[i].V;
                int count = 1;
                while (i + count < endpoints.Count && (endpoints[i + count].V - endpoints[i].V) <= minLength)
                {
                    sum += endpoints[i + count].V;
                    count++;
                }
                // Each cluster is at least minLength apart from the next run's start, so the
                // returned values are ascending.
                clustered.Add((sum / count, endpoints[i].P));
                i += count;
            }
            return clustered;
        }

        // ─────────────────────────────────────────────────────────────────────
        //  Quadrant chains (sx/dx split around centerline)
        // ─────────────────────────────────────────────────────────────────────
        private static int EmitQuadrantChains3D(
            List<(double V, double P)> pts, BimDim3DParams p, DimDirection dir,
            double edgeNear, double edgeFar, double centerCoord,
            double zPlane, Vector3d normalWcs,
            Database db, Transaction tr, BlockTableRecord ms,
            ObjectId styleId, double minLength)
        {
            int emitted = 0;
            var splitA = new List<double>();
            var splitB = new List<double>();

            // Without quadrant mode every value forms one chain on the near edge, and splitB stays
            // empty.
            if (!p.QuadrantMode)
            {
                splitA.AddRange(pts.ConvertAll(t => t.V));
            }
            else
            {
                foreach (var (v, perp) in pts)
                {
                    // Values whose perpendicular coordinate is below the centre go to the
                    // near-edge chain and the others to the far-edge chain. For example, with a Y
                    // range of 0 to 10, an end at Y 3 goes to splitA and one at Y 5 goes to
                    // splitB.
                    if (perp < centerCoord) splitA.Add(v);
                    else splitB.Add(v);
                }
                // If nothing lies below the centre, all values move to the near-edge chain instead
                // of leaving only a far-edge chain.
                if (splitA.Count == 0) { splitA.AddRange(pts.ConvertAll(t => t.V)); splitB.Clear(); }
            }

            if (p.IsEnabled(DimHierarchy.Segments) && splitA.Count >= 2)
                emitted += EmitChain3D(splitA, p, dir, edgeNear, -1.0, zPlane, normalWcs,
                                       BimEntityKind.Wall, db, tr, ms, styleId, minLength);
            if (p.IsEnabled(DimHierarchy.Segments) && splitB.Count >= 2)
                emitted += EmitChain3D(splitB, p, dir, edgeFar,  +1.0, zPlane, normalWcs,
                                       BimEntityKind.Wall, db, tr, ms, styleId, minLength);

            // Global chain (outer ends)
            if (p.IsEnabled(DimHierarchy.Global) && pts.Count >= 2)
            {
                // pts is sorted ascending, so the first and last entries are the smallest and
                // largest cluster values, and this chain gives one overall dimension.
                var globalPts = new List<double> { pts[0].V, pts[pts.Count - 1].V };
                emitted += EmitChain3D(globalPts, p, dir, edgeNear, -1.0, zPlane, normalWcs,
                                       BimEntityKind.Wall, db, tr, ms, styleId, minLength);
                if (p.QuadrantMode)
                    emitted += EmitChain3D(globalPts, p, dir, edgeFar,  +1.0, zPlane, normalWcs,
                                           BimEntityKind.Wall, db, tr, ms, styleId, minLength);
            }

            return emitted;
        }

        /// <summary>
        /// Emits one dimension per consecutive pair of values, so n values give at most n-1
        /// dimensions, all on one layer. The caller passes a sorted list.
        /// </summary>
        private static int EmitChain3D(
            List<double> pts,
            BimDim3DParams p, DimDirection dir,
            double edgeCoord, double sign,
            double zPlane, Vector3d normalWcs,
            BimEntityKind kind,
            Database db, Transaction tr, BlockTableRecord ms,
            ObjectId styleId, double minLength)
        {
            if (pts.Count < 2) return 0;
            string kindPrefix = kind switch {
                BimEntityKind.Wall   => "WALLS",
                BimEntityKind.Floor  => "FLOOR",
                BimEntityKind.Pillar => "PILLAR",
                BimEntityKind.Column => "COLUMN",
                _                    => "BIM"
            };
            string axis = dir == DimDirection.Horizontal ? "H" : "V";
            // For example, kind Wall, suffix "X" and a vertical chain give "WALLS_DIMX_V"; an
            // empty suffix gives "WALLS_DIM_V".
            string layerName = $"{kindPrefix}_DIM{p.DimLayerSuffix}_{axis}";
            BimDimLayerManager.EnsureLayerByName(db, tr, layerName, BimDimLayerManager.GetColorIndexForKind(kind));
            // A per-unit factor of 100 or more sets isMeters, which adds a 0.5-unit minimum span;
            // with a factor of 1000, a gap of 0.3 units is skipped.
            bool isMeters  = GetMmPerUnit(db) >= 100.0;
            int emitted = 0;
            for (int i = 0; i < pts.Count - 1; i++)
            {
                double from = pts[i];
                double to   = pts[i + 1];
                double span = Math.Abs(to - from);
                if (span < minLength) continue;
                if (isMeters && span < 0.5) continue;

                // The hierarchy level (Segments or Global) is checked by the caller.
                var dim = BuildDim3D(from, to, dir,
                                     edgeCoord + sign * p.OffsetL3,
                                     edgeCoord, zPlane, normalWcs, p,
                                     styleId, layerName);
                // A dimension counts as emitted once it is appended to model space and added to
                // the transaction, whether or not marking succeeds.
                if (dim != null) { ms.AppendEntity(dim); tr.AddNewlyCreatedDBObject(dim, true); MarkDimension(dim, tr, db); emitted++; }
            }
            return emitted;
        }

        // ─────────────────────────────────────────────────────────────────────
        //  Build singola quotatura 3D
        // ─────────────────────────────────────────────────────────────────────
        private static RotatedDimension BuildDim3D(
            double from, double to,
            DimDirection dir,
            double linePos, double objectEdge, double zPlane,
            Vector3d normalWcs,
            BimDim3DParams p,
            ObjectId styleId, string layerName)
        {
            // All three points are built in UCS at zPlane. objectEdge is the perpendicular
            // coordinate of both extension-line origins, and linePos is the dimension line's
            // coordinate at the span midpoint. For example, a horizontal span from 0 to 2 with
            // objectEdge 1, OffsetL3 0.5 and sign -1 gives A (0,1), B (2,1) and a line point at
            // (1,0.5).
            Point3d ptA, ptB, ptLine;
            if (dir == DimDirection.Horizontal)
            {
                ptA    = new Point3d(from,             objectEdge, zPlane);
                ptB    = new Point3d(to,               objectEdge, zPlane);
                ptLine = new Point3d((from + to) / 2,  linePos,    zPlane);
            }
            else
            {
                ptA    = new Point3d(objectEdge, from,             zPlane);
                ptB    = new Point3d(objectEdge, to,               zPlane);
                ptLine = new Point3d(linePos,    (from + to) / 2, zPlane);
            }

            Matrix3d inv       = p.UcsMatrix.Inverse();
            Point3d ptAWcs   = ptA.TransformBy(inv);
            Point3d ptBWcs   = ptB.TransformBy(inv);
            Point3d ptLineWcs = ptLine.TransformBy(inv);

            var xAxisWcs = new Vector3d(inv[0,0], inv[1,0], inv[2,0]).GetNormal();
            var yAxisWcs = new Vector3d(inv[0,1], inv[1,1], inv[2,1]).GetNormal();

            // The rotation is measured from the dimension's own OCS horizontal axis to the UCS
            // axis being measured, within the UCS plane.
            double horizRotation = dir == DimDirection.Horizontal
                ? ComputeDimRotation(normalWcs, xAxisWcs)
                : ComputeDimRotation(normalWcs, yAxisWcs);

            double elevation = ptAWcs.X*normalWcs.X + ptAWcs.Y*normalWcs.Y + ptAWcs.Z*normalWcs.Z;

            var dim = new RotatedDimension(
                horizRotation,
                ptAWcs, ptBWcs, ptLineWcs,
                "",
                styleId)
            {
                Normal    = normalWcs,
                Elevation = elevation,
                XLine1Point = ptAWcs,
                XLine2Point = ptBWcs,
                DimLinePoint = ptLineWcs
            };
            dim.Layer        = layerName;
            // Colour index 256 is ByLayer, so the dimension takes its colour from the layer set up
            // in EmitChain3D.
            dim.ColorIndex   = 256;
            dim.LinetypeScale = 1.0;

            return dim;
        }

        // ─────────────────────────────────────────────────────────────────────
        //  Helpers package
        // ─────────────────────────────────────────────────────────────────────
        private static (double minX, double maxX, double minY, double maxY)
            ComputeUcsBounds(List<BimEdge3D> edges)
        {
            // An empty list leaves min at double.MaxValue and max at double.MinValue. Execute and
            // ExecuteDiag only call this after checking that edges remain.
            double minX = double.MaxValue, maxX = double.MinValue;
            double minY = double.MaxValue, maxY = double.MinValue;
            void Update(Point3d pt)
            {
                if (pt.X < minX) minX = pt.X;
                if (pt.X > maxX) maxX = pt.X;
                if (pt.Y < minY) minY = pt.Y;
                if (pt.Y > maxY) maxY = pt.Y;
            }
            foreach (var e in edges) { Update(e.StartUcs); Update(e.EndUcs); }
            return (minX, maxX, minY, maxY);
        }

        /// <summary>
        /// Tags a new dimension with an Xrecord holding XAppName under XRecordKey. Any exception is
        /// swallowed, so a failed tag never stops the chain.
        /// </summary>
        private static void MarkDimension(Dimension dim, Transaction tr, Database db)
        {
            try
            {
                // The extension dictionary is created before it is read, so ExtensionDictionary is
                // valid on the next line.
                dim.CreateExtensionDictionary();
                var xDict = (DBDictionary)tr.GetObject(dim.ExtensionDictionary, OpenMode.ForWrite);
                if (xDict.Contains(XRecordKey)) return;
                var rec = new Xrecord
                {
                    Data = new ResultBuffer(new TypedValue(1, XAppName))
                };
                xDict.SetAt(XRecordKey, rec);
                tr.AddNewlyCreatedDBObject(rec, true);
            }
            catch { }
        }

        private static void EnsureAppId(Database db, Transaction tr)
        {
            // The table is opened for read and upgraded to write only when the name is missing, so
            // repeated runs add nothing.
            var raTable = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            if (raTable.Has(XAppName)) return;
            raTable.UpgradeOpen();
            var rec = new RegAppTableRecord { Name = XAppName };
            raTable.Add(rec);
            tr.AddNewlyCreatedDBObject(rec, true);
        }

        /// <summary>
        /// Restituisce gli assi OCS horiz/yAxis in WCS per la normale data.
        /// Algoritmo bit-pattern AutoCAD: |X| < 1/64 AND |Y| < 1/64 → Y×N else Z×N.
        /// </summary>
        private static (Vector3d OcsHoriz, Vector3d OcsYAxis) GetDimOcsAxes(Vector3d normalWcs)
        {
            // Both WCS X and Y components below 1/64 select the Y axis as the base, otherwise Z.
            // For example, normal (0,0,1) gives Y×Z = X as horizontal and Z×X = Y as the second
            // axis.
            bool isECS = Math.Abs(normalWcs.X) < 0.015625 && Math.Abs(normalWcs.Y) < 0.015625;
            var baseAxis = isECS ? Vector3d.YAxis : Vector3d.ZAxis;
            var horiz = baseAxis.CrossProduct(normalWcs).GetNormal();
            var yAx   = normalWcs.CrossProduct(horiz);
            return (horiz, yAx);
        }

        /// <summary>
        /// Angolo che il vettore OCS horiz di un Dim ha verso la direzione
        /// target in WCS. La formula: proietta targetDirWcs sul piano perpendicolare al normal,
        /// poi misura l'angolo signed dal CrossProduct.
        /// </summary>
        private static double ComputeDimRotation(Vector3d normalWcs, Vector3d targetDirWcs)
        {
            var (ocsH, _) = GetDimOcsAxes(normalWcs);

            // Removing the normal component keeps the angle within the dimension plane, even when
            // the target axis is not perpendicular to the normal.
            var ocsNoZ      = ocsH       - ocsH.DotProduct(normalWcs)       * normalWcs;
            var targetNoZ   = targetDirWcs - targetDirWcs.DotProduct(normalWcs) * normalWcs;

            // A target parallel to the normal has no in-plane direction, so the rotation falls
            // back to 0.
            if (ocsNoZ.Length < 1e-9 || targetNoZ.Length < 1e-9) return 0.0;
            ocsNoZ   = ocsNoZ.GetNormal();
            targetNoZ = targetNoZ.GetNormal();

            // The clamp keeps rounding errors from pushing the dot product outside Acos's domain,
            // so the angle lies in 0..pi before the sign is applied.
            double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, ocsNoZ.DotProduct(targetNoZ))));
            var cross  = ocsNoZ.CrossProduct(targetNoZ);
            // The angle is negative when the turn from the OCS horizontal axis to the target is
            // clockwise about the normal. With normal Z and horizontal X, target Y gives +pi/2 and
            // target -Y gives -pi/2.
            if (cross.Length >= 1e-9 && cross.DotProduct(normalWcs) < 0) angle = -angle;
            return angle;
        }

        private static double GetMmPerUnit(Database db)
        {
            // The table is indexed by the integer value of db.Insunits, in the table's own order.
            double[] mmPerUnit = { 1000.0, 25.4, 304.8, 1609344.0, 1.0, 10.0, 1000.0, 1e6,
                                   2.54e-5, 0.0254, 914.4, 1e-7, 1e-6, 0.001, 100.0, 10000.0, 100000.0 };
            try
            {
                int units = (int)db.Insunits;
                // An index outside the table, or any exception while reading Insunits, gives
                // 1000.0.
                return units >= 0 && units < mmPerUnit.Length ? mmPerUnit[units] : 1000.0;
            }
            catch { return 1000.0; }
        }
    }
}
