/*
 * Implements an AutoCAD command that asks the user to pick one line, arc, spline or lightweight
 * polyline and prints a multi-section diagnostic report about it. WallDiag opens the picked entity
 * in an open-close transaction and adds the following to one StringBuilder: identity and curve-end
 * data, polyline vertices and bulges, arc data, the wall data loaded through WallRepository and
 * StyleManager, and the extension dictionary keys. The side distances come from the style
 * thickness and the justification offset. They feed TestOffset, which tries GetOffsetCurves at
 * each distance, and TestGetPointAtParameter, which samples points along the parameter range. Each
 * probe catches its own exceptions and turns them into report lines, so one failing query does not
 * stop the rest of the report.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.Styles;
using EvroTec.Core.BIM.Data;
using System;
using System.Text;
using Exception = System.Exception;

namespace EvroTec.Core.Commands;

/// <summary>
/// Holds one command and two static helpers and keeps no fields, so each run starts with no state
/// from earlier runs.
/// </summary>
public class WallDiagCommand
{
    /// <summary>
    /// Registered under the name WALL_DIAG_EX; the method works on the active document and returns
    /// silently when none is open.
    /// </summary>
    [CommandMethod("WALL_DIAG_EX")]
    public void WallDiag()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;

        var ed = doc.Editor;
        var db = doc.Database;

        var opt = new PromptEntityOptions(
            "\nWALL_DIAG — Seleziona muro BIM (curva): ");
        opt.SetRejectMessage("\n  Seleziona LINE, ARC, SPLINE o POLYLINE.");
        // With exactMatch true the prompt accepts these exact classes and rejects classes derived
        // from them.
        opt.AddAllowedClass(typeof(Line), exactMatch: true);
        opt.AddAllowedClass(typeof(Arc), exactMatch: true);
        opt.AddAllowedClass(typeof(Spline), exactMatch: true);
        opt.AddAllowedClass(typeof(Polyline), exactMatch: true);
        // AllowNone false means a bare Enter is not accepted as an answer; cancelling still gives
        // a non-OK status and the command ends.
        opt.AllowNone = false;

        var obj = ed.GetEntity(opt);
        if (obj.Status != PromptStatus.OK) return;

        // Every section is appended here and the whole text is written to the editor once, after
        // the transaction is committed.
        var sb = new StringBuilder();
        sb.AppendLine();
        sb.AppendLine("╔══════════════════════════════════════════════════════╗");
        sb.AppendLine("║               WALL_DIAG — EvroTec                    ║");
        sb.AppendLine("╚══════════════════════════════════════════════════════╝");

        // This open-close transaction serves all read-only access to the entity and its dictionary
        // and stays open until the commit near the end, so entity and curve stay usable in every
        // section.
        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        var entity = tr.GetObject(obj.ObjectId, OpenMode.ForRead) as Entity;
        if (entity == null) { ed.WriteMessage("\n  Entità non leggibile."); return; }

        // Null only when the picked object is not a Curve; all sections that need curve data check
        // for that first.
        var curve = entity as Curve;

        // ──────────────────────────────────────────────────────────
        sb.AppendLine();
        sb.AppendLine("── 1. IDENTITÀ ──────────────────────────────────────");
        sb.AppendLine($"  Handle      : {entity.ObjectId.Handle}");
        sb.AppendLine($"  Tipo        : {entity.GetType().Name}");
        sb.AppendLine($"  Layer       : {entity.Layer}");
        sb.AppendLine($"  Cancellata  : {entity.IsErased}");

        if (curve != null)
        {
            sb.AppendLine($"  Closed      : {curve.Closed}");
            // StartParam and EndParam are read in separate try blocks, so if one property throws
            // the other is still reported.
            try { sb.AppendLine($"  StartParam  : {curve.StartParam:F6}"); }
            catch { sb.AppendLine("  StartParam  : N/A"); }
            try { sb.AppendLine($"  EndParam    : {curve.EndParam:F6}"); }
            catch { sb.AppendLine("  EndParam    : N/A"); }

            // Verifica p0 == p1
            try
            {
                var p0 = curve.StartPoint;
                var p1 = curve.EndPoint;
                sb.AppendLine($"  StartPoint  : ({p0.X:F4}, {p0.Y:F4}, {p0.Z:F4})");
                sb.AppendLine($"  EndPoint    : ({p1.X:F4}, {p1.Y:F4}, {p1.Z:F4})");
                // The tolerance is 0.0001 for both point and vector equality, so ends at (0,0,0)
                // and (0.00005,0,0) report True.
                sb.AppendLine($"  Start==End  : {p0.IsEqualTo(p1, new Tolerance(0.0001, 0.0001))}");
            }
            catch { sb.AppendLine("  Start/End   : N/A"); }
        }

        // ──────────────────────────────────────────────────────────
        // Dati Polyline-specifici: verifica chiaramente il bulge stale
        // ──────────────────────────────────────────────────────────
        if (entity is Polyline pl)
        {
            sb.AppendLine();
            sb.AppendLine("── 2. POLYLINE ──────────────────────────────────────");
            sb.AppendLine($"  NumberOfVertices : {pl.NumberOfVertices}");
            sb.AppendLine($"  Elevation        : {pl.Elevation:F6}");
            sb.AppendLine($"  Normal           : ({pl.Normal.X:F4}, {pl.Normal.Y:F4}, {pl.Normal.Z:F4})");
            sb.AppendLine($"  HasBulges        : {pl.HasBulges}");
            sb.AppendLine($"  HasWidth         : {pl.HasWidth}");
            sb.AppendLine();
            sb.AppendLine("  Vertici (indice | X | Y | bulge):");

            // The vertex count is read once and reused by the loop and by the first/last check
            // below.
            int n = pl.NumberOfVertices;
            for (int i = 0; i < n; i++)
            {
                var pt = pl.GetPoint2dAt(i);
                double b = pl.GetBulgeAt(i);
                // Only the final vertex of an open polyline gets the terminal marks: a bulge above
                // 1e-9 in absolute value is flagged, and a zero bulge is marked as a normal end.
                bool isLast = (i == n - 1);
                bool isOpenEnd = isLast && !pl.Closed;

                string bugMark = "";
                if (isOpenEnd && Math.Abs(b) > 1e-9)
                    bugMark = "  ← BUG: bulge stale su vertice terminale";
                else if (isOpenEnd)
                    bugMark = "  ← terminale (bulge OK=0)";
                else if (isLast && pl.Closed)
                    bugMark = "  ← ultimo vertice Closed";

                // The index is right-aligned in 3 columns, the coordinates in 10 with four
                // decimals and the bulge in 9 with six, so the vertex rows line up.
                sb.AppendLine(
                    $"  [{i,3}] ({pt.X,10:F4}, {pt.Y,10:F4})  " +
                    $"bulge={b,9:F6}{bugMark}");
            }

            // Verifica closed→open: first == last dopo il fix
            if (!pl.Closed && n >= 2)
            {
                // The ends are compared coordinate by coordinate within 0.0001: (0,0) and
                // (0.00005,0.00009) count as equal, while (0,0) and (0.0002,0) do not.
                var pFirst = pl.GetPoint2dAt(0);
                var pLast = pl.GetPoint2dAt(n - 1);
                bool closed = Math.Abs(pFirst.X - pLast.X) < 0.0001
                           && Math.Abs(pFirst.Y - pLast.Y) < 0.0001;
                sb.AppendLine();
                sb.AppendLine($"  first == last   : {closed}" +
                    (closed ? "  ← closed→open fix applicato ✓" :
                              "  ← fix NON applicato (Polyline era già aperta)"));
            }
        }

        // ──────────────────────────────────────────────────────────
        // Dati Arc-specifici
        // ──────────────────────────────────────────────────────────
        if (entity is Arc arc)
        {
            sb.AppendLine();
            sb.AppendLine("── 3. ARC ───────────────────────────────────────────");
            sb.AppendLine($"  Center  : ({arc.Center.X:F4}, {arc.Center.Y:F4}, {arc.Center.Z:F4})");
            sb.AppendLine($"  Radius  : {arc.Radius:F6}");
            // The angles are stored in radians and converted here, so π/2 prints as 90.000°.
            sb.AppendLine($"  StartA  : {arc.StartAngle * 180 / Math.PI:F3}°");
            sb.AppendLine($"  EndA    : {arc.EndAngle * 180 / Math.PI:F3}°");
        }

        // ──────────────────────────────────────────────────────────
        // Dati BIM: WallModel caricato dall'XRecord
        // ──────────────────────────────────────────────────────────
        sb.AppendLine();
        sb.AppendLine("── 4. BIM DATA ──────────────────────────────────────");

        // The check runs inside the same open-close transaction used for reading the entity.
        bool hasBim = WallRepository.HasBimData(obj.ObjectId, tr);
        sb.AppendLine($"  HasBimData      : {hasBim}");

        if (!hasBim)
        {
            sb.AppendLine("  *** ERRORE: nessun dato BIM — WallFactory.Create");
            sb.AppendLine("  *** non ha scritto l'XRecord. Verificare i log");
            sb.AppendLine("  *** di WALL_FROM_CURVE e l'extension dictionary.");
        }
        else
        {
            EvroTec.Core.BIM.Model.WallModel? model = null;
            try
            {
                // Load runs in a separate regular transaction that is committed after loading. Any
                // exception leaves model null, so only the failure message appears in this
                // section.
                using var tr2 = db.TransactionManager.StartTransaction();
                model = WallRepository.Load(tr2, obj.ObjectId);
                tr2.Commit();
            }
            catch (Exception ex)
            {
                sb.AppendLine($"  Load fallito: {ex.Message}");
            }

            if (model != null)
            {
                // Style, Params and State are read through null-conditional access, so a missing
                // part prints NULL or an empty value instead of throwing.
                sb.AppendLine($"  StyleName       : {model.Style?.StyleName ?? "NULL"}");
                sb.AppendLine($"  WallHeight      : {model.Params?.WallHeight:F4}");
                sb.AppendLine($"  BaseHeight      : {model.Params?.BaseHeight:F4}");
                sb.AppendLine($"  JustOffset      : {model.Params?.JustificationOffset:F4}");
                sb.AppendLine($"  FlipNormal      : {model.Params?.FlipNormal}");
                sb.AppendLine($"  LevelName       : {model.Params?.LevelName ?? "NULL"}");
                sb.AppendLine($"  IsDirty         : {model.State?.IsDirty}");
                sb.AppendLine($"  IsArbitrary     : {model.State?.IsArbitrary}");

                // Stile e thickness
                var style = StyleManager.Get(model.Style?.StyleName ?? "");
                // An empty name is passed when no style name is stored. A null result leads to the
                // branch that reports the style as unknown and skips the distance and offset
                // tests.
                if (style != null)
                {
                    double T = style.Thickness;
                    // A missing JustificationOffset defaults to 0.5, which splits the thickness
                    // evenly between the two sides.
                    double just = model.Params?.JustificationOffset ?? 0.5;
                    // distL is the share of the thickness on the positive offset side and distR
                    // the share on the negative side; T=0.30 and just=0.25 give distL=0.225 and
                    // distR=0.075.
                    double distL = T * (1.0 - just);
                    double distR = T * just;
                    // FlipNormal swaps the two values and negates both, so the example above
                    // becomes distL=-0.075 and distR=-0.225.
                    if (model.Params?.FlipNormal ?? false)
                    { double sw = distL; distL = -distR; distR = -sw; }

                    sb.AppendLine($"  Thickness       : {T:F4}");
                    sb.AppendLine($"  distL (offset+) : {distL:F6}");
                    sb.AppendLine($"  distR (offset-) : {distR:F6}");

                    // ──────────────────────────────────────────────
                    // TEST CRITICO: GetOffsetCurves sulla spina BIM
                    //
                    // Questo è il calcolo che BimOverrule.WorldDraw fa per
                    // ottenere i bordi. Se GetOffsetCurves ritorna 0 curve,
                    // il lato corrispondente è mancante.
                    // ──────────────────────────────────────────────
                    sb.AppendLine();
                    sb.AppendLine("── 5. TEST GetOffsetCurves (CRITICO) ────────────");
                    sb.AppendLine("  Questo è il punto dove BimOverrule ottiene i");
                    sb.AppendLine("  bordi da disegnare. 0 curve = lato mancante.");
                    sb.AppendLine();

                    if (curve != null)
                    {
                        // The first two calls use the distances as computed; distR is passed
                        // negated so that the second side is offset opposite to the first.
                        TestOffset(curve, distL, "distL", sb);
                        TestOffset(curve, -distR, "-distR", sb);
                        // The reversed-sign pair is tried only for non-zero distances. With
                        // just=0, for example, distR is 0, so only the distL pair runs and the
                        // -distR call is reported as a skip.
                        if (Math.Abs(distL) > 1e-9)
                            TestOffset(curve, -distL, "-distL (flip)", sb);
                        if (Math.Abs(distR) > 1e-9)
                            TestOffset(curve, distR, "+distR (flip)", sb);

                        // Test aggiuntivo: GetPointAtParameter prima di TessellateWd
                        // TessellateWd chiama GetPointAtParameter internamente per ogni
                        // campione. Se lancia su parametro fuori range → exception → nulla.
                        sb.AppendLine();
                        sb.AppendLine("── 5b. TEST GetPointAtParameter ─────────────────");
                        TestGetPointAtParameter(curve, sb);
                    }
                    else
                        sb.AppendLine("  N/A (entità non è Curve)");
                }
                else
                {
                    sb.AppendLine($"  *** Stile '{model.Style?.StyleName}' non in StyleManager.");
                    sb.AppendLine("  *** Impossibile calcolare distL/distR.");
                }
            }
        }

        // ──────────────────────────────────────────────────────────
        // Extension Dictionary
        // ──────────────────────────────────────────────────────────
        sb.AppendLine();
        sb.AppendLine("── 6. EXTENSION DICTIONARY ──────────────────────────");
        try
        {
            // A null ObjectId here means the entity has no extension dictionary, so it is tested
            // before anything is opened.
            if (entity.ExtensionDictionary.IsNull)
            {
                sb.AppendLine("  ExtensionDictionary : null — XRecord mai creato");
            }
            else
            {
                var dict = (DBDictionary)tr.GetObject(
                    entity.ExtensionDictionary, OpenMode.ForRead);
                sb.AppendLine($"  ExtensionDictionary : OK  ({dict.Count} chiavi)");
                // Enumerating a DBDictionary yields DictionaryEntry items with string keys; only
                // the key names are listed, not the stored objects.
                foreach (global::System.Collections.DictionaryEntry kv in dict)
                    sb.AppendLine($"    '{(string)kv.Key}'");
            }
        }
        catch (Exception ex)
        {
            sb.AppendLine($"  ExtensionDictionary : ERRORE — {ex.Message}");
        }

        // Nothing was modified; the commit simply closes the read-only transaction before the
        // report is printed.
        tr.Commit();

        sb.AppendLine();
        sb.AppendLine("══════════════════════════════════════════════════════");
        ed.WriteMessage(sb.ToString());
    }

    // Helper: testa GetPointAtParameter su tutto il range parametrico.
    // È il passo più probabile di fallimento in TessellateWd.
    private static void TestGetPointAtParameter(Curve curve, StringBuilder sb)
    {
        // Both parameters are read together; if either throws, the method reports it and returns,
        // because no range can be sampled.
        double sp, ep;
        try
        {
            sp = curve.StartParam;
            ep = curve.EndParam;
            sb.AppendLine($"  StartParam={sp:F4}  EndParam={ep:F4}  " +
                          $"Closed={curve.Closed}");
        }
        catch (Exception ex)
        {
            sb.AppendLine($"  StartParam/EndParam: ECCEZIONE — {ex.Message}");
            return;
        }

        double range = ep - sp;
        // A parameter range below 1e-9 in absolute value, as on a degenerate curve, ends the test
        // with nothing sampled.
        if (Math.Abs(range) < 1e-9)
        {
            sb.AppendLine("  Range parametrico zero — nulla da testare.");
            return;
        }

        int failures = 0;
        // Campiona 9 punti: 0%, 12.5%, 25%, ... 100%
        for (int i = 0; i <= 8; i++)
        {
            // Samples fall at eighths of the range: with sp=0 and ep=4 the parameters are 0, 0.5,
            // 1 … 4, labelled 0.0% to 100.0%.
            double param = sp + range * i / 8.0;
            string lbl = $"{i * 12.5:F1}%";
            try
            {
                var pt = curve.GetPointAtParameter(param);
                // Stampa solo i campioni agli estremi se validi
                bool suspect = (i == 0 || i == 8);
                if (double.IsNaN(pt.X) || double.IsInfinity(pt.X))
                {
                    sb.AppendLine($"  t={param:F4} ({lbl}): NaN/Inf ← ANOMALIA");
                    failures++;
                }
                else if (suspect)
                    sb.AppendLine($"  t={param:F4} ({lbl}): ({pt.X:F3},{pt.Y:F3},{pt.Z:F3}) OK");
            }
            catch (Exception ex)
            {
                sb.AppendLine($"  t={param:F4} ({lbl}): ECCEZIONE — {ex.Message}" +
                              "  ← TessellateWd lancerebbe qui");
                failures++;
            }
        }

        // Verifica parametro esattamente a EndParam (TessellateWd lo usa come safeE)
        try
        {
            // EndParam is queried on its own because the i=8 sample is computed as sp+range*8/8
            // and can differ from ep by floating-point rounding.
            var pt = curve.GetPointAtParameter(ep);
            sb.AppendLine($"  t=EndParam ({ep:F4}): ({pt.X:F3},{pt.Y:F3},{pt.Z:F3}) OK");
        }
        catch (Exception ex)
        {
            sb.AppendLine($"  t=EndParam ({ep:F4}): ECCEZIONE — {ex.Message}" +
                          "  ← safeE fuori range");
            failures++;
        }

        // failures counts NaN/Inf results and exceptions together, so it ranges from 0 to 10: nine
        // samples plus the EndParam check.
        if (failures == 0)
            sb.AppendLine("  GetPointAtParameter: tutti i campioni OK ✓");
        else
            sb.AppendLine($"  GetPointAtParameter: {failures} ERRORI " +
                          $"← causa probabile del wall invisibile");

        // Caso speciale: Polyline con bulge — verifica offset non-zero
        if (curve is Polyline pl && pl.HasBulges && Math.Abs(range) > 1e-9)
        {
            sb.AppendLine();
            sb.AppendLine("  [Polyline con bulge — test offset GetPointAtParameter]");
            // Usa distL=0.15 (tipico muro 300mm con just=0.5)
            double testDist = 0.15;
            // The test uses a fixed distance of 0.15 rather than the style distances computed in
            // WallDiag, and runs only for polylines with bulges.
            try
            {
                // using disposes the returned collection. The curves inside are disposed by hand:
                // the first, if it is a Curve, after its test, and the rest in the loop from index
                // 1.
                using var offs = curve.GetOffsetCurves(testDist);
                if (offs == null || offs.Count == 0)
                    sb.AppendLine($"  GetOffsetCurves({testDist}): 0 curve");
                else
                {
                    var offCurve = offs[0] as Curve;
                    if (offCurve != null)
                    {
                        double osp = offCurve.StartParam;
                        double oep = offCurve.EndParam;
                        // The midpoint of the offset curve's own parameter range is used, since
                        // its parameters need not match those of the source curve.
                        double mid = (osp + oep) / 2.0;
                        try
                        {
                            var opt = offCurve.GetPointAtParameter(mid);
                            sb.AppendLine($"  Offset({testDist}) StartParam={osp:F4} " +
                                          $"EndParam={oep:F4} Closed={offCurve.Closed}");
                            sb.AppendLine($"  Offset GetPointAtParameter(mid={mid:F4}): " +
                                          $"({opt.X:F3},{opt.Y:F3}) OK");
                        }
                        catch (Exception exmid)
                        {
                            sb.AppendLine($"  Offset GetPointAtParameter ECCEZIONE: " +
                                          exmid.Message + "  ← TessellateWd fallirebbe sull'offset");
                        }
                        offCurve.Dispose();
                    }
                    for (int i = 1; i < offs.Count; i++) offs[i].Dispose();
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine($"  GetOffsetCurves test bulge: ECCEZIONE — {ex.Message}");
            }
        }
    }

    // Helper: chiama GetOffsetCurves(dist) e stampa il risultato.
    // GetOffsetCurves ritorna 0 curve quando dist≈0 → skip esplicito.
    private static void TestOffset(Curve curve, double dist,
                                    string label, StringBuilder sb)
    {
        // Distances below 1e-9 in absolute value are reported as skipped, and GetOffsetCurves is
        // not called for them.
        if (Math.Abs(dist) < 1e-9)
        {
            sb.AppendLine($"  [{label,14}  d={dist,9:F6}] " +
                          "SKIP (dist≈0, spine coincide col bordo)");
            return;
        }
        try
        {
            // offs?.Count treats a null collection like an empty one, so both are reported as zero
            // curves.
            using var offs = curve.GetOffsetCurves(dist);
            int count = offs?.Count ?? 0;

            if (count == 0)
            {
                sb.AppendLine($"  [{label,14}  d={dist,9:F6}] " +
                              "*** 0 CURVE → LATO MANCANTE *** ← bug qui");
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    var offCurve = offs[i] as Curve;
                    // Entries that are not a Curve are skipped and are not disposed by this loop.
                    if (offCurve == null) continue;

                    string closed = offCurve.Closed ? "Closed" : "Open";
                    string rt = offCurve.GetType().Name;

                    Point3d ss, se;
                    string geom;
                    // The end points are read in their own try block, so a failure there still
                    // prints the curve type and its closed state.
                    try { ss = offCurve.StartPoint; se = offCurve.EndPoint;
                          geom = $"start=({ss.X:F3},{ss.Y:F3})  " +
                                 $"end=({se.X:F3},{se.Y:F3})"; }
                    catch { geom = "(geom N/A)"; }

                    // The label is right-aligned in 14 columns and the type and state are
                    // left-aligned, so rows for different distances line up. A line offset by 0.15
                    // prints one row with index 0 and type Line.
                    sb.AppendLine($"  [{label,14}  d={dist,9:F6}]  " +
                                  $"[{i}] {rt,-12} {closed,-6}  {geom}");

                    // Each offset curve is a new object that is not in the database, so it is
                    // disposed as soon as its row is written.
                    offCurve.Dispose();
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from GetOffsetCurves or from reading the results lands here and is
            // reported on one row under the same label and distance.
            sb.AppendLine($"  [{label,14}  d={dist,9:F6}] ECCEZIONE: {ex.Message}");
        }
    }
}
