using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Diagnostics;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Logic;

/// <summary>
/// Filtro per candidati di modellazione BIM: entità grafiche <b>non ancora
/// taggate</b> su un layer di piano. Specializzato wall (curve libere per
/// stesura walls) e floor (polyline chiuse per stesura solai) come viste
/// specifiche sullo stesso primitivo generico.
///
/// <para><b>Quale layer</b>: di default è il <b>Clayer</b> corrente — il
/// convenzionale workflow AutoCAD: l'utente attiva il layer del piano voluto
/// e poi disegna. Ogni nuovo disegno finisce su quel layer → la selezione è
/// coerente con l'intenzione. Il parametro opzionale
/// <paramref name="layerName"/> permette di sovrascrivere per casi specifici
/// (test, automazioni).</para>
///
/// <para><b>Perché non basta "tutte le linee dentro il layer"</b>:
/// il filtro decide cosa è candidato e cosa no:</para>
/// <list type="bullet">
///   <item><description>include solo tipi grafici dei flussi di stesura;</description></item>
///   <item><description>esclude i layer generati (non sorgenti);</description></item>
///   <item><description><b>esclude ciò che ha già dati BIM-tech</b>:
///   deterministico via XRecord standard, non euristico;</description></item>
///   <item><description>(opzionale) esclude curve troppo corte, tipicamente segni
///   grafici di interruzione/normalizzazione.</description></item>
/// </list>
///
/// <para>Rimane <b>neutro</b> rispetto al flusso: l'orientamento dei muri,
/// l'offset di disallineamento, la vicinanza alla sketch di livello sono
/// tutti concern di altri filtri/step. Qui si fa solo il <i>filtro grafico
/// iniziale</i> sul layer.</para>
/// </summary>
public static class BimSelectionFilter
{
    /// <summary>
    /// Chiavi XRecord note per dati BIM-tech già applicati. Lista
    /// esaustiva delle famiglie supportate. La verifica combina queste
    /// chiavi + <c>MelteRex_BIM_Data</c> legacy per backward-compat con
    /// DWG vecchi non migrati.
    /// </summary>
    public static readonly IReadOnlyList<string> KnownBimXRecordKeys = new[]
    {
        "BIM_WINDOW",         // vani
        "WALL_SRC",
        "FLOOR_SRC",
        "CEILING_SRC",
        "PILLAR_SRC",
        "COLUMN_SRC",
        "STAIR_SRC",
        "LANDING_SRC",
        "RAMP_SRC",
        "ROOF_SRC",
        "VAULT_SRC",
        "RAILING_SRC",
        "BIM_BLOCK_LINK",
        "BIM_TAGGED",
    };

    /// <summary>Tipi curvi ammessi come candidati muro.</summary>
    public static readonly IReadOnlyList<RXClass> WallCurveTypes = new[]
    {
        RXObject.GetClass(typeof(Line)),
        RXObject.GetClass(typeof(Polyline)),
        RXObject.GetClass(typeof(Arc)),
        RXObject.GetClass(typeof(Spline)),
    };

    /// <summary>Tipi chiusi ammessi come candidati solaio (superficie).</summary>
    public static readonly IReadOnlyList<RXClass> ClosedPolylineTypes = new[]
    {
        RXObject.GetClass(typeof(Polyline)),
    };

    private const string TAG = "FILTER";
    private const double MIN_LENGTH = 0.001;

