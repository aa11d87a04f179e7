using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Modules.Compute;
using System;
using System.Collections.Generic;
using System.Linq;
using AcadEntity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace EvroTec.Compute;

/// <summary>
/// Confronta per ogni elemento BIM la quantità 2D (tag/blocco) con la quantità 3D
/// (solido embedded in MelteRex_BIM_Data) e produce l'output definitivo.
///
/// Flusso
/// ──────
/// 1. Costruisce indice handle 2D -> ObjectId del solido scorrendo tutti i Solid3d con layer
///    che termina per uno dei suffissi noti (_W3D, _S3D, _C3D, _P3D, _VR3D...).
/// 2. Per ogni QuantityItem cerca il solido corrispondente:
///      • BIM-2DPro  → SOURCE_HANDLE nell'XData cambia ad ogni commit → join per
///                     layer + midpoint 2D tra entità sorgente e candidati solidi.
/// 3. Calcola quantità 3D:
///      • Verticali (Wall, Pillar, Stair, Vault) → MassProperties.Volume
///      • Orizzontali (Floor, Ceiling, Roof)     → area della faccia superiore
///      • Verticali misurati a m² (binding Area)  → area della faccia laterale
/// 4. Confronta 2D vs 3D: discrepanza% = |3D − 2D| / 2D × 100.
///    Vince il 3D: QuantityUsed = 3D (se disponibile e non nullo).
/// 5. Restituisce QuantityItem arricchiti + ReconciliationResult per la tabella UI.
/// </summary>
public static class ReconciliationEngine
{
    private const string SourceHandleKey = "SOURCE_HANDLE";
    private const string BimDataRoot = "MelteRex_BIM_Data";

    // Suffissi layer BIM-2DPro noti per i solidi 3D
    internal static readonly string[] Solid3dLayerSuffixes =
    {
        "_W3D", "_S3D", "_C3D", "_R3D", "_VR3D", "_P3D", "_CO3D", "_STL",
        "_L3D", "_VLT3D", "_3D"
    };

    /// <summary>
    /// Riconcilia elementi BIM 2D con i corrispondenti solidi 3D.
    /// </summary>
    /// <param name="db">Database AutoCAD aperto.</param>
    /// <param name="items2D">Elementi estratti dalla scansione 2D.</param>
    /// <param name="threshold">Soglia % per flag discrepanza (default 5%).</param>
    /// <returns>Oggetti arricchiti con QuantityUsed = 3D e risultati di riconciliazione.</returns>
    public static ReconciliationOutput Reconcile(
        Database db,
        IReadOnlyList<QuantityItem> items2D,
        double threshold = 5.0)
    {
        // ── Indice handle → ObjectId del solido (join per layer) ──────────────
        var solidIndex = BuildSolid3DIndex(db);

        var results       = new List<ReconciliationResult>(items2D.Count);
        var enrichedItems = new List<QuantityItem>(items2D.Count);

        foreach (var item in items2D)
        {
            // Unsupported types keep their 2D quantity and source, and still get a result row, so
            // both lists stay the same length and index-aligned.
            if (!SupportsReconciliation(item.ElementType))
            {
                // Elemento non riconciliabile (door, window, light…): passa invariato
                results.Add(new ReconciliationResult(item.Handle, item.Quantity,
                    null, item.Quantity, QuantitySource.Tag2D, false, null));
                enrichedItems.Add(item);
                continue;
            }

            double? qty3D = null;

            // ── Solido 3D associato all'elemento (layer + prossimità midpoint) ──
            if (solidIndex.TryGetValue(item.Handle, out var solidId))
            {
                // Cerca se ha un binding custom (compreso quello individuato/assegnato dall'utente)
                var bindings = ProjectManager.QuantityBindingManager.GetBindings(db, item.Handle);
                // Only a binding whose PrezziarioCode equals the item's is used. Otherwise
                // bindingDim is null and the type default applies.
                var bindingDim = bindings.FirstOrDefault(b => b.PrezziarioCode == item.PrezziarioCode)?.BaseDimension;
                qty3D = Compute3DQuantity(db, solidId, item.ElementType, bindingDim);
            }

            // ── Confronto 2D vs 3D ─────────────────────────────────────────────
            var result = Reconcile(item.Handle, item.Quantity, qty3D, threshold);
            results.Add(result);

            // Arricchisci l'item con la quantità 3D (se disponibile)
            enrichedItems.Add(item with { Quantity = result.QuantityUsed });
        }

        return new ReconciliationOutput(enrichedItems, results);
    }

    // ─── Riconciliazione ─────────────────────────────────────────────────────

