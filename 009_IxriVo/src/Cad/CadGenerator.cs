/*
 * Turns a slice's 2D loops into an AutoCAD block and deletes what an earlier run produced.
 * GenerateSection does all its work in one transaction: it fills a named block with a closed
 * polyline for each outer and hole loop, a hatch per outer loop and a title text, then places one
 * reference to the block in model space. The handles it returns are what DeleteGeneratedEntities
 * later reads from section.GeneratedHandles to erase those objects, together with the block named
 * by section.BlockName. CreateHatch needs the caller's transaction to be open and its outer
 * boundary to already be in a block.
 */
using static IxriVo.Core.MeshSlicer;
using IxriVo.Section;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace IxriVo.Cad;

public static class CadGenerator
{
    public static List<long> GenerateSection(Database db, SectionDefinition section, SliceResult sliceResult, int sequenceNumber)
    {
        // Collects the handle of every object added: the block's polylines, hatches and title
        // text, and the model-space reference.
        var handles = new List<long>();
        string blockName = section.GenerateBlockName(sequenceNumber);

        using var tr = db.TransactionManager.StartTransaction();
        EnsureLayer(db, tr, section.Layer);

        var blockTable = (BlockTable?)tr.GetObject(db.BlockTableId, OpenMode.ForRead)!;
        BlockTableRecord btr;
        // When the block name already exists, the record is reused and emptied, so running again
        // replaces the block's contents rather than adding to them.
        if (blockTable.Has(blockName))
        {
            btr = (BlockTableRecord?)tr.GetObject(blockTable[blockName], OpenMode.ForWrite)!;
            foreach (var id in btr)
                tr.GetObject(id, OpenMode.ForWrite)!.Erase();
        }
        else
        {
            blockTable.UpgradeOpen();
            btr = new BlockTableRecord { Name = blockName };
            blockTable.Add(btr);
            tr.AddNewlyCreatedDBObject(btr, true);
        }

        // Holes whose parent index does not point at an outer loop belong to no group and are not
        // drawn.
        foreach (var group in GroupLoopsWithHoles(sliceResult.Loops))
        {
            var outerPoly = CreatePolyline(group.Outer, section.Layer);
            btr.AppendEntity(outerPoly);
            tr.AddNewlyCreatedDBObject(outerPoly, true);
            // The handle is read only after AppendEntity, once the polyline is in the database.
            handles.Add(outerPoly.Handle.Value);

            var holeIds = new List<ObjectId>();
            foreach (var holeLoop in group.Holes)
            {
                var holePoly = CreatePolyline(holeLoop, section.Layer);
                btr.AppendEntity(holePoly);
                tr.AddNewlyCreatedDBObject(holePoly, true);
                handles.Add(holePoly.Handle.Value);
                // The hatch links to boundaries by ObjectId, so each hole's id is kept.
                holeIds.Add(holePoly.ObjectId);
            }

            // The hatch is added to the block inside CreateHatch, before its loops are appended.
            var hatch = CreateHatch(section.HatchPattern, section.HatchScale, section.Layer,
                outerPoly.ObjectId, holeIds);
            handles.Add(hatch.Handle.Value);
        }

        // Title text is added even when there are no loops; it then sits at y = -2 in block
        // coordinates.
        var titleText = CreateSectionTitle(blockName, sliceResult, section.Layer);
        btr.AppendEntity(titleText);
        tr.AddNewlyCreatedDBObject(titleText, true);
        handles.Add(titleText.Handle.Value);

        var modelSpace = SymbolUtilityServices.GetBlockModelSpaceId(db);
        var ms = (BlockTableRecord?)tr.GetObject(modelSpace, OpenMode.ForWrite)!;

        // The reference is placed at the plane's origin in world space, so block coordinates are
        // plane coordinates.
        var insertPoint = ComputeInsertionPoint(section, sliceResult);
        var blockRef = new BlockReference(insertPoint, btr.ObjectId) { Layer = section.Layer };
        ms.AppendEntity(blockRef);
        tr.AddNewlyCreatedDBObject(blockRef, true);
        handles.Add(blockRef.Handle.Value);

        // If anything throws before this point, disposing the uncommitted transaction discards
        // every change above.
        tr.Commit();
        return handles;
    }

    public static void DeleteGeneratedEntities(Database db, SectionDefinition section)
    {
        // With no stored handles this returns at once, so the named block is not erased either.
        if (section.GeneratedHandles.Count == 0)
            return;

        using var tr = db.TransactionManager.StartTransaction();

        foreach (long h in section.GeneratedHandles)
        {
            try
            {
                var handle = new Handle(h);
                if (db.TryGetObjectId(handle, out ObjectId id) && !id.IsNull)
                {
                    // Opening with openErased set to true lets handles of objects that are already
                    // erased still open; the IsErased check then skips them.
                    var obj = tr.GetObject(id, OpenMode.ForWrite, true);
                    if (!obj.IsErased)
                        obj.Erase();
                }
            }
            catch
            {
                // Entity already deleted or handle invalid
            }
        }

        if (!string.IsNullOrEmpty(section.BlockName))
        {
            var blockTable = (BlockTable?)tr.GetObject(db.BlockTableId, OpenMode.ForRead)!;
            if (blockTable.Has(section.BlockName))
            {
                var blockId = blockTable[section.BlockName];
                var btr = (BlockTableRecord?)tr.GetObject(blockId, OpenMode.ForWrite)!;
                btr.Erase();
            }
        }

        tr.Commit();
        // The list is cleared only after a successful commit, so a failed delete keeps the
        // handles.
        section.GeneratedHandles.Clear();
    }

