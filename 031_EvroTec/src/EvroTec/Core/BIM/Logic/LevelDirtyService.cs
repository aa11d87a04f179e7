using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Data;

namespace EvroTec.Core.BIM.Logic;

/// <summary>
/// Servizio di invalidazione a livello layer-piano.
///
/// <para>Quando la quota di un piano cambia, ogni entità di quel layer che
/// è muro o solaio deve essere ricalcolata. Questo servizio scorre il
/// blocco indicato e marca dirty nel <see cref="BimDirtyTracker"/> le
/// entità del layer riconosciute come BIM-tagged.</para>
///
/// <para><b>Quali entità sono "BIM-tagged"</b> è deciso da una lista di
/// predicati <c>(ObjectId, Transaction)</c>: di default Wall + Floor,
/// estendibile via <see cref="RegisterPredicate"/>.</para>
/// </summary>
public static class LevelDirtyService
{
    // ── Predicate per taggatura Wall/Floor ──────────────────────────────

    private delegate bool HasBimDataPredicate(ObjectId id, Transaction tr);

    /// <summary>
    /// Default — Wall + Floor come famiglie BIM taggate standard
    /// (<see cref="WallRepository.HasBimData"/>,
    /// <see cref="FloorRepository.HasFloorData"/>).
    /// </summary>
    private static readonly List<HasBimDataPredicate> _predicates = new()
    {
        (id, tr) => WallRepository.HasBimData(id, tr),
        (id, tr) => FloorRepository.HasFloorData(id, tr),
    };

    /// <summary>
    /// Registra un predicato esterno per estendere la famiglia di tipi
    /// tagged (es. un nuovo repository "Window" o "Column"). Thread-unsafe
    /// — chiamare soltanto all'Initialize del modulo o da un bootstrapper
    /// unico-thread.
    /// </summary>
    public static void RegisterPredicate(Func<ObjectId, Transaction, bool> predicate)
    {
        // A null predicate is silently ignored so registration never throws.
        if (predicate == null) return;
        // The wrapper adapts Func to the private delegate type; predicates accumulate, and
        // registering the same one twice only repeats the check.
        _predicates.Add((id, tr) => predicate(id, tr));
    }

    // ── API invalidazione a livello layer ───────────────────────────────

    /// <summary>
    /// Marca come dirty <c>Geometry | Params</c> la cache di
    /// <see cref="BimDirtyTracker"/> per ogni entità di
    /// <paramref name="layerName"/> riconosciuta da uno dei predicati
    /// BIM-tech. Il chiamante deve avere già aperto la transazione e
    /// passato il <c>BlockTableRecord</c> da scorrere.
    ///
    /// <para>Chiamare DOPO la modifica del layer in DB: il tracker viene
    /// caricato via <see cref="BimDirtyTracker.EnsureLoaded"/> e poi
    /// mutato in-memory per questa invocazione.</para>
    ///
    /// <para>Restituisce il numero di handle marcate per logging da parte
    /// del chiamante.</para>
    /// </summary>
    public static int InvalidateLevel(
        Database db, Transaction tr,
        BlockTableRecord btr, string layerName)
    {
        if (db == null) throw new ArgumentNullException(nameof(db));
        if (tr == null) throw new ArgumentNullException(nameof(tr));
        if (btr == null) throw new ArgumentNullException(nameof(btr));
        // Both null and empty names raise ArgumentNullException.
        if (string.IsNullOrEmpty(layerName)) throw new ArgumentNullException(nameof(layerName));

        // Idempotente: load dal DB upfront, così le dirty entries già
        // presenti non vengono perse.
        BimDirtyTracker.EnsureLoaded(db);

        int count = 0;
        foreach (var id in btr)
        {
            // Erased ids are dropped before GetObject so they neither throw nor get counted.
            if (id.IsErased) continue;

            Entity? ent;
            try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
            catch { continue; }
            if (ent == null) continue;

            // The layer match is case-insensitive, matching AutoCAD layer name semantics.
            if (!string.Equals(ent.Layer, layerName, StringComparison.OrdinalIgnoreCase))
                continue;

            // Predicate composito — qualunque predicato vero attiva il mark.
            bool tagged = false;
            // The first true predicate wins; a throwing predicate is treated as false and the next
            // one is tried.
            foreach (var pred in _predicates)
            {
                try { if (pred(id, tr)) { tagged = true; break; } }
                catch { /* ignore predicate failures */ }
            }

            if (!tagged) continue;

            // Only the handle string is stored, so the mark points at the entity across sessions
            // rather than at its session-bound ObjectId.
            BimDirtyTracker.MarkDirty(
                db, layerName, id.Handle.ToString(), LevelChangeFlags);
            count++;
        }

        return count;
    }

    /// <summary>
    /// Flag default per invalidazioni-piano — la QUOTA è cambiata, quindi
    /// vanno ricalcolati geometria e parametri.
    /// </summary>
    public static readonly BimDirtyTracker.DirtyFlags LevelChangeFlags =
        BimDirtyTracker.DirtyFlags.Geometry | BimDirtyTracker.DirtyFlags.Params;

    // ── API comodità: determina DB e transaction automaticamente ───────

    /// <summary>
    /// <inheritdoc cref="InvalidateLevel(Database, Transaction, BlockTableRecord, string)"/>
    ///
    /// <para>Overload comodità per gli invocatori che non hanno aperto la
    /// transazione. Apre la transazione interna, ricava il BTR da
    /// <see cref="SymbolUtilityServices.GetBlockModelSpaceId"/> e
    /// delega all'overload principale.</para>
    ///
    /// <para>Restituisce il numero di entità marcate dirty (0 se
    /// <paramref name="db"/> o <paramref name="layerName"/> mancano, -1 se
    /// l'operazione fallisce per qualunque motivo — eccezione interna).</para>
    /// </summary>
    public static int InvalidateLevel(Database db, string layerName)
    {
        // Missing input returns 0 rather than -1, so callers can tell a no-op from a failure.
        if (db == null || string.IsNullOrEmpty(layerName)) return 0;

        try
        {
            using var tr = db.TransactionManager.StartOpenCloseTransaction();

            var ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            int count = InvalidateLevel(db, tr, ms, layerName);
            // Commit closes the transaction cleanly; on an exception it is disposed without commit
            // and the caller gets -1.
            tr.Commit();
            return count;
        }
        catch (Exception)
        {
            // Best-effort — il flusso chiamante non deve abortire per un
            // mancato mark dirty.
            return -1;
        }
    }
}
