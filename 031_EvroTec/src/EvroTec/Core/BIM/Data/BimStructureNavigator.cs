using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;
using EvroTec.Modules.Compute;
using static EvroTec.Core.BIM.Model.LevelManager;

namespace EvroTec.Core.BIM.Data;

/// <summary>
/// Maps a <see cref="PropertyAssignmentState"/> to the immutable <see cref="PropertyAssignmentResult"/>
/// view-model consumed by the BIM property tab.
/// </summary>
/// <param name="State">Assignment state resolved from BIM metadata.</param>
/// <param name="Value">Property text value when available; <c>null</c> when the state is
/// <see cref="PropertyAssignmentState.NonAssegnato"/> or <see cref="PropertyAssignmentState.NonSupportato"/>.</param>
public sealed record PropertyAssignmentResult(PropertyAssignmentState State, string? Value);

/// <summary>
/// Provides read-only navigation helpers for the BIM structure tab.
/// All methods must be called with an open, active transaction reference;
/// no Entity objects are retained beyond the transaction lifetime.
/// </summary>
public static class BimStructureNavigator
{
    /// <summary>
    /// Returns all registered levels ordered by ascending <see cref="LevelInfo.BaseElevation"/>.
    /// </summary>
    public static IReadOnlyList<LevelInfo> GetAllLevels(Database db)
    {
        // Ensure LevelManager index is populated (idempotent if already loaded).
        LevelManager.EnsureLoaded(db);

        // Keys come from LevelManager.All, so each level appears once. Levels with the same
        // elevation keep the source order, because OrderBy is a stable sort.
        return LevelManager.All
            .Select(kv => new LevelInfo(kv.Key, kv.Value.BaseElevation))
            .OrderBy(l => l.BaseElevation)
            .ToList();
    }

