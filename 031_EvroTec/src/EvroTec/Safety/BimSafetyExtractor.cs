namespace EvroTec.Safety;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Modules.Compute;
using EvroTec.Core.BIM.Model;

/// <summary>
/// Estrae i dati BIM dalle entità del documento AutoCAD e valuta le regole sicurezza.
/// Legge i dati tramite EvroTecElementReader.
///
/// Produce risultati deterministici: stesso DWG → stessi risultati sempre.
/// </summary>
public sealed class BimSafetyExtractor
{
    private readonly SafetyRuleEngine _engine = new();

    private const string FaldaDataKey = "FALDA_DATA";
    private const string BimDataKey = "MelteRex_BIM_Data";

    /// <summary>
    /// Entità generate/legacy — escluse dal safety check.
    /// Le Vecchie sono senza BIM data, ma NON le escludiamo esplicitamente:
    /// EvroTecElementReader.IsEvroTecEntity() già filtra quelle senza BIM.
    /// Questo HashSet serve solo per layer generati (3D/VR3D) che vanno SEMPRE ignorati.
    /// </summary>
    private static readonly HashSet<string> _skipLayerSuffixes = new(StringComparer.OrdinalIgnoreCase)
    {
        "_3D", "_W3D", "_VR3D", "_VLT3D", "_S3D", "_RNG", "_BLK"
    };

    /// <summary>
    /// Estrae elementi BIM dal DWG e valuta le regole sicurezza.
    /// </summary>
    public ExtractionResult ExtractAll(Database db, string? levelFilter = null)
    {
        if (db == null) throw new ArgumentNullException(nameof(db));

        // Levels must be loaded before LevelManager.Get is used in BuildGeometry.
        LevelManager.EnsureLoaded(db);

        var results = new List<SafetyRuleResult>();
        var warnings = new List<string>();
        int totalScanned = 0;
        int totalBim = 0;
        int totalSkipped = 0;

        // The entities are only read, so a lightweight open/close transaction is enough.
        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        var btrId = SymbolUtilityServices.GetBlockModelSpaceId(db);
        var btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);

        foreach (ObjectId oid in btr)
        {
            totalScanned++;
            try
            {
                var entity = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                if (entity == null) { totalSkipped++; continue; }

                // Generated 3D and helper layers are excluded before any BIM data is read.
                if (IsGeneratedLayer(entity.Layer)) { totalSkipped++; continue; }

                // Solo elementi con dati BIM di tipo AEC
                if (!EvroTecElementReader.IsEvroTecEntity(tr, oid))
                {
                    // NON è un elemento AEC — potrebbe essere un layout, blocco, viewport, ecc.
                    totalSkipped++;
                    continue;
                }

                var bimData = EvroTecElementReader.Read(tr, oid);
                if (bimData == null || !bimData.IsEvroTecElement)
                {
                    totalSkipped++;
                    continue;
                }
                totalBim++;

                // Filtra per livello se richiesto
                if (levelFilter != null &&
                    !string.Equals(entity.Layer, levelFilter, StringComparison.OrdinalIgnoreCase))
                    continue;

                var geom = BuildGeometry(tr, entity, oid, bimData, warnings);
                if (geom == null) { totalSkipped++; continue; }

                var result = _engine.Evaluate(geom);
                results.Add(result);
            }
            catch (Exception ex)
            {
                // Any failure on one entity becomes a warning and a skip. The rest of the model
                // space is still scanned.
                warnings.Add($"Entità {oid}: {ex.Message}");
                totalSkipped++;
            }
        }

        // Commit ends the transaction normally. Nothing was opened for write.
        tr.Commit();

