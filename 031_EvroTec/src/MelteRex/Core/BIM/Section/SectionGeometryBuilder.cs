/*
 * Cuts every Solid3d and Body in model space with a temporary planar Section and turns the result
 * into flat geometry placed as an anonymous block. Build drives the sequence. It collects the
 * solids, and GenerateGeometry produces boundary, fill, background, foreground and tangency
 * entities tagged by category. Build then sets their lineweights from the matching style, maps
 * them from the cut plane onto world XY, recentres them on the origin and wraps them in a new
 * block referenced at an insertion point. The generated entities stay outside the database until
 * CreateAnonymousBlock appends them, and each database stage opens and commits its own
 * transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace MelteRex.Core.BIM.Section;

public static class SectionGeometryBuilder
{
    /// <summary>
    /// Gap in drawing units between the right edge of the existing model extents and the default
    /// insertion point of the section block.
    /// </summary>
    private const double BlockOffsetFromModel = 2000.0;

    // ----------------------------------------------------------------
    // Punto d'ingresso — trasforma tutti i Solid3d in linee colorate
    // ----------------------------------------------------------------
    public static ObjectId Build(
        Document doc,
        SectionModel model,
        Editor ed,
        Point3d? plotPoint = null)
    {
        var db = doc.Database;

        // Both early exits write a message and return ObjectId.Null without creating any block, so
        // callers must test the result before using it.
        var solidIds = CollectAllSolids(db);
        if (solidIds.Count == 0)
        {
            ed.WriteMessage("\nEvroTec Sezione: nessun Solid3d/Body trovato.");
            return ObjectId.Null;
        }
        ed.WriteMessage($"\nEvroTec Sezione: {solidIds.Count} solido/i trovati.");

        // Genera geometria piatta (BCS)
        var rawEnts = GenerateGeometry(db, model, solidIds, ed);
        if (rawEnts.Count == 0)
        {
            ed.WriteMessage("\nEvroTec: GenerateSectionGeometry non ha prodotto entità.");
            return ObjectId.Null;
        }
        ed.WriteMessage($"\n  Entità generate: {rawEnts.Count}");

        // Lineweights are chosen from the category tag, which exists only in this list, so they
        // are set on the loose entities before they go into the block.
        ApplyLineweights(rawEnts, model);

        // Trasforma BCS → WCS
        var wcsToPlane = BuildWcsToPlaneMatrix(model);
        // The centring step reads extents after this transform, so these two calls must stay in
        // this order or the centre would be measured in the cut-plane position.
        TransformEntities(rawEnts, wcsToPlane);

        // Calcola punto di inserimento a destra del modello
        var insertPt = plotPoint ?? ComputeInsertionPoint(db);
        // A caller-supplied plotPoint skips the extents scan; the computed point is taken before
        // the new entities enter the database, so they do not widen the extents it measures.
        ApplyCenteringOffset(rawEnts, insertPt);

        // Returns the id of the block reference in model space, not of the block definition.
        return CreateAnonymousBlock(doc, model, rawEnts, insertPt, ed);
    }

    // ----------------------------------------------------------------
    // Geometria usando la classe Section direttamente
    // ----------------------------------------------------------------
    private static List<(Entity ent, SectionGeometry type)> GenerateGeometry(
        Database db,
        SectionModel model,
        List<ObjectId> solidIds,
        Editor ed)
    {
        // The returned entities are not added to the database; they are appended later by
        // CreateAnonymousBlock. A solid that throws is reported and skipped, so the list can hold
        // results for only some of the solids.
        var result = new List<(Entity, SectionGeometry)>();

        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(
            SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

        // Crea la sezione
        // Creiamo una collezione di punti per la definizione del taglio
        var cutPts = new Point3dCollection();
        // The two points define one straight cut line; CutStart is also the origin used later by
        // BuildWcsToPlaneMatrix.
        cutPts.Add(model.CutStart);
        cutPts.Add(model.CutEnd);

        var section = new Autodesk.AutoCAD.DatabaseServices.Section(
            cutPts, model.VerticalDirection)
        {
            State        = SectionState.Plane,
            ViewingDirection = model.ViewingDirection,
            VerticalDirection = model.VerticalDirection
        };

        // The section is added to model space inside this transaction so its settings object can
        // be opened by id below; the Erase near the end removes it again before commit.
        ms.AppendEntity(section);
        tr.AddNewlyCreatedDBObject(section, true);

        // Imposta altezze superiore / inferiore
        section.SetHeight(SectionHeight.HeightAboveSectionLine, Math.Max(1.0, model.HeightAbove));
        // Both heights are clamped to at least 1.0, so a zero or negative height such as
        // HeightBelow = 0 becomes 1.0.
        section.SetHeight(SectionHeight.HeightBelowSectionLine, Math.Max(1.0, model.HeightBelow));        

        // Configura stili e tipo di sezione
        var settings = (SectionSettings)tr.GetObject(section.Settings, OpenMode.ForWrite);
        // Only the Section2d settings are configured, and ApplySectionStyle writes every property
        // against Section2d too, so both must change together.
        settings.CurrentSectionType = SectionType.Section2d;

// Applica stili geometria
ApplySectionStyle(settings, SectionGeometry.IntersectionBoundary, model.BoundaryStyle);        
// The fill style is applied before the hatch check below, so a false GenerateHatch overrides the
// style's own visibility.
ApplySectionStyle(settings, SectionGeometry.IntersectionFill,     model.FillStyle);
ApplySectionStyle(settings, SectionGeometry.BackgroundGeometry,   model.BackgroundStyle);
ApplySectionStyle(settings, SectionGeometry.ForegroundGeometry,   model.ForegroundStyle);
ApplySectionStyle(settings, SectionGeometry.CurveTangencyLines,   model.TangencyStyle);

        // hatch on/off
        if (!model.GenerateHatch)
        {
            settings.SetVisibility(SectionType.Section2d, SectionGeometry.IntersectionFill, false);
        }

        foreach (var solidId in solidIds.ToList())
        {
            // Ids that do not open as an Entity are skipped without a message.
            var ent = tr.GetObject(solidId, OpenMode.ForRead) as Entity;
            if (ent is null) continue;

            try
            {
                section.GenerateSectionGeometry(
                    ent,
                    out var boundary,
                    out var hatch,
                    out var background,
                    out var foreground,
                    out var tangency);

                Collect(result, boundary,   SectionGeometry.IntersectionBoundary);
                // When hatching is off the fill array is dropped here as well, so no fill entity
                // reaches the result even if the section returned some.
                if (model.GenerateHatch)
                    Collect(result, hatch,  SectionGeometry.IntersectionFill);
                Collect(result, background, SectionGeometry.BackgroundGeometry);
                Collect(result, foreground, SectionGeometry.ForegroundGeometry);
                Collect(result, tangency,   SectionGeometry.CurveTangencyLines);
            }
            catch (Exception ex)
            {
                // Only the message is logged; entities collected from earlier solids are kept and
                // the loop continues.
                ed.WriteMessage($"\n  [WARN] Solido {solidId}: {ex.Message}");
            }
        }

        // Erasing the temporary Section after generation keeps it out of the drawing; the
        // generated entities do not depend on it. It was created in this transaction, so it is
        // still open for write.
        section.Erase();

        tr.Commit();
        return result;
    }
    // ----------------------------------------------------------------
    // Applica stile colore e layer a ogni tipo di geometria
    // ----------------------------------------------------------------
    private static void ApplySectionStyle(
        SectionSettings ss,
        SectionGeometry geomType,
        SectionGeometryStyle style)
    {
        // Tipo di taglio — stesso per tutti i tipi di geometria
        var sectionType = SectionType.Section2d;
        
        // Visibilità — SetVisibility(SectionType, SectionGeometry, bool)
        // NOTA: non applicata a SectionGeometry.IntersectionBoundary
        if (geomType != SectionGeometry.IntersectionBoundary)
        {
            // Each setter has its own try, so a setter that throws leaves the other properties for
            // this geometry type applied; failures are silent.
            try { ss.SetVisibility(sectionType, geomType, style.Visible); } catch { }
        }

        // Colore — solo ACI (1-255)
        short aci = (short)style.ColorIndex;
        // Only colour indices 1 to 255 are applied; 0 or 256, for example, leave the section's
        // colour for this geometry type unchanged.
        if (aci >= 1 && aci <= 255)
        {
            try
            {
                ss.SetColor(sectionType, geomType, Color.FromColorIndex(ColorMethod.ByAci, style.ColorIndex));
            }
            catch { }
        }
        // Layer
        if (!string.IsNullOrEmpty(style.LayerName))
        {
            try { ss.SetLayer(sectionType, geomType, style.LayerName); }
            catch { }
        }

        // Tipolinea
        if (!string.IsNullOrEmpty(style.Linetype))
        {
            try { ss.SetLinetype(sectionType, geomType, style.Linetype); }
            catch { }
        }

        // HiddenLine — SOLO per BackgroundGeometry
        // → SetHiddenLine(SectionType, SectionGeometry.BackgroundGeometry, bool)
        if (geomType == SectionGeometry.BackgroundGeometry)
        {
            // Hidden-line display is set only for background geometry; the HiddenLine flag of
            // every other style is ignored.
            try { ss.SetHiddenLine(sectionType, geomType, style.HiddenLine); }
            catch { }
        }
    }


    /// <summary>
    /// Each output array from GenerateSectionGeometry may be null; items that are not Entity are
    /// dropped, and every kept item is tagged with the category it came from.
    /// </summary>
    private static void Collect(
        List<(Entity, SectionGeometry)> list,
        Array? entities,
        SectionGeometry category)
    {
        if (entities is null) return;
        foreach (var obj in entities)
            if (obj is Entity e)
                list.Add((e, category));
    }

    // ----------------------------------------------------------------
    // Linewight
    // ----------------------------------------------------------------
    private static void ApplyLineweights(
        List<(Entity ent, SectionGeometry type)> entities,
        SectionModel model)
    {
        foreach (var (ent, geomType) in entities)
        {
            // The category tag picks which style's lineweight applies; a value IntToLineWeight
            // does not recognise yields null and the entity keeps the lineweight it was generated
            // with.
            var lw = geomType switch
            {
                SectionGeometry.IntersectionBoundary => IntToLineWeight(model.BoundaryStyle.LineweightValue),                
                SectionGeometry.IntersectionFill     => IntToLineWeight(model.FillStyle.LineweightValue),
                SectionGeometry.BackgroundGeometry   => IntToLineWeight(model.BackgroundStyle.LineweightValue),
                SectionGeometry.ForegroundGeometry   => IntToLineWeight(model.ForegroundStyle.LineweightValue),
                SectionGeometry.CurveTangencyLines   => IntToLineWeight(model.TangencyStyle.LineweightValue),
                _ => (LineWeight?)null
            };
            if (lw.HasValue)
                ent.LineWeight = lw.Value;
        }
    }

    /// <summary>
    /// Accepts only the exact values listed, in hundredths of a millimetre as the enum names show;
    /// 25 gives LineWeight025 while 24 gives null rather than rounding.
    /// </summary>
    private static LineWeight? IntToLineWeight(short val) => val switch
    {
        0   => LineWeight.LineWeight000,
        5   => LineWeight.LineWeight005,
        9   => LineWeight.LineWeight009,
        13  => LineWeight.LineWeight013,
        15  => LineWeight.LineWeight015,
        18  => LineWeight.LineWeight018,
        20  => LineWeight.LineWeight020,
        25  => LineWeight.LineWeight025,
        30  => LineWeight.LineWeight030,
        35  => LineWeight.LineWeight035,
        40  => LineWeight.LineWeight040,
        50  => LineWeight.LineWeight050,
        53  => LineWeight.LineWeight053,
        60  => LineWeight.LineWeight060,
        70  => LineWeight.LineWeight070,
        80  => LineWeight.LineWeight080,
        90  => LineWeight.LineWeight090,
        100 => LineWeight.LineWeight100,
        106 => LineWeight.LineWeight106,
        120 => LineWeight.LineWeight120,
        140 => LineWeight.LineWeight140,
        158 => LineWeight.LineWeight158,
        200 => LineWeight.LineWeight200,
        211 => LineWeight.LineWeight211,
        _   => null
    };

    // ----------------------------------------------------------------
    // Trasformazione BCS → WCS
    // ----------------------------------------------------------------
    private static Matrix3d BuildWcsToPlaneMatrix(SectionModel model)
    {
        // Zero-length directions fall back to world Z for vertical and world Y for viewing, so the
        // axes below are built from unit vectors.
        var zAxis = model.VerticalDirection.IsZeroLength() ? Vector3d.ZAxis : model.VerticalDirection.GetNormal();
        var viewDir = model.ViewingDirection.IsZeroLength() ? Vector3d.YAxis : model.ViewingDirection.GetNormal();
        
        // X is horizontal in the cut plane: viewing (0,1,0) crossed with vertical (0,0,1) gives
        // (1,0,0). If the two are parallel the cross product is zero and world X is used instead.
        var xAxis = viewDir.CrossProduct(zAxis);
        if (xAxis.IsZeroLength()) xAxis = Vector3d.XAxis;
        else xAxis = xAxis.GetNormal();
        
        // Y is perpendicular to both X and the viewing direction; with X (1,0,0) and view (0,1,0)
        // it is (0,0,1), so the model's vertical becomes the drawing's Y.
        var yAxis = xAxis.CrossProduct(viewDir).GetNormal();
        
        var csPlane = new CoordinateSystem3d(model.CutStart, xAxis, yAxis);
        
        // The matrix maps the frame at CutStart onto world XY. With CutStart (100,0,0), view along
        // Y and vertical Z, the plane point (150,0,30) becomes (50,30,0).
        return Matrix3d.AlignCoordinateSystem(
            csPlane.Origin, csPlane.Xaxis, csPlane.Yaxis, csPlane.Zaxis,
            Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
    }

    private static void TransformEntities(
        List<(Entity ent, SectionGeometry type)> entities,
        Matrix3d matrix)
    {
        foreach (var (ent, _) in entities)
        {
            // An entity that rejects the transform stays where it was and is not reported, so it
            // ends up apart from the rest of the section.
            try { ent.TransformBy(matrix); }
            catch { /* alcuni tipi potrebbero non supportare la trasformazione BCS→WCS direttamente */ }
        }
    }

    // ----------------------------------------------------------------
    // Helpers
    // ----------------------------------------------------------------
    private static List<ObjectId> CollectAllSolids(Database db)
    {
        var result = new List<ObjectId>();
        // Only direct children of model space are scanned; solids nested inside block references
        // are not collected.
        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        var ms = (BlockTableRecord)tr.GetObject(
            SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

        foreach (ObjectId id in ms)
        {
            var obj = tr.GetObject(id, OpenMode.ForRead);
            if (obj is Solid3d || obj is Body)
                result.Add(id);
        }
        tr.Commit();
        return result;
    }

    private static Point3d ComputeInsertionPoint(Database db)
    {
        var combinedExtents = new Extents3d();
        // first turns true once an extents has been stored; entities whose GeometricExtents throw
        // are left out of the union.
        bool first = false;

        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        var ms = (BlockTableRecord)tr.GetObject(
            SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        foreach (ObjectId id in ms)
        {
            if (tr.GetObject(id, OpenMode.ForRead) is not Entity e) continue;
            try
            {
                var ext = e.GeometricExtents;
                if (!first) { combinedExtents = ext; first = true; }
                else combinedExtents.AddExtents(ext);
            }
            catch { }
        }
        tr.Commit();

        // The point lies BlockOffsetFromModel right of the rightmost extent, level with the lowest
        // Y, at Z 0; extents (0,0)-(5000,3000) give (7000,0,0). An empty model space gives the
        // origin.
        return first
            ? new Point3d(
                combinedExtents.MaxPoint.X + BlockOffsetFromModel,
                combinedExtents.MinPoint.Y,
                0.0)
            : Point3d.Origin;
    }

    private static void ApplyCenteringOffset(
        List<(Entity ent, SectionGeometry type)> entities,
        Point3d insertPt)
    {
        // Moves the XY centre of the combined extents to the origin, the block definition's base
        // point, so the section later sits centred on the insertion point. Extents (10,20)-(50,60)
        // give centre (30,40) and a shift of (-30,-40,0).
        var combinedExtents = new Extents3d();
        bool first = false;
        
        foreach (var (ent, _) in entities)
        {
            try
            {
                var ext = ent.GeometricExtents;
                if (!first) { combinedExtents = ext; first = true; }
                else combinedExtents.AddExtents(ext);
            }
            catch { }
        }

        // With no measurable entity nothing moves; entities whose extents failed are still shifted
        // with the rest below.
        if (!first) return;

        var center = new Point3d(
            (combinedExtents.MinPoint.X + combinedExtents.MaxPoint.X) / 2.0,
            (combinedExtents.MinPoint.Y + combinedExtents.MaxPoint.Y) / 2.0,
            0.0);

        var offsetVector = Point3d.Origin - center;
        if (offsetVector.IsZeroLength()) return;

        var offsetMatrix = Matrix3d.Displacement(offsetVector);

        foreach (var (ent, _) in entities)
        {
            try { ent.TransformBy(offsetMatrix); }
            catch { }
        }
    }
    
    private static ObjectId CreateAnonymousBlock(
        Document doc,
        SectionModel model,
        List<(Entity ent, SectionGeometry type)> rawEnts,
        Point3d insertPt,
        Editor ed)
    {
        var db = doc.Database;

        using var tr = db.TransactionManager.StartTransaction();

        // The output layer is ensured first so the layer name set on the block reference below
        // names an existing layer record.
        EnsureLayer(tr, db, model.OutputLayerName);

		// The name *U makes AutoCAD create a new anonymous block, so each call adds a separate
		// definition instead of reusing one.
		var blkDef = new BlockTableRecord
		{
			Name     = "*U",
			Origin   = Point3d.Origin,
			Comments = $"EvroTec {model.ViewType} [{model.Name}]"
		};
        var bt  = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
        var btrId = bt.Add(blkDef);
        tr.AddNewlyCreatedDBObject(blkDef, true);

        // Appending to the definition and registering with the transaction makes the loose
        // entities database-resident; from here the database owns them.
        foreach (var (ent, _) in rawEnts.ToList())
        {
            blkDef.AppendEntity(ent);
            tr.AddNewlyCreatedDBObject(ent, true);
        }

        var ms  = (BlockTableRecord)tr.GetObject(
            SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var bref = new BlockReference(insertPt, btrId)
        {
            Layer = model.OutputLayerName
        };
        ms.AppendEntity(bref);
        tr.AddNewlyCreatedDBObject(bref, true);

        // The id is read before commit while bref is still open; the ObjectId stays valid after
        // the transaction ends.
        var refId = bref.ObjectId;
        ed.WriteMessage($"\n  Blocco [{model.Name}] → layer [{model.OutputLayerName}] handle {bref.Handle}");
        tr.Commit();
        return refId;
    }

    private static void EnsureLayer(Transaction tr, Database db, string name)
    {
        // The table is opened for read and upgraded only when the name is missing, so an existing
        // layer keeps its properties; a new layer gets default ones.
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        if (lt.Has(name)) return;
        lt.UpgradeOpen();
        var rec = new LayerTableRecord { Name = name };
        lt.Add(rec);
        tr.AddNewlyCreatedDBObject(rec, true);
    }
}