    /// <summary>
    /// Queries the model space for all EvroTec elements and groups them by their layer name.
    /// LEVEL layer rule: one AutoCAD Layer = one named BIM Level.
    /// Elements on non-LEVEL layers are placed under an empty-string key.
    /// Each <see cref="ElementSummary"/> is fully materialised within the transaction;
    /// no <see cref="Autodesk.AutoCAD.DatabaseServices.Entity"/> references escape the call.
    /// </summary>
    public static IReadOnlyDictionary<string, IReadOnlyList<ElementSummary>> GetElementsGroupedByLevel(
        Transaction tr,
        Database db)
    {
        // Level keys are matched without regard to case, so layers "L1" and "l1" merge into one
        // bucket keyed by whichever spelling arrives first.
        var byLevel = new Dictionary<string, List<ElementSummary>>(StringComparer.OrdinalIgnoreCase);

        BlockTableRecord ms =
            (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

        foreach (ObjectId oid in ms)
        {
            ElementSummary? summary;
            try
            {
                // Any exception from reading one entity skips only that entity, so one bad object
                // does not abort the whole scan.
                summary = BuildSummary(tr, oid);
            }
            catch
            {
                // Non-EvroTec entity or erased object — skip silently.
                continue;
            }

            if (summary is null) continue;

            string key = summary.LevelName ?? string.Empty;
            if (!byLevel.TryGetValue(key, out var bucket))
            {
                bucket = new List<ElementSummary>();
                byLevel[key] = bucket;
            }

            bucket.Add(summary);
        }

        // The copy keeps the case-insensitive comparer so that lookups on the returned map match
        // the grouping.
        return byLevel.ToDictionary(
            kv => kv.Key,
            kv => (IReadOnlyList<ElementSummary>)kv.Value,
            StringComparer.OrdinalIgnoreCase);
    }

    // ── Element classification ──────────────────────────────────────────────

    private static ElementSummary? BuildSummary(Transaction tr, ObjectId oid)
    {
        EvroTecElementData data = EvroTecElementReader.Read(tr, oid);
        // Elements of Unknown type are dropped here, so they never reach any level bucket,
        // including the empty-key one.
        if (!data.IsEvroTecElement || data.ElementType == BimElementType.Unknown)
            return null;

        // BIM LEVEL convention: AutoCAD Layer = named BIM Level (BIM_OUTLINE:Layer).
        // LevelManager.HasLevel is the authoritative check — same rule used everywhere else.
        string? layerName = (tr.GetObject(oid, OpenMode.ForRead) as Entity)?.Layer;
        // Only a layer registered as a level becomes the level name. Any other layer yields null,
        // which the caller files under the empty key.
        string? levelName = layerName is not null && HasLevel(layerName) ? layerName : null;

        ObjectId bimTypeId = data.ElementType switch
        {
            BimElementType.Wall  => WallRepository.Load(tr, oid)?.BimType.TypeId  ?? ObjectId.Null,
            BimElementType.Floor => FloorRepository.Load(tr, oid)?.BimType.TypeId ?? ObjectId.Null,
            _ => ObjectId.Null,
        };

        Guid? bimTypeGuid = null;
        string? classificationCode = null;

        // Erased type records are skipped, so the summary keeps a null GUID and null code and is
        // later reported as NonAssegnato by the batch path.
        if (!bimTypeId.IsNull && !bimTypeId.IsErased)
        {
            Core.BIM.Model.BimTypeModel? typeModel = BimTypeRegistry.Load(tr, bimTypeId);
            if (typeModel is not null)
            {
                bimTypeGuid = typeModel.TypeGuid;
                // Only Wall and Floor have a classification system. Other types keep a null code
                // even when their type model loads.
                if (ClassificationSystemPerType.TryGetValue(data.ElementType, out string? sys))
                    classificationCode = BimTypeRegistry.GetClassification(typeModel, sys)?.Code;
            }
        }

        return new ElementSummary(
            oid,
            oid.Handle.ToString(),
            data.ElementType,
            levelName,
            string.IsNullOrWhiteSpace(classificationCode) ? null : classificationCode,
            bimTypeGuid);
    }

    // ── Clustering ──────────────────────────────────────────────────────────

    /// <summary>
    /// Clusters elements by (<see cref="ElementType"/>, StyleName) within each BIM Level.
    /// Cluster order: Wall clusters first, then Floor; within each type, StyleName A→Z.
    /// </summary>
    public static IReadOnlyList<ElementCluster> ClusterByStyle(IEnumerable<ElementSummary> elements)
    {
        // Elements with no style share the empty key with one per-type cluster, and that empty key
        // sorts before any named style. Ordering follows the enum values of BimElementType, so
        // Wall leads Floor only as long as it is declared first.
        return elements
            .GroupBy(e => (e.ElementType, StyleName: e.StyleName ?? string.Empty))
            .Select(g => new ElementCluster(g.Key.StyleName, g.Key.ElementType, g.ToList()))
            .OrderBy(c => c.ElementType)
            .ThenBy(c => c.ClusterKey, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Clusters elements by (<see cref="ElementType"/>, TypeGuid) within each BIM Level.
    /// Elements without a resolved TypeGuid are grouped under an empty GUID key.
    /// Cluster order: Wall clusters first, then Floor; within each type, GUID key ascending.
    /// </summary>
    public static IReadOnlyList<ElementCluster> ClusterByBimType(IEnumerable<ElementSummary> elements)
    {
        // Keys are GUID strings, so ascending order is text order of the "D" format, not numeric
        // GUID order. The empty key for unresolved types sorts first within each element type.
        return elements
            .GroupBy(e => (e.ElementType, TypeGuid: e.BimTypeGuid?.ToString() ?? string.Empty))
            .Select(g => new ElementCluster(g.Key.TypeGuid, g.Key.ElementType, g.ToList()))
            .OrderBy(c => c.ElementType)
            .ThenBy(c => c.ClusterKey, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    // ── Property assignment status ──────────────────────────────────────────

    /// <summary>
    /// Resolves the property assignment state of a single entity for <paramref name="propertyKey"/>.
    /// State rules:
    /// <list type="bullet">
    ///   <item>No TypeId / no registered BimType → NonAssegnato</item>
    ///   <item>Property present and non-cancelled → Assegnato + value</item>
    ///   <item>Property missing or cancelled → NonAssegnato</item>
    ///   <item>Unsupported element type → NonSupportato</item>
    /// </list>
    /// </summary>
    public static PropertyAssignmentResult GetPropertyAssignmentStatus(
        Transaction tr,
        ObjectId oid,
        BimElementType elemType,
        string propertyKey)
    {
        // This check runs before any repository read, so unsupported entities are never opened.
        if (elemType is not (BimElementType.Wall or BimElementType.Floor))
            return new PropertyAssignmentResult(PropertyAssignmentState.NonSupportato, null);

        ObjectId bimTypeId = elemType switch
        {
            BimElementType.Wall  => WallRepository.Load(tr, oid)?.BimType.TypeId  ?? ObjectId.Null,
            BimElementType.Floor => FloorRepository.Load(tr, oid)?.BimType.TypeId ?? ObjectId.Null,
            _ => ObjectId.Null,
        };

        // Unlike the summary path, an erased TypeId is not tested here; it goes on to the registry
        // load.
        if (bimTypeId.IsNull)
            return new PropertyAssignmentResult(PropertyAssignmentState.NonAssegnato, null);

        Core.BIM.Model.BimTypeModel? typeModel = BimTypeRegistry.Load(tr, bimTypeId);
        if (typeModel is null)
            return new PropertyAssignmentResult(PropertyAssignmentState.NonAssegnato, null);

        // A property whose text is whitespace only counts as unassigned, the same as a missing
        // key.
        if (typeModel.Properties.TryGetValue(propertyKey, out BimPropertyValue? propVal)
            && !string.IsNullOrWhiteSpace(propVal.TextValue))
        {
            return new PropertyAssignmentResult(PropertyAssignmentState.Assegnato, propVal.TextValue);
        }

        return new PropertyAssignmentResult(PropertyAssignmentState.NonAssegnato, null);
    }

    /// <summary>
    /// Batch variant: resolves property assignment state for a set of elements sharing the same transaction.
    /// Caches <see cref="BimTypeModel"/> lookups by TypeGuid to avoid repeated reads for shared types.
    /// </summary>
    public static IReadOnlyDictionary<string, PropertyAssignmentResult> GetPropertyAssignmentStatusBatch(
        Transaction tr,
        IEnumerable<ElementSummary> elements,
        string propertyKey)
    {
        var result = new Dictionary<string, PropertyAssignmentResult>(StringComparer.OrdinalIgnoreCase);
        var typeModelCache = new Dictionary<Guid, Core.BIM.Model.BimTypeModel?>();

        foreach (ElementSummary summary in elements)
        {
            if (summary.ElementType is not (BimElementType.Wall or BimElementType.Floor))
            {
                // Results are keyed by handle text. A repeated handle overwrites the earlier
                // entry, so the last summary seen for it wins.
                result[summary.Handle] = new PropertyAssignmentResult(
                    PropertyAssignmentState.NonSupportato, null);
                continue;
            }

            // Summaries with no resolved GUID go straight to NonAssegnato without touching the
            // database, even if the entity has since been given a type.
            if (!summary.BimTypeGuid.HasValue)
            {
                result[summary.Handle] = new PropertyAssignmentResult(
                    PropertyAssignmentState.NonAssegnato, null);
                continue;
            }

            // Cache type model per GUID to avoid redundant reads within the transaction.
            if (!typeModelCache.TryGetValue(summary.BimTypeGuid.Value, out Core.BIM.Model.BimTypeModel? typeModel))
            {
                ObjectId bimTypeId = summary.ElementType switch
                {
                    BimElementType.Wall  => WallRepository.Load(tr, summary.Id)?.BimType.TypeId  ?? ObjectId.Null,
                    BimElementType.Floor => FloorRepository.Load(tr, summary.Id)?.BimType.TypeId ?? ObjectId.Null,
                    _ => ObjectId.Null,
                };
                // A null result is cached too, so a GUID whose type cannot be loaded is read only
                // once and reports NonAssegnato for every element that carries it.
                typeModel = bimTypeId.IsNull ? null : BimTypeRegistry.Load(tr, bimTypeId);
                typeModelCache[summary.BimTypeGuid.Value] = typeModel;
            }

            if (typeModel is not null
                && typeModel.Properties.TryGetValue(propertyKey, out BimPropertyValue? propVal)
                && !string.IsNullOrWhiteSpace(propVal.TextValue))
            {
                result[summary.Handle] = new PropertyAssignmentResult(
                    PropertyAssignmentState.Assegnato, propVal.TextValue);
            }
            else
            {
                result[summary.Handle] = new PropertyAssignmentResult(
                    PropertyAssignmentState.NonAssegnato, null);
            }
        }

        return result;
    }

    // ── Private maps ────────────────────────────────────────────────────────

    /// <summary>
    /// Maps a <see cref="BimElementType"/> to the classification system name
    /// used to look up the type's classification code.
    /// </summary>
    private static readonly IReadOnlyDictionary<BimElementType, string> ClassificationSystemPerType =
        new Dictionary<BimElementType, string>
        {
            [BimElementType.Wall]  = "EvroTec.WallStyle",
            [BimElementType.Floor] = "EvroTec.FloorStyle",
        };
}
