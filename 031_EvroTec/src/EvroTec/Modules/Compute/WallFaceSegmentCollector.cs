using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Modules.Compute;

/// <summary>Esito per muro di <see cref="WallFaceSegmentCollector"/>.</summary>
public enum WallCollectionOutcome
{
    /// <summary>Facce fisiche prodotte da <see cref="WallBorderComputer"/>.
    /// È il caso normale e atteso.</summary>
    PhysicalFaces = 0,

    /// <summary>Asse centrale usato come fallback — WallStyle non risolvibile.</summary>
    FallbackAxis = 1,

    /// <summary>Muro escluso — nessuna contribuzione.</summary>
    Excluded = 2,
}

/// <summary>
/// Report per-muro di <see cref="WallFaceSegmentCollector"/>.
/// </summary>
public sealed record WallCollectionReport(
    string WallHandle,
    WallCollectionOutcome Outcome,
    int SegmentCount,
    string Note,
    double? WallHeightM = null);

/// <summary>
/// BI-199 — Modulo estrazione di <b>tutti</b> i segmenti 2D di facciata dei muri
/// di un layer. Usa <see cref="WallBorderComputer.ComputeWallSegments"/> quando lo
/// <see cref="WallStyle"/> è risolvibile; altrimenti fallback sull'asse centrale.
/// <para>
/// Ogni muro considerato produce un report: se il caricamento o ComputeWallSegments
/// falliscono, il muro esce come <see cref="WallCollectionOutcome.Excluded"/> senza
/// interrompere la raccolta degli altri muri.
/// </para>
/// </summary>
public static class WallFaceSegmentCollector
{
    /// <summary>
    /// Raccoglie i segmenti — usa <see cref="WallBorderComputer"/> per l'estrazione
    /// delle facce fisiche.
    /// Skip muri non leggibili in <paramref name="tr"/> (nessun throw).
    /// </summary>
    /// <param name="tr">DB access OPEN (r-trans).</param>
    /// <returns>Segments per-muro; report per-wall sempre popolato.</returns>
    public static List<WallFaceSegment> Collect(
        Transaction tr,
        BlockTableRecord ms,
        string layer,
        out List<WallCollectionReport> reports)
    {
        // Null layer is allowed and simply matches nothing, since string.Equals with a null
        // argument returns false for every entity layer.
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (ms is null) throw new ArgumentNullException(nameof(ms));

        var segs = new List<WallFaceSegment>();
        reports = new List<WallCollectionReport>();

        // Every entity in model space is scanned; the layer filter runs before the BIM check so
        // the repository is queried only for candidates.
        foreach (ObjectId id in ms)
        {
            Entity? ent;
            // An unreadable object is skipped silently and gets no report, unlike walls that fail
            // later.
            try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
            catch { continue; }
            if (ent is null) continue;
            if (!string.Equals(ent.Layer, layer, StringComparison.OrdinalIgnoreCase)) continue;

            // Check se l'entità ha dati BIM
            bool hasBim;
            // A failing BIM check counts as "not a wall", so such entities are also skipped
            // without a report.
            try { hasBim = EvroTec.Core.BIM.Data.WallRepository.HasBimData(id, tr); }
            catch { hasBim = false; }
            if (!hasBim) continue;

            // Only Curves can carry start and end points for the axis fallback and border
            // computation, so other BIM-tagged entities are reported as excluded.
            if (ent is not Curve curve)
            {
                reports.Add(new WallCollectionReport(id.Handle.ToString(),
                    WallCollectionOutcome.Excluded, 0,
                    "Entità taggata BIM ma non è una Curve — dato incoerente."));
                continue;
            }

            CollectSingleWall(tr, curve, id.Handle.ToString(), segs, reports);
        }

        return segs;
    }

    /// <summary>
    /// Dispatcher per-wall. Arricchisce <paramref name="result"/> e
    /// <paramref name="reports"/>; qualsiasi errore diventa un
    /// report senza throw.
    /// </summary>
    private static void CollectSingleWall(
        Transaction tr,
        Curve curve,
        string handle,
        List<WallFaceSegment> result,
        List<WallCollectionReport> reports)
    {
        // ── Carica WallModel + WallStyle ──
        WallModel? wallModel;
        try
        {
            // Any load failure becomes an Excluded report so one broken wall never stops the loop
            // over the rest.
            wallModel = WallRepository.Load(tr, curve.ObjectId);
        }
        catch (Exception ex)
        {
            reports.Add(new WallCollectionReport(handle, WallCollectionOutcome.Excluded, 0,
                $"WallRepository.Load fallito: {ex.Message}"));
            return;
        }
        if (wallModel is null)
        {
            reports.Add(new WallCollectionReport(handle, WallCollectionOutcome.Excluded, 0,
                "WallModel nullo — parametri BIM base mancanti (XRecord corrotto/assente)."));
            return;
        }

        // ── Risoluzione WallStyle ──
        var style = TryResolveStyle(wallModel.Style.StyleName);

        // ── Nessuno style → fallback subito sull'asse centrale ──
        if (style is null)
        {
            // The fallback yields exactly one segment from curve start to end, the centreline, and
            // never calls the border computation.
            result.Add(new WallFaceSegment(handle, isFallbackAxis: true,
                new Point2d(curve.StartPoint.X, curve.StartPoint.Y),
                new Point2d(curve.EndPoint.X, curve.EndPoint.Y)));
            reports.Add(new WallCollectionReport(handle,
                WallCollectionOutcome.FallbackAxis, 1,
                $"Stile '{wallModel.Style.StyleName}' non risolvibile — uso asse centrale.",
                wallModel.Params.WallHeight));
            return;
        }

        // ── Reset dei gap prima del calcolo ──
        wallModel.Topology.LeftGaps.Clear();
        // Gaps left on the loaded model are cleared so ComputeWallSegments starts from an empty
        // topology; both passes are needed because it receives no neighbouring walls here.
        wallModel.Topology.RightGaps.Clear();

        List<WallBorderComputer.Segment> segments;
        try
        {
            // Both extra arguments are null, so segments are computed for this wall alone without
            // joins to other walls.
            segments = WallBorderComputer.ComputeWallSegments(
                curve, wallModel, style,
                null,
                null);
        }
        catch (Exception ex)
        {
            reports.Add(new WallCollectionReport(handle, WallCollectionOutcome.Excluded, 0,
                $"ComputeWallSegments fallito: {ex.Message}",
                wallModel.Params.WallHeight));
            return;
        }

        // Empty output is treated as a degenerate wall and excluded rather than falling back to
        // the axis.
        if (segments is null || segments.Count == 0)
        {
            reports.Add(new WallCollectionReport(handle, WallCollectionOutcome.Excluded, 0,
                "ComputeWallSegments non ha restituito segmenti (muro degenere?).",
                wallModel.Params.WallHeight));
            return;
        }

        // Z of each computed segment point is dropped; all segments of a wall share its handle.
        foreach (var s in segments)
            result.Add(new WallFaceSegment(handle, isFallbackAxis: false,
                new Point2d(s.Start.X, s.Start.Y),
                new Point2d(s.End.X, s.End.Y)));

        // The segment count reported equals the number of segments just appended for this wall.
        reports.Add(new WallCollectionReport(handle, WallCollectionOutcome.PhysicalFaces,
            segments.Count, string.Empty, wallModel.Params.WallHeight));
    }

    private static WallStyle? TryResolveStyle(string styleName)
    {
        // Any lookup error is folded into null, which the caller treats the same as a missing
        // style and sends down the axis fallback.
        try { return StyleManager.Get(styleName); }
        catch { return null; }
    }
}