    /// <summary>
    /// Restituisce le entità candidate su un layer dato (default Clayer),
    /// filtrando per tipo, per esclusione di già-taggati e opzionalmente
    /// per lunghezza minima e per chiusura polyline.
    /// </summary>
    public static IReadOnlyList<UntaggedEntityInfo> GetUntaggedEntities(
        Database db,
        string? layerName = null,
        IEnumerable<RXClass>? allowedTypes = null,
        bool requireClosedPolyline = false,
        double minLength = MIN_LENGTH)
    {
        // Only db is checked here; a null layerName falls back to the current layer, and a null
        // allowedTypes means every entity type in model space is considered.
        if (db == null) throw new ArgumentNullException(nameof(db));

        // An unreadable current layer resolves to an empty name, which then fails the layer lookup
        // below and yields no candidates.
        if (string.IsNullOrWhiteSpace(layerName))
            layerName = ResolveLayerName(db, db.Clayer);

        // Guard layer generato: i candidati NON si cercano in layer
        // generati — quelle entità sono controparti prodotte dal flusso
        // one-way, non sorgenti da generare ancora. Short-circuit puro.
        if (BimLayerUtils.IsGeneratedLayer(layerName))
        {
            // The warning is issued before any transaction is opened, so a generated layer costs
            // no database access.
            BimDiag.Warn(TAG,
                $"GetUntaggedEntities: layer '{layerName}' ha suffisso BIM → " +
                 "nessun candidato (layer generato, non sorgente)");
            return Array.Empty<UntaggedEntityInfo>();
        }

        // A HashSet drops duplicate classes passed by the caller; the check below still tests
        // derivation, so a subclass of an allowed type also matches.
        var typeSet = allowedTypes != null ? new HashSet<RXClass>(allowedTypes) : null;
        var result = new List<UntaggedEntityInfo>();

        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            // The name check must come before the indexer, because LayerTable's indexer throws on
            // a missing name.
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            if (!lt.Has(layerName))
            {
                BimDiag.Warn(TAG, $"GetUntaggedEntities: layer '{layerName}' non esiste");
                return Array.Empty<UntaggedEntityInfo>();
            }
            var layerId = lt[layerName];

            var ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            // stepTotal counts every model-space id, including those rejected by type before
            // opening, so the trace shows the full scan size.
            int stepTotal = 0, stepSkipped = 0;

            foreach (ObjectId id in ms)
            {
                stepTotal++;

                // Filtro 1: tipo (rapido sull'ObjectClass, senza open).
                if (typeSet != null)
                {
                    bool matches = false;
                    // IsDerivedFrom on ObjectClass reads the class from the id alone, so unwanted
                    // types are rejected without opening the object.
                    foreach (var t in typeSet)
                        if (id.ObjectClass.IsDerivedFrom(t)) { matches = true; break; }
                    if (!matches) { stepSkipped++; continue; }
                }

                Entity ent;
                // The cast also throws for a non-entity record, which lands in the same skip path
                // as an erased object.
                try { ent = (Entity)tr.GetObject(id, OpenMode.ForRead); }
                catch { stepSkipped++; continue; }   // oggetto erased / non aperto

                // Filtro 2: entità sul layer scelto.
                if (ent.LayerId != layerId) { stepSkipped++; continue; }

                // Filtro 3: lunghezza minima, per Curve (skip per Region/3dSolid).
                if (ent is Curve crv)
                {
                    // A curve whose length cannot be computed reports 0, which falls below any
                    // positive minLength and is skipped.
                    double len = GetCurveLength(crv);
                    // With minLength at 0 or below, zero-length curves are kept, since the
                    // comparison is strict.
                    if (len < minLength) { stepSkipped++; continue; }

                    if (requireClosedPolyline)
                    {
                        // Only Polyline is checked for closure; other curve types allowed by the
                        // type set pass this test whether open or closed.
                        if (crv is Polyline pl && !pl.Closed)
                        { stepSkipped++; continue; }
                    }
                }

                // Filtro 4: già ha dati BIM-tech → non candidato (tagged-guard).
                // Lista esaustiva delle famiglie note via HasBimExtDictKey.
                // Fallback Legacy per DWG vecchi.
                if (HasBimExtDictKey(ent, tr)) { stepSkipped++; continue; }

                // Filtro 5: è già taggata come vano o muro BIM? skip.
                if (IsTaggedByRepository(id, tr)) { stepSkipped++; continue; }

                // Length is recomputed here rather than reusing len, because len exists only
                // inside the Curve branch; non-curves record 0.
                var len2 = (ent as Curve) switch
                {
                    null => 0.0,
                    var c => GetCurveLength(c),
                };
                bool closed = ent is Polyline pl2 && pl2.Closed;

                // The open-close transaction is never committed; it only reads, so disposing it
                // discards nothing.
                result.Add(new UntaggedEntityInfo(id, ent.GetType(), len2, closed));
            }

            BimDiag.Trace(TAG,
                $"GetUntaggedEntities('{layerName}'): {result.Count} candidati su {stepTotal} totali " +
                $"({stepSkipped} esclusi)");
        }

