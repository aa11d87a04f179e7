/*
 * Builds the bill-of-quantities list for the drawing's model space in three passes over the same
 * entities. The first pass collects door, window and door-window block references from layers with
 * opening suffixes, measures them, and groups them by parent wall so wall quantities can subtract
 * them. The second pass turns those openings and architecture elements into QuantityItems, and the
 * third adds MEP items from mapped layers. Each item takes its price-list code, WBS node and price
 * override from a lookup chain: element bindings, then BIM type properties, then a typology map
 * built once per run. The managers must be loaded and VANO containment resolved before any item is
 * built, because item construction reads containment.
 */
using EvroTec.ProjectManager;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

using EvroTec.Modules.Compute;

namespace EvroTec.Compute;

/// <summary>
/// Extracts quantity items from BIM elements in the model space:
/// openings, architecture elements and MEP elements.
/// </summary>
public static class BimQuantityExtractor
{
    /// <summary>
    /// Reads the effective measurement rules once and hands them to every architecture item. A null
    /// or empty levelFilter keeps every layer except the solid-3D suffixes; any other value keeps
    /// only layers whose name starts with it. Returns the items together with every collected
    /// opening and the per-wall opening map.
    /// </summary>
    public static ExtractionResult ExtractAll(Database db, string? levelFilter = null)
    {
        var rules = MeasurementProfileManager.GetEffectiveRules(db);

        WbsManager.EnsureLoaded(db);
        VanoManager.EnsureLoaded(db);
        LayerMepMapper.EnsureLoaded(db);
        TypologyManager.EnsureLoaded(db);
        // The typology map is built here, before the main transaction, because
        // BuildTypologyBindingMap opens its own transaction over model space.
        var typologyBindings = BuildTypologyBindingMap(db);

        // An open-close transaction is used and every object is opened ForRead, so extraction
        // never modifies the drawing.
        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db),
                OpenMode.ForRead);

            var openingItems = new List<OpeningInfo>();

            // Pass 1: collect all openings from layers ending with _DOOR/_WIN/_DW
            foreach (ObjectId oid in ms)
            {
                // Any exception while reading one entity skips only that entity, so a single
                // unreadable object cannot abort the whole extraction.
                try
                {
                    var entity = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                    if (entity is null) continue;
                    // Openings on layers excluded by the filter never reach openingsByWall, so
                    // they also never reduce the quantities of walls that pass the filter.
                    if (!PassesLevelFilter(entity.Layer, levelFilter)) continue;

                    var openType = DetectOpeningType(entity.Layer);
                    if (openType is null) continue;

                    // ExtractOpening returns null for anything that is not a block reference, so
                    // only blocks on opening layers become openings.
                    var info = ExtractOpening(db, tr, entity, oid, openType.Value);
                    if (info is not null)
                    {
                        openingItems.Add(info);
                    }
                }
                catch (Exception) { }
            }

            // Group openings by parent wall
            var openingsByWall = new Dictionary<string, List<OpeningInfo>>(StringComparer.OrdinalIgnoreCase);
            // Openings without a PARENT_WALL value stay in openingItems and are still counted, but
            // they are never deducted from any wall.
            foreach (var opening in openingItems)
            {
                if (opening.ParentWallHandle is not null)
                {
                    // The dictionary compares keys case-insensitively, so handles that differ only
                    // in letter case land in the same wall list.
                    if (!openingsByWall.ContainsKey(opening.ParentWallHandle))
                        openingsByWall[opening.ParentWallHandle] = new List<OpeningInfo>();
                    openingsByWall[opening.ParentWallHandle].Add(opening);
                }
            }
            // The read-only copy keeps the case-insensitive comparer, so lookups by wall handle in
            // ComputeQuantity behave the same as during grouping.
            var openingsByWallFrozen = openingsByWall.ToDictionary(kv => kv.Key, kv => (IReadOnlyList<OpeningInfo>)kv.Value, StringComparer.OrdinalIgnoreCase);

            // Collect the handles of all entities passing the level filter.
            var computeHandles = CollectComputeHandles(ms, tr, levelFilter);

            // Resolve VANO containment before building the quantity items,
            // so each item gets its VanoHandle at construction time.
            VanoManager.ResolveContainment(db, computeHandles);

            // PASS 2: Extract quantity items from openings and architectural elements
            var items = new List<QuantityItem>();

            // The second pass walks model space again rather than reusing pass-one results,
            // because openings must be fully grouped by wall before any wall quantity is computed.
            foreach (ObjectId oid in ms)
            {
                try
                {
                    var entity = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                    if (entity is null) continue;
                    if (!PassesLevelFilter(entity.Layer, levelFilter)) continue;

                    // DetectArchType checks the opening layer suffixes first, so entities found in
                    // pass one are classified as openings here as well.
                    var type = DetectArchType(db, tr, entity, oid);
                    if (type is BimElementType.Unknown) continue;

                    bool isOpening = type is BimElementType.Door or BimElementType.Window
                        or BimElementType.DoorWindow;
                    if (isOpening)
                    {
                        // OpeningToQuantityItem looks the entity up in openingItems by handle, so
                        // an opening-layer entity that pass one rejected produces no item.
                        var item = OpeningToQuantityItem(db, tr, entity, oid, type, openingItems, typologyBindings);
                        if (item is not null)
                            items.Add(item);
                        continue;
                    }

                    // MEP elements are handled by the dedicated pass below.
                    if (type == BimElementType.Mep) continue;

                    // One entity may produce several items, one per quantity binding, or a single
                    // item through the fallback chain.
                    items.AddRange(ExtractArchItems(db, tr, entity, oid, type, rules, openingsByWallFrozen, typologyBindings));
                }
                catch (Exception) { }
            }

            // MEP elements: entities with layerMepMap entries
            foreach (ObjectId oid in ms)
            {
                // The MEP pass uses only the layer mapping, so MEP entities that DetectArchType
                // put under other types in pass two are still considered here.
                try
                {
                    var entity = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                    if (entity is null) continue;
                    if (!PassesLevelFilter(entity.Layer, levelFilter)) continue;

                    // An entity that also carries architectural tags has already
                    // been counted in the architecture pass: skip it here to
                    // avoid counting it twice.
                    var xd = ReadBimTagFromNod(db, tr, oid);
                    // Entities whose BIM tag has any architecture key are skipped, so a tagged
                    // element on an MEP layer is counted only once.
                    if (xd is not null && HasAnyArchKey(xd)) continue;

                    // Both checks are needed: a layer can be flagged as MEP and still have no
                    // mapping, and such entities are skipped.
                    if (!LayerMepMapper.IsMepLayer(db, entity.Layer)) continue;

                    var mepMapping = LayerMepMapper.GetMapping(db, entity.Layer);
                    if (mepMapping is null) continue;

                    var item = ExtractMepItem(db, tr, entity, oid, mepMapping, typologyBindings);
                    if (item is not null)
                        items.Add(item);
                }
                catch (Exception) { }
            }

            // Openings are copied to an array so the result does not share the working list.
            var openingsFrozen = openingItems.ToArray();
            return new ExtractionResult(items, openingsFrozen, openingsByWallFrozen);
        }
    }

    // ================================================================
    // Opening extraction
    // ================================================================

    private static OpeningInfo? ExtractOpening(Database db, Transaction tr,
        Entity entity, ObjectId oid, BimElementType type)
    {
        // Only block references can be openings; other entity types on opening layers are ignored.
        var block = entity as BlockReference;
        if (block is null) return null;

        var handle = oid.Handle.ToString();

        // Read XRecord for dimensions
        var xr = ReadBimXRecord(db, tr, oid);
        // A missing key or a missing tag gives 0.0, which sends the opening to the bounding-box
        // fallback below.
        double width = ReadReal(xr, "OPENING_WIDTH", 0.0);
        double height = ReadReal(xr, "OPENING_HEIGHT", 0.0);

        // If XRecord doesn't have dims, try bounding box
        if (width <= 0.0 || height <= 0.0)
        {
            try
            {
                // GeometricExtents can throw for blocks without extents; the catch then leaves the
                // missing dimensions at zero.
                var gabarit = block.GeometricExtents;
                if (width <= 0.0) width = Math.Abs(gabarit.MaxPoint.X - gabarit.MinPoint.X);
                // Height comes from the Z span first and falls back to the Y span for flat blocks.
                // For extents (0,0,0) to (0.9,2.1,0), width is 0.9, the Z span is 0, height
                // becomes 2.1, and the area is 1.89.
                if (height <= 0.0) height = Math.Abs(gabarit.MaxPoint.Z - gabarit.MinPoint.Z);
                if (height <= 0.0) height = Math.Abs(gabarit.MaxPoint.Y - gabarit.MinPoint.Y);
            }
            catch { /* skip */ }
        }

        // The area stays zero when neither the tag nor the extents give a positive width and
        // height.
        double area = width * height;
        var parentWall = ReadString(xr, "PARENT_WALL");
        var code = ReadString(xr, "PREZZIARIO_CODE");

        // Empty strings from the tag become null, so later `??` fallbacks treat them as absent.
        return new OpeningInfo(
            Handle: handle,
            Type: type,
            WidthM: width,
            HeightM: height,
            AreaM2: area,
            ParentWallHandle: string.IsNullOrEmpty(parentWall) ? null : parentWall,
            PrezziarioCode: string.IsNullOrEmpty(code) ? null : code,
            LayerName: entity.Layer);
    }

    private static QuantityItem? OpeningToQuantityItem(Database db, Transaction tr,
        Entity entity, ObjectId oid, BimElementType type, List<OpeningInfo> openings, IReadOnlyDictionary<string, QuantityBinding> typologyBindings)
    {
        var handle = oid.Handle.ToString();
        // A linear search by handle; it returns null when pass one did not record this entity.
        var opening = openings.FirstOrDefault(o => o.Handle == handle);
        if (opening is null) return null;

        var xr = ReadBimXRecord(db, tr, oid);
        var typologyId = TypologyManager.ReadTypologyId(tr, oid);
        // No BIM type is passed, so the chain here checks only element bindings and then the
        // typology map keyed by the stored TypologyId.
        var (code, wbs, overridePrice) = ReadBindingInfoWithTypology(db, handle, xr, typologyId, typologyBindings);

        // A code from a binding or typology takes precedence over the PREZZIARIO_CODE stored in
        // the opening's own tag.
        var finalCode = code ?? opening.PrezziarioCode;
        // When no WBS node is bound, the node suggested for the element type is used, and this can
        // still be null.
        var finalWbs = wbs ?? WbsManager.SuggestNode(db, type)?.Id;
        var vano = VanoManager.GetContainment(handle);

        // Each opening counts as one piece; its area goes into the secondary quantity only when it
        // is positive, otherwise both secondary fields stay null.
        return new QuantityItem(
            Handle: handle,
            LayerName: entity.Layer,
            ElementType: type,
            MepType: null,
            System: BimSystem.Architecture,
            Quantity: 1.0,
            UdM: "nr",
            SecondaryQuantity: opening.AreaM2 > 0.0 ? opening.AreaM2 : null,
            SecondaryUdM: opening.AreaM2 > 0.0 ? "m²" : null,
            PrezziarioCode: finalCode,
            WbsNodeId: finalWbs,
            VanoHandle: vano?.VanoHandle,
            VanoName: vano?.VanoName,
            UnitPriceOverride: overridePrice
        );
    }

    // ================================================================
    // Architecture element extraction
    // ================================================================

    /// <summary>
    /// Extracts the QuantityItems of an architecture element: one item per
    /// quantity binding when the element has a ComputeBinding, otherwise a
    /// single item from the binding lookup chain.
    /// </summary>
    private static IEnumerable<QuantityItem> ExtractArchItems(
        Database db, Transaction tr, Entity entity, ObjectId oid, BimElementType type,
        MeasurementRules rules,
        IReadOnlyDictionary<string, IReadOnlyList<OpeningInfo>> openingsByWall,
        IReadOnlyDictionary<string, QuantityBinding> typologyBindings)
    {
        var handle = oid.Handle.ToString();

        // An element with a ComputeBinding holding at least one binding is priced only through
        // those bindings.
        var computeBinding = QuantityBindingManager.GetBinding(db, handle);
        if (computeBinding != null && computeBinding.Bindings is { Count: > 0 })
        {
            foreach (var binding in computeBinding.Bindings)
            {
                var item = BuildQuantityItemForBinding(db, tr, entity, oid, type, rules, openingsByWall, binding);
                if (item is not null)
                    yield return item;
            }
            // The fallback chain is skipped even if every binding yields no item, for example when
            // all of them lack a code or give a non-positive quantity.
            yield break;
        }

        // FALLBACK: legacy binding logic if no ComputeBinding found yet.
        var qi = ExtractArchItem(db, tr, entity, oid, type, rules, openingsByWall, typologyBindings);
        if (qi is not null)
            yield return qi;
    }

    /// <summary>
    /// Converts ONE QuantityBinding into a QuantityItem.
    /// For EvroTec elements the quantity comes from the per-element dims
    /// (<see cref="EvroTecElementData"/>); otherwise from the entity geometry.
    /// </summary>
    private static QuantityItem? BuildQuantityItemForBinding(
        Database db, Transaction tr, Entity entity, ObjectId oid,
        BimElementType type, MeasurementRules rules,
        IReadOnlyDictionary<string, IReadOnlyList<OpeningInfo>> openingsByWall,
        QuantityBinding binding)
    {
        var handle = oid.Handle.ToString();
        // A binding without a price-list code produces no item.
        if (string.IsNullOrEmpty(binding.PrezziarioCode))
            return null;

        var elemData = EvroTecElementReader.Read(tr, oid);
        bool hasStyle = elemData is { IsEvroTecElement: true };

        double quantity;
        string unit;

        // Elements recognised by the element reader are measured from their stored dimensions
        // along the binding's BaseDimension; other entities are measured from their geometry.
        if (hasStyle && elemData is not null)
        {
            (quantity, unit) = ComputeQuantity(type, handle, null, rules, openingsByWall, elemData, binding.BaseDimension);
        }
        else
        {
            var (_, geoQuantity, geoUnit, _) = EvroTecElementReader.ReadGeometry(entity);
            quantity = geoQuantity;
            unit = geoUnit;
        }

        // The raw measure is passed through the binding's ComputeQuantity, and a zero or negative
        // result drops the item.
        var qty = binding.ComputeQuantity(quantity);
        if (qty <= 0) return null;

        // A binding without a WBS node falls back to the node suggested for the element type.
        var wbs = binding.WbsNodeId ?? WbsManager.SuggestNode(db, type)?.Id;
        var vano = VanoManager.GetContainment(handle);

        return new QuantityItem(
            Handle: handle,
            LayerName: entity.Layer,
            ElementType: type,
            MepType: null,
            System: BimSystem.Architecture,
            Quantity: qty,
            UdM: unit,
            SecondaryQuantity: null,
            SecondaryUdM: null,
            PrezziarioCode: binding.PrezziarioCode,
            WbsNodeId: wbs,
            VanoHandle: vano?.VanoHandle,
            VanoName: vano?.VanoName,
            UnitPriceOverride: binding.UnitPriceOverride,
            BindingId: binding.BindingId,
            LevelName: elemData?.LevelName
        );
    }

    /// <summary>
    /// Extracts an architecture element through the binding lookup chain
    /// (element bindings, BIM type properties, typology bindings).
    /// </summary>
    private static QuantityItem? ExtractArchItem(
        Database db, Transaction tr, Entity entity, ObjectId oid,
        BimElementType type, MeasurementRules rules,
        IReadOnlyDictionary<string, IReadOnlyList<OpeningInfo>> openingsByWall,
        IReadOnlyDictionary<string, QuantityBinding> typologyBindings)
    {
        var handle = oid.Handle.ToString();

        var elemData = EvroTecElementReader.Read(tr, oid);
        // Only elements the reader marks as its own get a typology key, so plain geometry is never
        // matched against the typology map.
        bool hasStyle = elemData?.IsEvroTecElement == true;
        // Only EvroTec elements get a typology key: the stored TypologyId, or otherwise the style
        // name. This matches the two kinds of key in the typology map.
        var typologyId = hasStyle
            ? TypologyManager.ReadTypologyId(tr, oid) ?? elemData!.StyleName
            : null;

        // A BIM type model is found only for walls and floors; for other types this is null and
        // the BIM-type step of the chain is skipped.
        var bimType = ReadBimType(tr, oid, type);
        var (code, wbs, overridePrice) = ReadBindingInfoWithTypology(db, handle, null, typologyId, typologyBindings, bimType);
        // A missing code ends here, before any quantity is computed, so uncoded elements produce
        // no item.
        if (string.IsNullOrEmpty(code)) return null;

        double quantity;
        string unit;

        if (hasStyle && elemData is not null)
        {
            QuantityBinding? projBinding = null;
            // The typology binding supplies only the base dimension here; with no entry the type's
            // default dimension is used.
            if (typologyId is not null)
                typologyBindings.TryGetValue(typologyId, out projBinding);

            (quantity, unit) = ComputeQuantity(type, handle, null, rules, openingsByWall, elemData, projBinding?.BaseDimension);
        }
        else
        {
            var (_, geoQuantity, geoUnit, _) = EvroTecElementReader.ReadGeometry(entity);
            quantity = geoQuantity;
            unit = geoUnit;
        }

        // A zero measure, for example an element with no stored dimensions, drops the item.
        if (quantity <= 0) return null;

        // Unlike the other callers, an empty WBS string is treated like null and also falls back
        // to the suggested node.
        var wbsNode = string.IsNullOrEmpty(wbs) ? WbsManager.SuggestNode(db, type)?.Id : wbs;
        var vano = VanoManager.GetContainment(handle);

        return new QuantityItem(
            Handle: handle,
            LayerName: entity.Layer,
            ElementType: type,
            MepType: null,
            System: BimSystem.Architecture,
            Quantity: quantity,
            UdM: unit,
            SecondaryQuantity: null,
            SecondaryUdM: null,
            PrezziarioCode: code,
            WbsNodeId: wbsNode,
            VanoHandle: vano?.VanoHandle,
            VanoName: vano?.VanoName,
            UnitPriceOverride: overridePrice,
            LevelName: elemData?.LevelName
        );
    }

    private static (double Quantity, string Unit) ComputeQuantity(
        BimElementType type, string handle, ResultBuffer? xData,
        MeasurementRules rules,
        IReadOnlyDictionary<string, IReadOnlyList<OpeningInfo>> openingsByWall,
        EvroTecElementData? elemData = null,
        BaseDimension? bindingBaseDim = null)
    {
        // Without per-element data the result is 0 nr, which callers treat as non-positive and
        // drop.
        if (elemData is null)
            return (0.0, "nr");

        // A binding's base dimension overrides the per-type default: walls, pillars, columns,
        // stairs, landings and vaults default to volume, and all other types default to area.
        var dim = bindingBaseDim ?? type switch
        {
            BimElementType.Wall      => BaseDimension.Volume,
            BimElementType.Floor     => BaseDimension.Area,
            BimElementType.Ceiling   => BaseDimension.Area,
            BimElementType.Roof      => BaseDimension.Area,
            BimElementType.VaultedRoof => BaseDimension.Area,
            BimElementType.Pillar    => BaseDimension.Volume,
            BimElementType.Column    => BaseDimension.Volume,
            BimElementType.Stair     => BaseDimension.Volume,
            BimElementType.Landing   => BaseDimension.Volume,
            BimElementType.Vault     => BaseDimension.Volume,
            _ => BaseDimension.Area
        };

        // Opening deduction for walls above threshold
        double deduction = 0.0;
        // Deduction applies only to walls, and only when the rules enable it; each opening counts
        // only if its area reaches the threshold. With a threshold of 4 m² and openings of 1.89
        // and 5.0 m², the deduction is 5.0.
        if (type == BimElementType.Wall && rules.DeductOpeningsInWalls)
        {
            if (openingsByWall.TryGetValue(handle, out var openings))
            {
                deduction = openings
                    .Where(o => o.AreaM2 >= rules.OpeningDeductionThresholdM2)
                    .Sum(o => o.AreaM2);
            }
        }

        // Length, Height and Thickness ignore the deduction; an unlisted dimension returns length,
        // or area when length is zero, with a "—" unit.
        return dim switch
        {
            BaseDimension.Volume => (ComputeVolume(elemData, deduction), "m³"),
            BaseDimension.Area   => (ComputeArea(elemData, deduction), "m²"),
            BaseDimension.Length => (elemData.Length, "m"),
            BaseDimension.Count  => (1.0, "nr"),
            BaseDimension.Height => (elemData.Height, "m"),
            BaseDimension.Thickness => (elemData.Thickness, "m"),
            _ => (elemData.Length > 0 ? elemData.Length : elemData.Area, "—")
        };
    }

    /// <summary>Volume from per-element dims. length × thickness × height − deduction.</summary>
    private static double ComputeVolume(EvroTecElementData elemData, double deductionAreaM2)
    {
        // When length is missing, the square root of the area stands in for it, so the element is
        // treated as a square of that area.
        double length = elemData.Length > 0 ? elemData.Length : Math.Sqrt(elemData.Area);
        double thickness = elemData.Thickness;
        double height = elemData.Height;
        if (length <= 0) return 0.0;
        // The deducted area is multiplied by the wall thickness. For length 5, thickness 0.3,
        // height 3 and a deduction of 5 m², this gives 4.5 − 1.5 = 3.0, and any negative result is
        // clamped to 0.
        return Math.Max(0, length * thickness * height - deductionAreaM2 * thickness);
    }

    /// <summary>Area from per-element dims. floor: area; wall: length × height − deduction.</summary>
    private static double ComputeArea(EvroTecElementData elemData, double deductionAreaM2)
    {
        // A positive stored area is returned unchanged, so the opening deduction applies only when
        // the area is derived from length and height.
        if (elemData.Area > 0)
            return elemData.Area;
        // For length 5, height 3 and a deduction of 5 m², this gives 15 − 5 = 10; the result is
        // clamped to 0.
        return Math.Max(0, elemData.Length * elemData.Height - deductionAreaM2);
    }

    // ================================================================
    // MEP extraction  (LayerMepMapping)
    // ================================================================

    private static QuantityItem? ExtractMepItem(
        Database db, Transaction tr, Entity entity, ObjectId oid,
        LayerMepMapping mepMapping,
        IReadOnlyDictionary<string, QuantityBinding> typologyBindings)
    {
        var handle = oid.Handle.ToString();

        // An MEP item is created even when the chain finds no code, so PrezziarioCode can be null
        // on these items.
        var xr = ReadBimXRecord(db, tr, oid);
        var typologyId = TypologyManager.ReadTypologyId(tr, oid);
        var (code, wbs, overridePrice) = ReadBindingInfoWithTypology(db, handle, xr, typologyId, typologyBindings);

        double quantity;
        string unit;
        // Fixtures count as one piece; all other MEP types are measured by curve length in metres,
        // and a zero length drops the item.
        if (mepMapping.ElementType == MepElementType.Fixture)
        {
            quantity = 1.0;
            unit = "nr";
        }
        else
        {
            quantity = GetEntityLength(entity);
            unit = "m";
            if (quantity <= 0.0) return null;
        }

        // Without a bound WBS node, the node tied to the mapping's system is used.
        var wbsNode = wbs ?? WbsManager.GetNodeForSystem(db, mepMapping.System)?.Id;
        var vano = VanoManager.GetContainment(handle);

        return new QuantityItem(
            Handle: handle,
            LayerName: entity.Layer,
            ElementType: BimElementType.Mep,
            MepType: mepMapping.ElementType,
            System: mepMapping.System,
            Quantity: quantity,
            UdM: unit,
            SecondaryQuantity: null,
            SecondaryUdM: null,
            PrezziarioCode: code,
            WbsNodeId: wbsNode,
            VanoHandle: vano?.VanoHandle,
            VanoName: vano?.VanoName,
            UnitPriceOverride: overridePrice
        );
    }

    // ================================================================
    // XData / XRecord readers
    // ================================================================

    /// <summary>
    /// Legge il primo Xrecord sotto la voce <c>MelteRex_BIM_Data</c> del
    /// dizionario di estensione dell'entità e ne restituisce il
    /// <c>ResultBuffer</c>; null se assente o illeggibile.
    /// </summary>
    private static Autodesk.AutoCAD.DatabaseServices.ResultBuffer? ReadBimTagFromNod(
        Autodesk.AutoCAD.DatabaseServices.Database db,
        Autodesk.AutoCAD.DatabaseServices.Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.ObjectId oid)
    {
        try
        {
            var obj = tr.GetObject(oid, OpenMode.ForRead);
            if (obj is null || obj.ExtensionDictionary.IsNull) return null;
            var extDict = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                tr.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains("MelteRex_BIM_Data")) return null;
            var nod = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)tr.GetObject(
                (Autodesk.AutoCAD.DatabaseServices.ObjectId)extDict["MelteRex_BIM_Data"],
                Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
            // Entries that are not Xrecords are skipped; only the first Xrecord found in
            // enumeration order is returned.
            foreach (DBDictionaryEntry mapEntry in nod)
            {
                if (tr.GetObject((ObjectId)mapEntry.Value, OpenMode.ForRead)
                        is Autodesk.AutoCAD.DatabaseServices.Xrecord xr)
                    return xr.Data;
            }
            return null;
        }
        catch { return null; }
    }

    /// <summary>Reads the BIM Xrecord data of an entity.</summary>
    private static Autodesk.AutoCAD.DatabaseServices.ResultBuffer? ReadBimXRecord(
        Autodesk.AutoCAD.DatabaseServices.Database db,
        Autodesk.AutoCAD.DatabaseServices.Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.ObjectId oid)
    {
        return ReadBimTagFromNod(db, tr, oid);
    }

    /// <summary>
    /// Public wrapper around the BIM tag reader for consumers that need raw access.
    /// </summary>
    public static Autodesk.AutoCAD.DatabaseServices.ResultBuffer? ReadBimTagPublic(
        Autodesk.AutoCAD.DatabaseServices.Database db,
        Autodesk.AutoCAD.DatabaseServices.Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.ObjectId oid)
        => ReadBimTagFromNod(db, tr, oid);

    /// <summary>
    /// The keys are tested in a fixed order and the first match wins, so a tag with both
    /// WALL_LENGTH and FLOOR_AREA is a Wall. A null buffer returns Unknown.
    /// </summary>
    public static BimElementType DetectTypeFromTag(Autodesk.AutoCAD.DatabaseServices.ResultBuffer? xData)
    {
        if (HasKey(xData, "WALL_LENGTH")) return BimElementType.Wall;
        if (HasKey(xData, "FLOOR_AREA")) return BimElementType.Floor;
        if (HasKey(xData, "CEILING_AREA")) return BimElementType.Ceiling;
        if (HasKey(xData, "ROOF_AREA") || HasKey(xData, "ROOF_AREA_REAL")) return BimElementType.Roof;
        if (HasKey(xData, "PILLAR_SECT_W")) return BimElementType.Pillar;
        if (HasKey(xData, "COLUMN_SECT_W")) return BimElementType.Column;
        if (HasKey(xData, "STAIR_LENGTH")) return BimElementType.Stair;
        if (HasKey(xData, "LANDING_AREA")) return BimElementType.Landing;
        if (HasKey(xData, "VAULT_AREA")) return BimElementType.Vault;
        return BimElementType.Unknown;
    }

    /// <summary>
    /// Lookup order: the element's own bindings, then the Computo.* properties of the BIM type,
    /// then the typology map. The first step that matches decides all three values.
    /// </summary>
    private static (string? Code, string? Wbs, decimal? Override) ReadBindingInfoWithTypology(
        Autodesk.AutoCAD.DatabaseServices.Database db,
        string handleHex,
        Autodesk.AutoCAD.DatabaseServices.ResultBuffer? legacyXData,
        string? typologyId,
        IReadOnlyDictionary<string, QuantityBinding> typologyBindings,
        BimTypeModel? bimType = null)
    {
        var b = QuantityBindingManager.GetBindings(db, handleHex);
        if (b.Count > 0)
        {
            // Only the first binding is used here even when the element has several.
            var binding = b[0];
            return (
                string.IsNullOrEmpty(binding.PrezziarioCode) ? null : binding.PrezziarioCode,
                binding.WbsNodeId,
                binding.UnitPriceOverride
            );
        }

        // The BIM-type step applies only when a non-empty Computo.PrezziarioCode property exists;
        // the WBS node and price are then read from the same property set.
        if (bimType != null &&
            bimType.Properties.TryGetValue("Computo.PrezziarioCode", out var code) &&
            !string.IsNullOrEmpty(code.TextValue))
        {
            var wbs = bimType.Properties.TryGetValue("Computo.WbsNodeId", out var w) && !string.IsNullOrEmpty(w.TextValue) ? w.TextValue : null;
            decimal? over = null;
            if (bimType.Properties.TryGetValue("Computo.UnitPrice", out var o))
            {
                // A unit price that cannot be read as a real number leaves the override null
                // instead of failing the lookup.
                try { over = (decimal)o.AsReal(); } catch { }
            }
            return (code.TextValue, wbs, over);
        }

        if (!string.IsNullOrEmpty(typologyId) && typologyBindings.TryGetValue(typologyId, out var tB))
        {
            return (
                string.IsNullOrEmpty(tB.PrezziarioCode) ? null : tB.PrezziarioCode,
                tB.WbsNodeId,
                tB.UnitPriceOverride
            );
        }

        // No source matched, so code, WBS and override are all null.
        return (null, null, null);
    }

    private static bool PassesLevelFilter(string layerName, string? levelFilter)
    {
        // Layers ending in any solid-3D suffix are always rejected, whatever the level filter.
        foreach (var suffix in ReconciliationEngine.Solid3dLayerSuffixes)
        {
            if (layerName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) return false;
        }
        if (string.IsNullOrEmpty(levelFilter)) return true;
        // This is a case-insensitive prefix match: the filter "P01" accepts "P01_WALL" and
        // "p01_door", and also "P010_WALL".
        return layerName.StartsWith(levelFilter, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Costruisce una mappa da TypologyId (o nome di stile) a QuantityBinding,
    /// prendendo per ciascuna tipologia la prima entità con un codice di
    /// prezziario assegnato.
    /// </summary>
    private static IReadOnlyDictionary<string, QuantityBinding> BuildTypologyBindingMap(Database db)
    {
        // The keys mix typology IDs and style names in one case-insensitive space, matching the
        // two kinds of key ExtractArchItem looks up.
        var map = new Dictionary<string, QuantityBinding>(StringComparer.OrdinalIgnoreCase);

        // 1. Scansiona le tipologie note dal manager
        foreach (var typologyBase in TypologyManager.GetAll(db))
        {
            var entityHandles = TypologyManager.GetEntitiesForTypology(db, typologyBase.TypologyId);
            foreach (var handleHex in entityHandles)
            {
                var binding = QuantityBindingManager.GetBindings(db, handleHex)
                    .FirstOrDefault(b => !string.IsNullOrEmpty(b.PrezziarioCode));
                if (binding != null)
                {
                    // The first entity of a typology whose bindings carry a code decides the entry
                    // for the whole typology.
                    map[typologyBase.TypologyId] = binding;
                    break;
                }
            }
        }

        // 2. Scansiona il ModelSpace per entità non ancora catalogate nel manager
        try
        {
            // This second scan uses its own transaction, which is why the map is built before
            // ExtractAll opens its transaction.
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId oid in ms)
            {
                try
                {
                    var styleName = EvroTecElementReader.ReadStyleName(tr, oid);
                    if (string.IsNullOrEmpty(styleName)) continue;

                    // Existing keys are never overwritten, so the first entity per style name
                    // wins, and a style name equal to a typology ID keeps the typology's entry.
                    if (map.ContainsKey(styleName)) continue;

                    var handle = oid.Handle.ToString();
                    var binding = QuantityBindingManager.GetBindings(db, handle)
                        .FirstOrDefault(b => !string.IsNullOrEmpty(b.PrezziarioCode));
                    if (binding is not null)
                    {
                        map[styleName] = binding;
                    }
                }
                catch { }
            }
        }
        catch (Exception) { }

        return map;
    }

    private static EvroTec.Core.BIM.Model.BimTypeModel? ReadBimType(Autodesk.AutoCAD.DatabaseServices.Transaction tr, Autodesk.AutoCAD.DatabaseServices.ObjectId oid, BimElementType elemType)
    {
        // Only walls and floors have a repository to load the type reference from; every other
        // element type gets a null type.
        Autodesk.AutoCAD.DatabaseServices.ObjectId typeId = elemType switch
        {
            BimElementType.Wall => Core.BIM.Data.WallRepository.Load(tr, oid)?.BimType.TypeId ?? Autodesk.AutoCAD.DatabaseServices.ObjectId.Null,
            BimElementType.Floor => Core.BIM.Data.FloorRepository.Load(tr, oid)?.BimType.TypeId ?? Autodesk.AutoCAD.DatabaseServices.ObjectId.Null,
            _ => Autodesk.AutoCAD.DatabaseServices.ObjectId.Null
        };

        // A null or missing type reference gives null, which skips the BIM-type step of the
        // binding chain.
        if (typeId.IsNull) return null;
        return Core.BIM.Data.BimTypeRegistry.Load(tr, typeId);
    }

    /// <summary>
    /// Element bindings come first; otherwise code, WBS node and price override are read from
    /// key/value pairs in the legacy buffer.
    /// </summary>
    private static (string? Code, string? Wbs, decimal? Override) ReadBindingInfo(
        Database db,
        string handleHex,
        Autodesk.AutoCAD.DatabaseServices.ResultBuffer? legacyXData)
    {
        var b = QuantityBindingManager.GetBindings(db, handleHex);
        if (b.Count > 0)
        {
            var binding = b[0];
            return (
                string.IsNullOrEmpty(binding.PrezziarioCode) ? null : binding.PrezziarioCode,
                binding.WbsNodeId,
                binding.UnitPriceOverride
            );
        }

        var legacyCode = ReadString(legacyXData, "PREZZIARIO_CODE");
        var wbs = ReadString(legacyXData, "WBS_NODE");
        // A missing UNIT_PRICE_OVERRIDE key gives a null override rather than zero.
        var over = ReadDecimal(legacyXData, "UNIT_PRICE_OVERRIDE");

        if (string.IsNullOrEmpty(legacyCode))
        {
            legacyCode = ReadString(legacyXData, "PREZZIARIO_CODE");
        }

        return (legacyCode, wbs, over);
    }

    private static bool HasAnyAssignedCode(Database db, string handleHex,
        Autodesk.AutoCAD.DatabaseServices.ResultBuffer? legacyXData)
    {
        // True when the element binding or the legacy tag yields a non-empty code.
        var (code, _, _) = ReadBindingInfo(db, handleHex, legacyXData);
        return !string.IsNullOrEmpty(code);
    }

    /// <summary>
    /// The buffer is read as text keys followed by values: after a matching key, the first Real
    /// value is returned. For [Text "OPENING_WIDTH", Real 0.9] this gives 0.9; with no key or no
    /// Real after it, the fallback is returned.
    /// </summary>
    private static double ReadReal(Autodesk.AutoCAD.DatabaseServices.ResultBuffer? rb, string key, double fallback)
    {
        if (rb is null) return fallback;
        bool foundKey = false;
        foreach (var tv in rb.AsArray())
        {
            if (foundKey && tv.TypeCode == (int)DxfCode.Real)
                return (double)tv.Value;
            if (tv.TypeCode == (int)DxfCode.Text &&
                string.Equals(tv.Value as string, key, StringComparison.OrdinalIgnoreCase))
                foundKey = true;
        }
        return fallback;
    }

    private static string? ReadString(Autodesk.AutoCAD.DatabaseServices.ResultBuffer? rb, string key)
    {
        if (rb is null) return null;
        bool foundKey = false;
        foreach (var tv in rb.AsArray())
        {
            // After a matching key, the next Text value in the buffer is returned.
            if (foundKey && tv.TypeCode == (int)DxfCode.Text)
                return tv.Value as string;
            if (tv.TypeCode == (int)DxfCode.Text &&
                string.Equals(tv.Value as string, key, StringComparison.OrdinalIgnoreCase))
                foundKey = true;
        }
        return null;
    }

    private static decimal? ReadDecimal(Autodesk.AutoCAD.DatabaseServices.ResultBuffer? rb, string key)
    {
        // NaN is the fallback so that a missing key can be told apart from a stored zero.
        double d = ReadReal(rb, key, double.NaN);
        return double.IsNaN(d) ? null : (decimal)d;
    }

    /// <summary>
    /// Splines are measured as the distance along the curve at the end parameter; unsupported
    /// entity types give 0, which drops MEP items that are not fixtures.
    /// </summary>
    private static double GetEntityLength(Entity entity) => entity switch
    {
        Line line => line.Length,
        Polyline pl => pl.Length,
        Polyline2d p2d => p2d.Length,
        Spline sp => sp.GetDistanceAtParameter(sp.EndParam),
        Arc arc => arc.Length,
        _ => 0.0
    };

    /// <summary>
    /// The suffixes are checked in the order door, window, door-window; a layer with none of them
    /// is not an opening.
    /// </summary>
    private static BimElementType? DetectOpeningType(string layerName)
    {
        if (layerName.EndsWith("_DOOR", StringComparison.OrdinalIgnoreCase)) return BimElementType.Door;
        if (layerName.EndsWith("_WIN", StringComparison.OrdinalIgnoreCase)) return BimElementType.Window;
        if (layerName.EndsWith("_DW", StringComparison.OrdinalIgnoreCase)) return BimElementType.DoorWindow;
        return null;
    }

    private static BimElementType DetectArchType(Autodesk.AutoCAD.DatabaseServices.Database db,
        Autodesk.AutoCAD.DatabaseServices.Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.Entity entity,
        Autodesk.AutoCAD.DatabaseServices.ObjectId oid)
    {
        // Opening layers win over every other rule, so ExtractAll's second pass routes them to
        // OpeningToQuantityItem.
        var openingType = DetectOpeningType(entity.Layer);
        if (openingType is not null)
        {
            return openingType.Value;
        }

        // VANO polylines must never be treated as BIM elements.
        if (entity.Layer.EndsWith("_VNO", StringComparison.OrdinalIgnoreCase))
            return BimElementType.Unknown;

        // Detection order:
        //   1. EvroTec element data (IsEvroTecElement / ElementType).
        //   2. Quantity bindings of the element: type from its geometry.
        //   3. MEP layer mapping.
        //   Otherwise Unknown (non-BIM element).
        var elemData = EvroTecElementReader.Read(tr, oid);
        // The stored type is used only for recognised elements whose type is known; otherwise
        // detection moves on to bindings.
        if (elemData is not null && elemData.IsEvroTecElement &&
            elemData.ElementType != BimElementType.Unknown)
        {
            return elemData.ElementType;
        }

        var handle = oid.Handle.ToString();
        var binding = QuantityBindingManager.GetBindings(db, handle);
        if (binding.Count > 0)
        {
            // Entities with bindings but no element data are typed from their geometry.
            var (_, _, _, geoType) = EvroTecElementReader.ReadGeometry(entity);
            return geoType;
        }

        if (LayerMepMapper.IsMepLayer(db, entity.Layer))
        {
            return BimElementType.Mep;
        }

        return BimElementType.Unknown;
    }

    /// <summary>
    /// A key matches as any Text value in the buffer, compared case-insensitively; a null buffer
    /// gives false.
    /// </summary>
    private static bool HasKey(Autodesk.AutoCAD.DatabaseServices.ResultBuffer? rb, string key)
        => rb?.AsArray().Any(tv =>
            tv.TypeCode == (int)DxfCode.Text &&
            string.Equals(tv.Value as string, key, StringComparison.OrdinalIgnoreCase)) == true;

    /// <summary>
    /// Uses the same keys as DetectTypeFromTag, so any tag that would type an element as
    /// architecture makes the MEP pass skip it.
    /// </summary>
    private static bool HasAnyArchKey(Autodesk.AutoCAD.DatabaseServices.ResultBuffer? xData)
        => HasKey(xData, "WALL_LENGTH") || HasKey(xData, "FLOOR_AREA")
        || HasKey(xData, "ROOF_AREA") || HasKey(xData, "ROOF_AREA_REAL")
        || HasKey(xData, "CEILING_AREA") || HasKey(xData, "PILLAR_SECT_W")
        || HasKey(xData, "COLUMN_SECT_W")
        || HasKey(xData, "STAIR_LENGTH")
        || HasKey(xData, "LANDING_AREA")
        || HasKey(xData, "VAULT_AREA");

    // ================================================================
    // Containment candidates
    // ================================================================

    /// <summary>
    /// Iterates the model space and returns the handles of all readable
    /// entities that pass the level filter, as candidates for VANO containment.
    /// </summary>
    private static IEnumerable<string> CollectComputeHandles(
        BlockTableRecord ms,
        Transaction tr,
        string? levelFilter)
    {
        // The same level and suffix filter as the extraction passes is applied, so containment is
        // resolved for the same candidates that become items.
        var handles = new List<string>();
        foreach (ObjectId oid in ms)
        {
            try
            {
                var entity = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                if (entity is null) continue;
                if (!PassesLevelFilter(entity.Layer, levelFilter)) continue;
                handles.Add(oid.Handle.ToString());
            }
            catch { /* skip unreadable entries */ }
        }
        return handles;
    }
}