    private static ReconciliationResult Reconcile(
        string handle, double qty2D, double? qty3D, double threshold)
    {
        // A missing, zero or negative 3D value leaves the 2D quantity in use, with no flag and no
        // percentage.
        if (qty3D == null || qty3D <= 0)
            return new ReconciliationResult(handle, qty2D, null, qty2D,
                QuantitySource.Tag2D, false, null);

        double? discrepancy = null;
        bool hasDisc = false;

        if (qty2D > 0)
        {
            // The percentage is relative to the 2D value. Example: 2D 10, 3D 10.6 gives 6%, which
            // is flagged at the default 5% threshold. Exactly 5% is not flagged.
            discrepancy = Math.Abs(qty3D.Value - qty2D) / qty2D * 100.0;
            hasDisc = discrepancy > threshold;
        }
        else if (qty3D > 0)
        {
            // Reached only when the 2D value is zero or negative and the 3D value is positive.
            // There is no base to divide by, so the gap is reported as 100% and always flagged.
            discrepancy = 100.0;
            hasDisc = true;
        }

        return new ReconciliationResult(
            handle,
            qty2D,
            qty3D,
            qty3D.Value,
            QuantitySource.Reconciled,
            hasDisc,
            discrepancy);
    }

    // ─── Calcolo quantità 3D ─────────────────────────────────────────────────

    private static double? Compute3DQuantity(
        Database db, ObjectId solidId, BimElementType elementType, BaseDimension? bindingDim = null)
    {
        try
        {
            // The transaction only reads and is disposed without Commit.
            using var tr    = db.TransactionManager.StartOpenCloseTransaction();
            var       solid = tr.GetObject(solidId, OpenMode.ForRead) as Solid3d;
            if (solid == null) return null;

            // A binding's BaseDimension overrides the element-type default. Without a binding,
            // only floor, ceiling, roof and vaulted roof use area; every other supported type uses
            // volume.
            var dim = bindingDim ?? (elementType switch
            {
                BimElementType.Floor or BimElementType.Ceiling or
                BimElementType.Roof  or BimElementType.VaultedRoof
                    => BaseDimension.Area,
                _   => BaseDimension.Volume
            });

            return dim switch
            {
                BaseDimension.Volume => GetSolidVolume(solid),
                // Un elemento verticale (muro...) a m² si misura sulla faccia laterale, non su
                // quella superiore (lunghezza × spessore).
                BaseDimension.Area   => elementType is BimElementType.Floor or BimElementType.Ceiling or
                                        BimElementType.Roof or BimElementType.VaultedRoof
                                            ? GetTopFaceArea(solid) : GetSideFaceArea(solid),
                BaseDimension.Length => GetSolidLength(solid),
                _                    => GetSolidVolume(solid)
            };
        }
        catch (Exception) { return null; }
    }

    private static double? GetSolidVolume(Solid3d solid)
    {
        try
        {
            var mp = solid.MassProperties;
            // A zero or negative volume becomes null, so the 2D quantity stays in use.
            return mp.Volume > 0 ? mp.Volume : null;
        }
        catch { return null; }
    }

    private static double? GetSolidLength(Solid3d solid)
    {
        try
        {
            var bb = solid.GeometricExtents;
            double lenX = Math.Abs(bb.MaxPoint.X - bb.MinPoint.X);
            double lenY = Math.Abs(bb.MaxPoint.Y - bb.MinPoint.Y);
            // Length is the longer horizontal side of the bounding box. Example: extents 6 × 0.3
            // give 6. Height is ignored.
            return Math.Max(lenX, lenY);
        }
        catch { return null; }
    }

    /// <summary>
    /// Calcola l'area della faccia considerata "superiore" del solido (Z massimo).
    /// Utilizza Brep per enumerare le facce: sceglie quella con il centro Z del BoundBlock più alto.
    /// </summary>
    private static double? GetTopFaceArea(Solid3d solid)
    {
        try
        {
            using var brep = new Autodesk.AutoCAD.BoundaryRepresentation.Brep(solid);
            double maxZBottom = double.MinValue;
            double topFaceArea = 0.0;

            // Approssimazione robusta: la faccia con il centro Z del BoundBlock più alto
            foreach (var face in brep.Faces)
            {
                var bb = face.BoundBlock;
                var bbMinPt = bb.GetMinimumPoint();
                var bbMaxPt = bb.GetMaximumPoint();
                // Faces are ranked by the Z midpoint of their box. A vertical side face of a slab
                // ranks below the top face because its midpoint lies halfway up the slab. On equal
                // Z, the first face enumerated is kept.
                double faceTopZ = (bbMinPt.Z + bbMaxPt.Z) * 0.5;
                if (faceTopZ > maxZBottom)
                {
                    maxZBottom = faceTopZ;
                    topFaceArea = ComputeFaceArea(face);
                }
            }

            // A zero area becomes null so the caller keeps the 2D value.
            return topFaceArea > 0 ? topFaceArea : null;
        }
        catch (Exception) { return null; }
    }