        // Returning from inside the using block on the missing-layer path still disposes the
        // transaction.
        return result;
    }

    /// <summary>
    /// Variante ristretta a curve lineari (Line/Polyline/Arc/Spline) senza
    /// vincolo di chiusura — flusso muro standard. Equivalente a
    /// <c>GetUntaggedEntities(db, layerName, WallCurveTypes, false)</c>.
    /// </summary>
    public static IReadOnlyList<UntaggedEntityInfo> GetUntaggedCurves(
        Database db,
        string? layerName = null,
        double minLength = MIN_LENGTH)
        => GetUntaggedEntities(db, layerName, WallCurveTypes, requireClosedPolyline: false, minLength: minLength);

    /// <summary>
    /// Variante per solai: <b>solo polyline chiuse</b> su un layer piano.
    /// </summary>
    public static IReadOnlyList<UntaggedEntityInfo> GetUntaggedClosedPolylines(
        Database db,
        string? layerName = null)
        => GetUntaggedEntities(
            db, layerName,
            ClosedPolylineTypes,
            requireClosedPolyline: true,
            minLength: MIN_LENGTH);

    /// <summary>
    /// Ritorna gli <see cref="ObjectId"/> degli elementi di
    /// <paramref name="entities"/> ordinati per <b>area discendente</b>
    /// (elemento più grande prima). Calcola l'area reale per tipo:
    /// <list type="bullet">
    ///   <item><description><b>Polyline</b> → <c>Curve.Area</c>
    ///   (formula del poligono via <c>AcDbPolyline.Area</c>). Un'area
    ///   irrisoria tipicamente indica un segmento decorativo e non un
    ///   perimetro reale.</description></item>
    ///   <item><description><b>Polyline3d</b> → bbox XY proxy
    ///   (<c>Extents3d.MaxPoint - MinPoint</c> sui componenti X/Y).
    ///   Approssimazione conservativa: non corregge per contorni concavi
    ///   (a forma di L o T, il bbox sovrastima).</description></item>
    ///   <item><description><b>Polyline2d / Region</b> → <c>Area</c>
    ///   esatta.</description></item>
    ///   <item><description><b>Linea / Arco / Spline</b> → no area
    ///   convenzionale: ordering trasparente (input order).</description></item>
    ///   <item><description><b>Tipi non gestiti / errore di read</b> →
    ///   area 0, finiranno in fondo nell'ordering come "senza area".</description></item>
    /// </list>
    /// </summary>
    public static IReadOnlyList<ObjectId> SortByAreaDescending(
        Database db,
        IEnumerable<UntaggedEntityInfo> entities)
    {
        if (entities == null) throw new ArgumentNullException(nameof(entities));
        // Only ids are forwarded; the lengths and closure flags collected earlier are discarded
        // and each entity is opened again.
        return SortByAreaDescending(db, entities.Select(e => e.Id));
    }

    /// <summary>
    /// Variante ridotta che consuma direttamente gli <see cref="ObjectId"/>.
    /// Utile per il caso di "ObjectId" già raccolti (es. test o lista
    /// selezionata dall'utente). Il sort è stabile per ex aequo (preserva
    /// l'ordine di input per chiavi uguali).
    /// </summary>
    public static IReadOnlyList<ObjectId> SortByAreaDescending(
        Database db,
        IEnumerable<ObjectId> ids)
    {
        if (db == null) throw new ArgumentNullException(nameof(db));
        if (ids == null) throw new ArgumentNullException(nameof(ids));

        // A caller-supplied IReadOnlyList is used as is, so a lazy sequence is enumerated only
        // once, by ToList.
        var arr = ids as IReadOnlyList<ObjectId> ?? ids.ToList();
        // This early exit also protects the trace below, which reads pairs[0] and would throw on
        // an empty list.
        if (arr.Count == 0) return Array.Empty<ObjectId>();

        var pairs = new List<(ObjectId Id, double Area)>(arr.Count);

        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            foreach (var id in arr)
            {
                // Area stays 0 for null, unknown types and read failures, so those ids sort after
                // every entity with positive area.
                double area = 0;
                try
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    switch (ent)
                    {
                        case Polyline pl:
                            // Polyline 2D — Area dal poligono. Per polyline
                            // aperte AcDbPolyline.Area ritorna 0.
                            area = pl.Area;
                            break;
                        case Polyline2d pl2d:
                            area = pl2d.Area;
                            break;
                        case Polyline3d pl3d:
                            // Bbox XY proxy. Conservativo (sovrastima per
                            // forme concave tipo L e T). Z ignorata.
                            var ext = pl3d.GeometricExtents;
                            // Example: extents from (0,0) to (10,4) give 10 × 4 = 40 even if the
                            // outline is an L covering only 30.
                            double dx = ext.MaxPoint.X - ext.MinPoint.X;
                            double dy = ext.MaxPoint.Y - ext.MinPoint.Y;
                            area = dx * dy;
                            BimDiag.Trace(TAG,
                                $"SortByAreaDescending: [{id.Handle}] è Polyline3d " +
                                 "— area approssimata da BBox");
                            break;
                        case Region reg:
                            // Region è una superficie piana: Area esatta.
                            area = reg.Area;
                            break;
                        default:
                            // Linea/Arco/Spline: niente area — ordering trasparente.
                            // Se tutti i candidati fossero linee, il sort non
                            // muoverebbe nulla (preservando l'ordine di input).
                            if (ent != null)
                                BimDiag.Trace(TAG,
                                    $"SortByAreaDescending: [{id.Handle}] " +
                                    $"tipo={ent.GetType().Name} non ha Area — area=0");
                            break;
                    }
                }
                catch (global::System.Exception ex)
                {
                    // A failure on one id is logged and the loop continues, so a single bad entity
                    // never aborts the sort.
                    BimDiag.Warn(TAG,
                        $"SortByAreaDescending: [{id.Handle}] " +
                        $"errore lettura area — {ex.Message}");
                }

                pairs.Add((id, area));
            }
        }

        // Stable sort decrescente per area (List.Sort di .NET non è garantito
        // stabile, quindi usiamo OrderByDescending su LINQ che lo è).
        // Per parità di area, l'ordine di input è preservato.
        pairs = pairs.OrderByDescending(p => p.Area).ToList();

        // The unit label is fixed text; the values are in drawing units squared, not converted.
        BimDiag.Trace(TAG,
            $"SortByAreaDescending: {pairs.Count} entità — " +
            $"max={pairs[0].Area:F2}㎡ " +
            $"min={pairs[pairs.Count - 1].Area:F2}㎡");

        // ConvertAll keeps the sorted order; Item1 is the Id element of the tuple.
        return pairs.ConvertAll(p => p.Item1);
    }

    /// <summary>
    /// Convenience: ritorna gli <see cref="ObjectId"/> delle polyline chiuse
    /// candidate floor (vedi <see cref="GetUntaggedClosedPolylines"/>)
    /// ordinati per <b>area discendente</b>. Use-case del flusso solaio:
    /// il primo box è tipicamente il perimetro del piano, gli altri
    /// (segnali visivi, contorni decorativi) hanno area decisamente minore.
    /// </summary>
    public static IReadOnlyList<ObjectId> GetUntaggedClosedPolylinesSortedByArea(
        Database db,
        string? layerName = null)
    {
        var raw = GetUntaggedClosedPolylines(db, layerName);
        // Skipping the sort avoids opening a second transaction when there are no candidates.
        if (raw.Count == 0) return Array.Empty<ObjectId>();
        return SortByAreaDescending(db, raw);
    }

    /// <summary>
    /// True se l'entità ha l'ExtensionDictionary con una QUALUNQUE delle
    /// chiavi XRecord BIM-tech note (vedi <see cref="KnownBimXRecordKeys"/>):
    /// vani, muri, solai, controsoffitti, pilastri, colonne, scale,
    /// pianerottoli, rampe, coperture, volte, parapetti, più il blocco
    /// collegato e il tag generico.
    ///
    /// <para>Implementazione: itera su <see cref="KnownBimXRecordKeys"/>
    /// e usa l'ExtDict API standard via cast a <see cref="DBDictionary"/>
    /// (semantica di <c>DBDictionary.Contains(key)</c> equivalente a
    /// "esiste un XRecord con quella chiave").</para>
    /// </summary>
    public static bool HasBimExtDictKey(Entity ent, Transaction tr)
    {
        // No extension dictionary means no BIM keys, so the object need not be opened.
        if (ent.ExtensionDictionary == ObjectId.Null) return false;
        DBDictionary ed;
        try
        {
            // The as-cast turns a dictionary id pointing at another object type into null, which
            // is treated as not tagged.
            ed = tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
        }
        catch { return false; }
        // Any read failure counts as untagged, so an unreadable entity can still appear as a
        // candidate.
        if (ed == null) return false;

        // Iterazione esplicita delle chiavi note. DBDictionary.Contains(key)
        // → semantica "key esiste nella dict" = equivalente a "esiste
        // XRecord con quella chiave".
        foreach (var key in KnownBimXRecordKeys)
            if (ed.Contains(key))
                return true;

        // Backward-compat: DWG legacy non ancora migrati.
        return ed.Contains("MelteRex_BIM_Data");
    }

    /// <summary>
    /// True se l'entità è riconosciuta come taggata da
    /// <see cref="WindowRepository"/> (dati vano) oppure da
    /// <see cref="WallRepository"/> (dati muro).
    /// </summary>
    private static bool IsTaggedByRepository(ObjectId id, Transaction tr)
    {
        // Window data is checked first; either repository reporting data excludes the entity.
        if (WindowRepository.HasWindowData(id, tr)) return true;
        if (WallRepository.HasBimData(id, tr)) return true;
        return false;
    }

    /// <summary>
    /// Lunghezza della curva per filtro lunghezza minima. Per Polyline usa
    /// <c>Length</c> nativa (corretta sui bulge), per le altre la
    /// distance-at-parameter tra estremi.
    /// </summary>
    private static double GetCurveLength(Curve crv)
    {
        try
        {
            // On a curve whose parameter range cannot be measured the method returns 0, which the
            // caller treats as too short.
            return crv switch
            {
                // Polyline supporta Length nativa — corretta sui bulge.
                Polyline pl => pl.Length,
                // Tutte le altre curve: distance fra endParam e startParam.
                _ => crv.GetDistanceAtParameter(crv.EndParam) - crv.GetDistanceAtParameter(crv.StartParam),
            };
        }
        catch { return 0.0; }
    }

    // ══════════════════════════════════════════════════════════════════
    // Helpers
    // ══════════════════════════════════════════════════════════════════

    /// <summary>
    /// Risolve <paramref name="layerId"/> a nome via una transazione shallow.
    /// Usato per default <c>Clayer</c> del disegno quando il chiamante non
    /// specifica un layer.
    /// </summary>
    private static string ResolveLayerName(Database db, ObjectId layerId)
    {
        try
        {
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            // A non-layer id gives null here, and the method returns an empty name instead of
            // throwing.
            var rec = tr.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
            return rec?.Name ?? string.Empty;
        }
        catch { return string.Empty; }
    }
}

