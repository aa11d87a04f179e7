using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM
{
    /// <summary>
    /// Esito di un tentativo di portare un'entità sul layer atteso.
    /// </summary>
    public enum LayerMoveOutcome
    {
        /// <summary>L'entità è già sul layer giusto.</summary>
        AlreadyOnLayer,
        /// <summary>Spostata.</summary>
        Moved,
        /// <summary>Il layer di destinazione non esiste nel database.</summary>
        TargetLayerMissing,
        /// <summary>L'id non è riferito a un'Entity valida/esistente.</summary>
        EntityInvalid,
        /// <summary>Spostamento tentato ma fallito (es. eccezione dell'host).</summary>
        Failed,
    }

    /// <summary>
    /// Conteggi dell'esito di una normalizzazione su più entità.
    /// </summary>
    public sealed class LayerNormalizationReport
    {
        public int Unchanged { get; internal set; }
        public int Moved { get; internal set; }
        public int Failed { get; internal set; }
        /// <summary>
        /// Total is the sum of the three counters, so TargetLayerMissing, EntityInvalid and Failed
        /// all land in Failed and are told apart only by Messages.
        /// </summary>
        public int Total => Unchanged + Moved + Failed;
        /// <summary>
        /// Holds one line per moved or failed entity; entities already on the layer add no message.
        /// </summary>
        public List<string> Messages { get; } = new();

        public override string ToString() =>
            $"LayerNormalization: {Total} esaminate — {Moved} spostate," +
            $" {Unchanged} già corrette, {Failed} in errore";
    }

    /// <summary>
    /// Garante dell'invariante: <b>il layer reale di un'entità deve coincidere
    /// con il layer corrente indicato dal chiamante</b>.
    ///
    /// <para>
    /// <b>Regola di transazione: SCRITTURA.</b> Questa classe modifica entità:
    /// va invocata dentro <c>LockDocument()</c> + transazione <b>READ/WRITE</b>,
    /// in quest'ordine. Una READ non può scrivere (eNotOpenForWrite).
    /// </para>
    ///
    /// <para>
    /// Singleton: i metodi sono metodi di istanza senza stato,
    /// quindi riutilizzabili dentro qualunque transazione READ/WRITE già aperta.
    /// </para>
    /// </summary>
    public sealed class EntityLayerNormalizer
    {
        /// <summary>
        /// The instance holds no fields, so one shared object can serve any transaction; the
        /// private constructor keeps it the only one.
        /// </summary>
        private static readonly EntityLayerNormalizer _instance = new EntityLayerNormalizer();

        public static EntityLayerNormalizer Instance => _instance;

        /// <summary>Sposta <paramref name="entityId"/> su <paramref name="currentLayer"/>
        /// se il suo layer è diverso. Sicuro da chiamare più volte.</summary>
        public LayerMoveOutcome EnsureOnLayer(
            Transaction tr, ObjectId entityId, string currentLayer)
            => EnsureOnLayer(tr, entityId, currentLayer, out _);

        /// <summary>
        /// Variante che espone un messaggio diagnostico (entità non valida,
        /// layer inesistente, motivo del fallimento...).
        /// </summary>
        public LayerMoveOutcome EnsureOnLayer(
            Transaction tr, ObjectId entityId, string currentLayer,
            out string message)
        {
            // Null or blank arguments are caller errors and throw, while every per-entity problem
            // comes back as an outcome instead.
            if (tr == null) throw new ArgumentNullException(nameof(tr));
            if (string.IsNullOrWhiteSpace(currentLayer))
                throw new ArgumentNullException(nameof(currentLayer));

            // Set before the early returns so the out parameter is never left unassigned.
            message = string.Empty;

            // Checked before any GetObject so a stale or erased id returns EntityInvalid instead
            // of raising an exception.
            if (entityId.IsNull || !entityId.IsValid || entityId.IsErased)
            {
                message = "entità non valida o cancellata — ignorata";
                return LayerMoveOutcome.EntityInvalid;
            }

            var db = entityId.Database;
            if (db == null)
            {
                message = "entità priva di Database — ignorata";
                return LayerMoveOutcome.EntityInvalid;
            }

            // Il layer di destinazione deve esistere: qui non viene creato.
            var ltable = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            // The target layer is never created here: a missing layer leaves the entity untouched
            // and is reported as TargetLayerMissing.
            if (!ltable.Has(currentLayer))
            {
                message = $"layer di destinazione \"{currentLayer}\" inesistente — entità lasciata dov'è";
                return LayerMoveOutcome.TargetLayerMissing;
            }

            var entity = tr.GetObject(entityId, OpenMode.ForRead) as Entity;
            // The as-cast yields null for non-Entity objects such as dictionaries, which count as
            // EntityInvalid rather than an invalid-cast exception.
            if (entity == null || entity.IsErased)
            {
                message = $"[{entityId.Handle}] non è un'Entity valida — ignorata";
                return LayerMoveOutcome.EntityInvalid;
            }

            string entityLayer = entity.Layer;
            // Layer names are compared ignoring case, so "Muri" and "MURI" count as the same layer
            // and nothing is written.
            if (string.Equals(entityLayer, currentLayer, StringComparison.OrdinalIgnoreCase))
                return LayerMoveOutcome.AlreadyOnLayer;

            // Layer lockati: si sbloccano per il tempo della scrittura
            // e si rimette tutto com'era.
            LayerTableRecord sourceLtr = null;
            // Declared outside the try so the finally block can restore locks even when the write
            // throws halfway.
            LayerTableRecord targetLtr = null;
            bool sourceWasLocked = false;
            bool targetWasLocked = false;

            try
            {
                // The source layer may be absent from the table; then only the target's lock is
                // handled.
                if (ltable.Has(entityLayer))
                {
                    sourceLtr = (LayerTableRecord)tr.GetObject(
                        ltable[entityLayer], OpenMode.ForRead);
                    // The original lock state is captured before unlocking; RestoreLock relocks
                    // only layers that were locked on entry.
                    sourceWasLocked = sourceLtr.IsLocked;
                    if (sourceWasLocked)
                    {
                        sourceLtr.UpgradeOpen();
                        sourceLtr.IsLocked = false;
                    }
                }

                targetLtr = (LayerTableRecord)tr.GetObject(
                    ltable[currentLayer], OpenMode.ForRead);
                targetWasLocked = targetLtr.IsLocked;
                if (targetWasLocked)
                {
                    targetLtr.UpgradeOpen();
                    targetLtr.IsLocked = false;
                }

                // Upgrading needs a write-capable transaction; a read-only one ends in the catch
                // below as Failed, with the locks still restored.
                entity.UpgradeOpen();
                entity.Layer = currentLayer;
                // Dropping back to read keeps later calls in the same transaction working with the
                // entity open for read.
                entity.DowngradeOpen();

                message = $"[{entityId.Handle}] spostata da \"{entityLayer}\"" +
                          $" a \"{currentLayer}\"";

                // Segnala il layer congelato senza toccare il freeze.
                if (targetLtr.IsFrozen)
                    message += " — attenzione: layer di destinazione congelato";

                return LayerMoveOutcome.Moved;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                message = $"[{entityId.Handle}] spostamento fallito da \"{entityLayer}\"" +
                          $" a \"{currentLayer}\": {ex.ErrorStatus} — {ex.Message}";
                // Host errors report their ErrorStatus as well; any other exception is caught next
                // with its message only.
                return LayerMoveOutcome.Failed;
            }
            catch (Exception ex)
            {
                message = $"[{entityId.Handle}] spostamento fallito da \"{entityLayer}\"" +
                          $" a \"{currentLayer}\": {ex.Message}";
                return LayerMoveOutcome.Failed;
            }
            finally
            {
                // Source is relocked before target; both run on success and on failure alike.
                RestoreLock(sourceLtr, sourceWasLocked);
                RestoreLock(targetLtr, targetWasLocked);
            }
        }

        /// <summary>Normalizza tutti gli id indicati, riassumendo l'esito per
        /// categoria. Il chiamante NON sceglie <c>currentLayer</c> per singolo
        /// id: è sessione, non proprietà dell'entità.</summary>
        public LayerNormalizationReport EnsureOnLayer(
            Transaction tr, IEnumerable<ObjectId> entityIds, string currentLayer)
        {
            // A null currentLayer is not checked here; the first per-id call throws it, and an
            // empty list returns a zeroed report without checking it.
            if (entityIds == null) throw new ArgumentNullException(nameof(entityIds));

            var report = new LayerNormalizationReport();
            foreach (ObjectId id in entityIds)
            {
                // Each id runs in the caller's transaction; one failure is counted and the loop
                // goes on to the next id.
                LayerMoveOutcome outcome = EnsureOnLayer(tr, id, currentLayer, out string msg);
                switch (outcome)
                {
                    case LayerMoveOutcome.AlreadyOnLayer:
                        report.Unchanged++;
                        break;
                    case LayerMoveOutcome.Moved:
                        report.Moved++;
                        report.Messages.Add(msg);
                        break;
                    default:
                        report.Failed++;
                        report.Messages.Add(msg);
                        break;
                }
            }
            return report;
        }

        private static void RestoreLock(LayerTableRecord ltr, bool wasLocked)
        {
            // Only layers that were locked on entry are relocked, so a layer the user left
            // unlocked stays unlocked.
            if (ltr == null || !wasLocked) return;
            try
            {
                // The record may have been upgraded earlier in the same call; it is upgraded again
                // only if still read-only.
                if (!ltr.IsWriteEnabled) ltr.UpgradeOpen();
                ltr.IsLocked = true;
            }
            catch (Exception) { }
        }

        private EntityLayerNormalizer() { }
    }
}