    /// <summary>
    /// Area della faccia laterale di un elemento verticale: la faccia più grande del solido
    /// (per un muro estruso, un paramento lunghezza × altezza).
    /// </summary>
    private static double? GetSideFaceArea(Solid3d solid)
    {
        try
        {
            using var brep = new Autodesk.AutoCAD.BoundaryRepresentation.Brep(solid);
            double maxArea = brep.Faces.Select(f => f.GetArea()).DefaultIfEmpty(0.0).Max();
            // A zero area becomes null so the caller keeps the 2D value.
            return maxArea > 0 ? maxArea : null;
        }
        catch (Exception) { return null; }
    }

    private static double ComputeFaceArea(Autodesk.AutoCAD.BoundaryRepresentation.Face face)
    {
        try
        {
            // Area effettiva della faccia calcolata dalla sua geometria Brep
            // In contesto BIM-2DPro solidi sono estrusi verticalmente: la faccia "superiore"
            // è facilmente individuabile.
            // This is the true area of the face. Example: a 4 × 5 rectangle gives 20, and an
            // L-shaped, curved or rotated face gives its own area rather than its XY box area.
            return face.GetArea();
        }
        catch { return 0.0; }
    }

    // ─── Indice solidi 3D ────────────────────────────────────────────────────

    private static Dictionary<string, ObjectId> BuildSolid3DIndex(Database db)
    {
        // Keys are 2D entity handle strings. Case is ignored so handle text compares the same
        // whatever its letter case.
        var index = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        try
        {
            using var tr     = db.TransactionManager.StartOpenCloseTransaction();
            var       btr    = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            // Coordinate dei candidati per layer
            var layerCandidates = new Dictionary<string, List<(ObjectId Oid, Point2d Mid, double Volume)>>(
                StringComparer.OrdinalIgnoreCase);

            foreach (ObjectId oid in btr)
            {
                try
                {
                    if (tr.GetObject(oid, OpenMode.ForRead) is not Solid3d solid) continue;

                    string layer    = solid.Layer;
                    string? baseLat = StripSolid3DSuffix(layer);
                    if (baseLat == null) continue;

                    var bb   = solid.GeometricExtents;
                    double midX = (bb.MinPoint.X + bb.MaxPoint.X) * 0.5;
                    double midY = (bb.MinPoint.Y + bb.MaxPoint.Y) * 0.5;
                    double vol  = 0.0;
                    try { vol = solid.MassProperties.Volume; } catch { /* catch-ok */ }

                    if (!layerCandidates.ContainsKey(baseLat))
                        layerCandidates[baseLat] = new List<(ObjectId, Point2d, double)>();

                    // Each solid is stored with the XY midpoint of its extents. Z is ignored, so
                    // solids stacked on different floors share one midpoint.
                    layerCandidates[baseLat].Add((oid, new Point2d(midX, midY), vol));
                }
                catch { /* entità non leggibile */ }
            }

            // With no candidates the second scan of model space can find nothing, so it is
            // skipped.
            if (layerCandidates.Count == 0)
            {
                // Nessun solido 3D trovato: il modello non è ancora stato condiviso to 3D
                return index;
            }

            // Associa ogni entità BIM-2DPro al solido più vicino per XY e stesso layer
            foreach (ObjectId oid in btr)
            {
                try
                {
                    if (tr.GetObject(oid, OpenMode.ForRead) is not AcadEntity entity) continue;
                    // Only entities recognised by IsEvroTecEntity are matched. A solid can still
                    // end up matched to several 2D entities, because nothing removes a candidate
                    // once it is used.
                    if (!EvroTec.Modules.Compute.EvroTecElementReader.IsEvroTecEntity(tr, oid)) continue;

                    string layer = entity.Layer;
                    if (!layerCandidates.TryGetValue(layer, out var candidates)) continue;

                    // Midpoint della sorgente 2D
                    var srcMid = GetEntityMidpoint(entity);
                    // Only Line and Polyline have a midpoint, so other entity types never get an
                    // index entry.
                    if (srcMid == null) continue;

                    var (closestOid, distXY) = FindClosestSolid(srcMid.Value, candidates);

                    // Soglia 20% della lunghezza dell'entità sorgente (minimo 1 unità)
                    double srcLen = GetEntityLength2D(entity);
                    // Example: a 12-unit line accepts a solid within 2.4 units. A 3-unit line, or
                    // an entity of unknown length, accepts 1 unit.
                    double tolerance = Math.Max(srcLen * 0.2, 1.0);
                    if (distXY <= tolerance)
                    {
                        string hExternal = oid.Handle.ToString();
                        // Non sovrascrivere se già mappato con distanza inferiore
                        if (!index.ContainsKey(hExternal) || distXY < GetDistToExisting(
                                index[hExternal], srcMid.Value, candidates))
                        {
                            index[hExternal] = closestOid;
                        }
                    }
                }
                catch { /* entità non leggibile */ }
            }
        }
        catch (Exception) { /* catch-ok */ }

        return index;
    }