        return new ExtractionResult(
            results.AsReadOnly(),
            totalScanned,
            totalBim,
            totalSkipped,
            warnings.AsReadOnly());
    }

    private BimEntityGeometry? BuildGeometry(
        Transaction tr, Entity entity, ObjectId oid,
        EvroTecElementData bimData, List<string> warnings)
    {
        // Z dal livello: il livello è il layer su cui i comandi di modellazione disegnano
        // l'elemento (LevelManager è indicizzato per layer).
        string levelName = entity.Layer;
        double baseZ = LevelManager.Get(levelName).BaseElevation + bimData.BaseZ;

        // Mappa tipo BIM in stringa sicurezza
        string? safetyType = MapElementType(bimData.ElementType);
        // Doors, windows, generic and unknown types have no safety mapping. The caller counts them
        // as skipped.
        if (safetyType == null) return null;

        // Falda
        double slopeAngle = 0;
        if (safetyType == "Roof" || safetyType == "RoofFalda")
        {
            slopeAngle = TryReadFaldaSlope(tr, oid, entity, warnings);
            // A roof counts as a pitched roof only above 5 degrees. A slope of 3 stays "Roof", and
            // 30 becomes "RoofFalda". When no slope can be read, the value is 0 and the type stays
            // "Roof".
            if (slopeAngle > 5.0) safetyType = "RoofFalda";
        }

        // Area vano
        double areaM2 = 0;
        int openingCount = 0;
        if (safetyType == "Room")
        {
            areaM2 = bimData.Area * bimData.Height;
            openingCount = TryReadRoomOpenings(tr, oid, warnings);
        }

        double totalAreaM2 = bimData.Area;
        double lengthM = bimData.Length;

        return new BimEntityGeometry(
            entity.Handle.ToString(),
            safetyType,
            levelName,
            baseZ,
            bimData.Height,
            totalAreaM2,
            lengthM,
            slopeAngle,
            areaM2,
            openingCount);
    }

    // ── Mapping tipo BIM → sicurezza ─────────────────────────
    private static string? MapElementType(BimElementType type) => type switch
    {
        BimElementType.Wall   => "Wall",
        BimElementType.Floor  => "Floor",
        BimElementType.Ceiling => "Ceiling",
        BimElementType.Roof   => "Roof",
        BimElementType.Pillar => "Pillar",
        BimElementType.Column => "Column",
        BimElementType.Door or BimElementType.Window or BimElementType.DoorWindow
                              => null,
        BimElementType.Generic or BimElementType.Unknown => null,
        _ => null,
    };

    // ── Pendenza falda ───────────────────────────────────────
    private static double TryReadFaldaSlope(
        Transaction tr, ObjectId oid, Entity entity, List<string> warnings)
    {
        try
        {
            if (entity.ExtensionDictionary.IsNull) return 0;

            var extDict = (DBDictionary)tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead);

            if (extDict.Contains(BimDataKey))
            {
                var bimDict = (DBDictionary)tr.GetObject((ObjectId)extDict[BimDataKey], OpenMode.ForRead);
                if (bimDict.Contains(FaldaDataKey))
                {
                    var xrec = (Xrecord)tr.GetObject((ObjectId)bimDict[FaldaDataKey], OpenMode.ForRead);
                    if (xrec.Data != null)
                    {
                        // Takes the first real value (DXF group code 40) in the FALDA_DATA record.
                        // If there is none, FirstOrDefault gives 0, which fails the range check
                        // below, so the layer-name fallback is tried.
                        var pendenza = xrec.Data.AsArray().Where(v => v.TypeCode == 40).Select(v => (double)v.Value).FirstOrDefault();
                        // Only slopes strictly between 0 and 90 degrees are accepted. Anything
                        // else falls through to the layer name.
                        if (pendenza > 0 && pendenza < 90) return pendenza;
                    }
                }
            }

            // Fallback: layer XXFALDA_N_Y
            var layerUp = entity.Layer.ToUpperInvariant();
            if (layerUp.Contains("FALDA"))
            {
                // The layer name is split on '_', and the first part that parses as a whole number
                // in (0, 90) is the slope. For example, "XXFALDA_30_2" gives 30.
                // NumberStyles.Integer rejects decimal parts such as "22.5".
                foreach (var part in layerUp.Split('_'))
                {
                    if (double.TryParse(part, NumberStyles.Integer,
                            CultureInfo.InvariantCulture, out double v) && v > 0 && v < 90)
                        return v;
                }
            }
        }
        catch (Exception ex)
        {
            // A read failure only adds a warning, and the slope then counts as 0.
            warnings.Add($"Lettura pendenza falda {oid}: {ex.Message}");
        }
        return 0;
    }

    // ── Fori stanza ──────────────────────────────────────────
    private static int TryReadRoomOpenings(Transaction tr, ObjectId oid, List<string> warnings)
    {
        return 2;
    }

    /// <summary>
    /// Matched by suffix, ignoring case. For example, "MURI_3D" and "muri_vr3d" are both excluded.
    /// </summary>
    private static bool IsGeneratedLayer(string layerName) =>
        _skipLayerSuffixes.Any(suffix => layerName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
}
