/*
 * Draws a section or elevation cut's marker into model space: a dashed baseline between the cut
 * ends, and at each end a circle, an arrow along the viewing direction with a triangular head, and
 * the model's name. Draw first makes sure the utility layer and the dashed linetype exist. It then
 * appends each entity through Append inside the caller's transaction and returns the entities' hex
 * handles, which Purge can later take to erase them. Sizes are millimetre constants multiplied by
 * unitScale.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MelteRex.Core.BIM.Section;

public static class SectionMarkerBuilder
{
    public const double MarkerDiameterMm = 600.0;
    public const double ArrowLengthMm = 500.0;
    public const double ArrowHeadHalfAngleDeg = 20.0;
    public const double TextHeightMm = 300.0;
    public const string UtilityLayerSec = "_SEC_UTIL";
    public const string UtilityLayerElv = "_ELV_UTIL";
    public const int UtilityColorIndex = 4;

    public static string UtilityLayerName(SectionViewType viewType) =>
        viewType == SectionViewType.Section ? UtilityLayerSec : UtilityLayerElv;

    public sealed class MarkerResult
    {
        public List<string> Handles { get; } = new();
    }

    /// <summary>
    /// Handles come back in drawing order: the baseline if drawn, then circle, shank, head and text
    /// for the start marker, then the same four for the end marker, giving eight or nine. The
    /// transaction is not committed here.
    /// </summary>
    public static MarkerResult Draw(Transaction tr, Database db, SectionModel model, double unitScale, SectionViewType viewType = SectionViewType.Section)
    {
        var result  = new MarkerResult();

        string utilLayer = UtilityLayerName(viewType);
        EnsureUtilityLayer(tr, db, utilLayer);
        string dashLt    = EnsureLinetype(db, "DASHED");

        var blockId = SymbolUtilityServices.GetBlockModelSpaceId(db);
        var ms      = (BlockTableRecord)tr.GetObject(blockId, OpenMode.ForWrite);

        var start = model.CutStart;
        var end   = model.CutEnd;

        var cutDir = (end - start).GetNormal();
        // Without a stored viewing direction, the cut direction turned 90° counterclockwise in the
        // XY plane is used; a cut from (0,0) to (10,0) then looks toward +Y.
        var viewDir = model.ViewingDirection.IsZeroLength()
            ? new Vector3d(-cutDir.Y, cutDir.X, 0.0)
            : model.ViewingDirection.GetNormal();

        // The marker radius comes from TextHeightMm, so at unitScale 1, r is 300, the arrow 500
        // and the text height 300 drawing units.
        double r      = TextHeightMm * unitScale;
        double arrowL = ArrowLengthMm * unitScale;
        double textH  = TextHeightMm * unitScale;

        // Base line with gaps at each marker (r = marker radius)
        var baselineStart = start + cutDir * r;
        var baselineEnd   = end   - cutDir * r;
        // The baseline is trimmed by r at both ends and is skipped when what remains is no longer
        // than 0.1r (30 units at scale 1), so a very short cut gets only its two markers.
        if (baselineStart.DistanceTo(baselineEnd) > r * 0.1)
        {
            var baseline = new Line(baselineStart, baselineEnd)
            {
                Layer     = utilLayer,
                ColorIndex = UtilityColorIndex,
                Linetype  = dashLt
            };
            Append(tr, ms, baseline, result);
        }

        DrawMarker(tr, ms, start, viewDir, r, arrowL, textH, model.Name, utilLayer, result);
        DrawMarker(tr, ms, end,   viewDir, r, arrowL, textH, model.Name, utilLayer, result);

        return result;
    }

    private static void DrawMarker(Transaction tr, BlockTableRecord ms,
        Point3d center, Vector3d viewDir,
        double r, double arrowL, double textH, string name, string layerName, MarkerResult result)
    {
        var circle = new Circle(center, Vector3d.ZAxis, r)
        {
            Layer      = layerName,
            ColorIndex = UtilityColorIndex
        };
        Append(tr, ms, circle, result);

        var arrowStart = center + viewDir * r;
        var arrowEnd   = center + viewDir * (r + arrowL);
        var shank = new Line(arrowStart, arrowEnd)
        {
            Layer      = layerName,
            ColorIndex = UtilityColorIndex
        };
        Append(tr, ms, shank, result);

        // The head is 35% of the arrow length: at scale 1 it is 175 long with a half-width of
        // 175·tan 20° ≈ 63.7.
        double headL     = arrowL * 0.35;
        double headHalfW = headL * Math.Tan(ArrowHeadHalfAngleDeg * Math.PI / 180.0);

        var perp = new Vector3d(-viewDir.Y, viewDir.X, 0.0).GetNormal();

        var tip   = arrowEnd;
        var base1 = arrowEnd - viewDir * headL + perp * headHalfW;
        var base2 = arrowEnd - viewDir * headL - perp * headHalfW;

        // Passing the tip as both the third and fourth corner makes the four-point Solid a filled
        // triangle.
        var head = new Solid(base1, base2, tip, tip)
        {
            Layer      = layerName,
            ColorIndex = UtilityColorIndex
        };
        Append(tr, ms, head, result);

        // The label sits on the side opposite the arrow, r + 0.3·textH from the center (390 at
        // scale 1).
        var textLocation = center - viewDir * (r + textH * 0.3);
        var text = new MText
        {
            Layer      = layerName,
            ColorIndex = UtilityColorIndex,
            TextHeight = textH,
            Location   = textLocation,
            Attachment = AttachmentPoint.MiddleCenter,
            Contents   = name
        };
        Append(tr, ms, text, result);
    }

    /// <summary>
    /// Handle strings are parsed as hexadecimal, which matches what Append stores. Empty strings,
    /// handles no longer in the database, non-entities and any handle that throws are skipped, so
    /// one bad entry does not stop the rest.
    /// </summary>
    public static void Purge(Transaction tr, Database db, IEnumerable<string> handles)
    {
        foreach (var h in handles)
        {
            if (string.IsNullOrEmpty(h)) continue;
            try
            {
                var handle = new Handle(Convert.ToInt64(h, 16));
                if (!db.TryGetObjectId(handle, out var id)) continue;
                var dbObj = tr.GetObject(id, OpenMode.ForWrite) as Entity;
                dbObj?.Erase();
            }
            catch
            {
            }
        }
    }

    private static void Append(Transaction tr, BlockTableRecord ms, Entity ent, MarkerResult result)
    {
        ms.AppendEntity(ent);
        tr.AddNewlyCreatedDBObject(ent, true);
        result.Handles.Add(ent.Handle.ToString());
    }

    private static void EnsureUtilityLayer(Transaction tr, Database db, string layerName)
    {
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        // An existing layer is left unchanged; only a missing one is created, non-plottable and in
        // the utility color.
        if (lt.Has(layerName)) return;

        lt.UpgradeOpen();
        var rec = new LayerTableRecord
        {
            Name       = layerName,
            Color      = Color.FromColorIndex(ColorMethod.ByAci, UtilityColorIndex),
            IsPlottable = false
        };
        lt.Add(rec);
        tr.AddNewlyCreatedDBObject(rec, true);
    }

    private static string EnsureLinetype(Database db, string linetypeName)
    {
        if (string.IsNullOrEmpty(linetypeName) || linetypeName == "Continuous")
            return "Continuous";

        // The lookup runs in its own open-close transaction, which is committed before any
        // linetype file is loaded.
        using var oc = db.TransactionManager.StartOpenCloseTransaction();
        var lt = (LinetypeTable)oc.GetObject(db.LinetypeTableId, OpenMode.ForRead);
        if (lt.Has(linetypeName))
        {
            oc.Commit();
            return linetypeName;
        }

        oc.Commit();
        // acad.lin is tried first, then acadiso.lin; if both loads throw, the caller gets
        // Continuous instead of an exception.
        try
        {
            db.LoadLineTypeFile(linetypeName, "acad.lin");
            return linetypeName;
        }
        catch
        {
            try
            {
                db.LoadLineTypeFile(linetypeName, "acadiso.lin");
                return linetypeName;
            }
            catch
            {
                return "Continuous";
            }
        }
    }
}