    private static Polyline CreatePolyline(Loop2D loop, string layer)
    {
        var pl = new Polyline();
        pl.SetDatabaseDefaults();
        pl.Layer = layer;
        pl.Closed = true;

        for (int i = 0; i < loop.Points.Count; i++)
        {
            var pt = loop.Points[i];
            // The vertices are straight, with bulge 0 and start and end widths 0.
            pl.AddVertexAt(i, new Point2d(pt.X, pt.Y), 0, 0, 0);
        }

        if (pl.NumberOfVertices > 1)
        {
            var first = pl.GetPoint2dAt(0);
            var last = pl.GetPoint2dAt(pl.NumberOfVertices - 1);
            // Closed already joins the last vertex to the first, so a repeated closing point
            // within 0.0001 is dropped. For example, a square given as 5 points with the last
            // equal to the first ends up with 4 vertices.
            if (first.GetDistanceTo(last) < 0.0001)
                pl.RemoveVertexAt(pl.NumberOfVertices - 1);
        }

        return pl;
    }

    private static Hatch CreateHatch(string pattern, double scale, string layer,
        ObjectId outerBoundary, List<ObjectId> holeBoundaries)
    {
        var hatch = new Hatch();
        hatch.SetDatabaseDefaults();
        hatch.Layer = layer;

        // The hatch joins the block that owns its outer boundary before associativity and loops
        // are set, since both need it in the database.
        var tr = outerBoundary.Database.TransactionManager.TopTransaction;
        var ownerId = tr.GetObject(outerBoundary, OpenMode.ForRead)!.OwnerId;
        var owner = (BlockTableRecord?)tr.GetObject(ownerId, OpenMode.ForWrite)!;
        owner.AppendEntity(hatch);
        tr.AddNewlyCreatedDBObject(hatch, true);

        hatch.PatternScale = scale;
        hatch.SetHatchPattern(HatchPatternType.PreDefined, pattern);
        hatch.Associative = true;
        hatch.HatchStyle = HatchStyle.Normal;

        // Hole loops are added after the outermost loop; with HatchStyle.Normal they show as
        // unfilled islands.
        hatch.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection(new[] { outerBoundary }));

        foreach (var holeId in holeBoundaries)
        {
            hatch.AppendLoop(HatchLoopTypes.Default, new ObjectIdCollection(new[] { holeId }));
        }

        // Calculates the hatch fill from the loops just appended.
        hatch.EvaluateHatch(true);
        return hatch;
    }

    private static DBText CreateSectionTitle(string blockName, SliceResult sliceResult, string layer)
    {
        // minY is the lowest point of all loops, and centerX is the plain average of every vertex,
        // not the centre of the bounding box. For example, points (0,0), (4,0) and (4,2) give
        // centerX 8/3 and a text y of 0 - 2 = -2.
        double minY = double.MaxValue;
        double centerX = 0;
        int pointCount = 0;
        foreach (var loop in sliceResult.Loops)
        {
            foreach (var pt in loop.Points)
            {
                if (pt.Y < minY) minY = pt.Y;
                centerX += pt.X;
                pointCount++;
            }
        }
        if (pointCount > 0) centerX /= pointCount;
        else minY = 0;

        return new DBText
        {
            TextString = blockName,
            Position = new Point3d(centerX, minY - 2.0, 0),
            Height = 1.0,
            Layer = layer,
            HorizontalMode = TextHorizontalMode.TextCenter,
            AlignmentPoint = new Point3d(centerX, minY - 2.0, 0),
        };
    }

    private sealed class LoopGroup
    {
        public Loop2D Outer { get; init; } = null!;
        public List<Loop2D> Holes { get; } = new();
    }

    private static List<LoopGroup> GroupLoopsWithHoles(List<Loop2D> loops)
    {
        // Keyed by the outer loop's index in the list, which is what a hole's ParentIndex refers
        // to.
        var groups = new Dictionary<int, LoopGroup>();
        for (int i = 0; i < loops.Count; i++)
        {
            if (loops[i].IsOuter)
                groups[i] = new LoopGroup { Outer = loops[i] };
        }

        for (int i = 0; i < loops.Count; i++)
        {
            if (!loops[i].IsOuter && loops[i].ParentIndex >= 0 && groups.TryGetValue(loops[i].ParentIndex, out var parent))
                parent.Holes.Add(loops[i]);
        }

        return groups.Values.ToList();
    }

    private static void EnsureLayer(Database db, Transaction tr, string layerName)
    {
        var layerTable = (LayerTable?)tr.GetObject(db.LayerTableId, OpenMode.ForRead)!;
        if (layerTable.Has(layerName))
            return;

        // The table is opened for write only when a layer has to be added.
        layerTable.UpgradeOpen();
        var layer = new LayerTableRecord { Name = layerName };
        layerTable.Add(layer);
        tr.AddNewlyCreatedDBObject(layer, true);
    }

    private static Point3d ComputeInsertionPoint(SectionDefinition section, SliceResult sliceResult)
    {
        // Uses the M41, M42 and M43 elements, which are the translation in a row-vector transform,
        // as the insertion point.
        var mtx = sliceResult.PlaneToWorld;
        return new Point3d(mtx.M41, mtx.M42, mtx.M43);
    }
}