    private static string? StripSolid3DSuffix(string layerName)
    {
        // The first suffix that matches wins, and the match ignores case. A name matching none
        // returns null, which excludes the solid.
        foreach (var suffix in Solid3dLayerSuffixes)
        {
            if (layerName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                return layerName[..^suffix.Length];
        }
        return null;
    }

    private static Point2d? GetEntityMidpoint(AcadEntity entity)
    {
        try
        {
            switch (entity)
            {
                case Line l:
                    return new Point2d(
                        (l.StartPoint.X + l.EndPoint.X) * 0.5,
                        (l.StartPoint.Y + l.EndPoint.Y) * 0.5);

                case Polyline pl:
                    // Centroide del bounding box (più veloce di integrare la curva)
                    var plBb = pl.GeometricExtents;
                    return new Point2d(
                        (plBb.MinPoint.X + plBb.MaxPoint.X) * 0.5,
                        (plBb.MinPoint.Y + plBb.MaxPoint.Y) * 0.5);

                default:
                    return null;
            }
        }
        catch { return null; }
    }

    private static double GetEntityLength2D(AcadEntity entity)
    {
        try
        {
            // Types other than Line and Polyline fall back to length 1, which keeps the tolerance
            // at its minimum of 1 unit.
            return entity switch
            {
                Line l     => l.Length,
                Polyline p => p.Length,
                _          => 1.0
            };
        }
        catch { return 1.0; }
    }

    private static (ObjectId Oid, double Dist) FindClosestSolid(
        Point2d sourceMid,
        List<(ObjectId Oid, Point2d Mid, double Volume)> candidates)
    {
        var best     = ObjectId.Null;
        double bestD = double.MaxValue;

        foreach (var (oid, mid, _) in candidates)
        {
            double dx = sourceMid.X - mid.X;
            double dy = sourceMid.Y - mid.Y;
            double d  = Math.Sqrt(dx * dx + dy * dy);
            // The comparison is strict, so on equal distances the earlier candidate in model-space
            // order is kept.
            if (d < bestD) { bestD = d; best = oid; }
        }

        return (best, bestD);
    }

    private static double GetDistToExisting(
        ObjectId existingOid, Point2d sourceMid,
        List<(ObjectId Oid, Point2d Mid, double Volume)> candidates)
    {
        var entry = candidates.FirstOrDefault(c => c.Oid == existingOid);
        // A tuple that is not found comes back as default with ObjectId.Null. It is reported as
        // MaxValue so any real distance wins over it.
        if (entry == default) return double.MaxValue;
        double dx = sourceMid.X - entry.Mid.X;
        double dy = sourceMid.Y - entry.Mid.Y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    // ─── Utility ─────────────────────────────────────────────────────────────

    private static bool SupportsReconciliation(BimElementType type) =>
        type is BimElementType.Wall or BimElementType.Floor or BimElementType.Ceiling
             or BimElementType.Roof or BimElementType.Stair or BimElementType.Landing
             or BimElementType.Column or BimElementType.Pillar
             or BimElementType.Vault or BimElementType.VaultedRoof;
}

/// <summary>Contenitore tipizzato dell'output di riconciliazione.</summary>
/// <param name="EnrichedItems">Elementi con quantità aggiornate dalla 3D.</param>
/// <param name="Results">Riconciliazione δ% per ogni elemento.</param>
public sealed record ReconciliationOutput(
    IReadOnlyList<QuantityItem> EnrichedItems,
    IReadOnlyList<ReconciliationResult> Results)
{
    /// <summary>Numero di elementi con discrepanza rilevata oltre la soglia.</summary>
    public int DiscrepancyCount =>
        Results.Count(r => r.HasDiscrepancy);

    /// <summary>Coppie (item arricchito, risultato) per binding nella UI.</summary>
    public IEnumerable<(QuantityItem Item, ReconciliationResult Result)> Pairs()
    {
        // Relies on EnrichedItems and Results having the same count and order. Reconcile adds
        // exactly one entry to each list per input item.
        for (int i = 0; i < EnrichedItems.Count; i++)
            yield return (EnrichedItems[i], Results[i]);
    }
}