/// <summary>
/// Informazione minima su un'entità candidata, ritornata da
/// <see cref="BimSelectionFilter.GetUntaggedEntities"/>. Snapshot
/// strutturale — non apre l'oggetto, vuole che il chiamante lo apra in una
/// sua transazione per la modellazione.
/// </summary>
public sealed class UntaggedEntityInfo
{
    /// <summary>ObjectId stabile.</summary>
    public ObjectId Id { get; }

    /// <summary>Runtime type dell'entità (Line, Polyline, Arc, Spline, Region, ...).</summary>
    public Type EntityType { get; }

    /// <summary>Lunghezza della curva (0 per entità non-Curve come Region).</summary>
    public double Length { get; }

    /// <summary>True se è una polyline chiusa (rilevante per il flusso solai).</summary>
    public bool IsClosed { get; }

    /// <summary>True per i tipi grafici tipici di un muro (Line/Polyline/Arc/Spline).</summary>
    public bool IsWallCandidate => EntityType == typeof(Line)
                                || EntityType == typeof(Polyline)
                                || EntityType == typeof(Arc)
                                || EntityType == typeof(Spline);

    /// <summary>True per le polyline chiuse — candidate floor.</summary>
    public bool IsFloorCandidate => EntityType == typeof(Polyline) && IsClosed;

    /// <summary>
    /// Internal constructor: only this assembly builds instances, so the values always come from
    /// the filter's own scan.
    /// </summary>
    internal UntaggedEntityInfo(ObjectId id, Type entityType, double length, bool isClosed)
    {
        // Length is 0 and IsClosed false for non-curve entities such as Region.
        Id = id; EntityType = entityType; Length = length; IsClosed = isClosed;
    }

    public override string ToString()
        => $"[{Id.Handle}] {EntityType.Name} L={Length:F3}m"
         + (IsClosed ? " (closed)" : "");
}
