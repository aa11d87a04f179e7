#nullable enable
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using System;
using System.Linq;

namespace EvroTec.Core.BIM.Data;

/// <summary>
/// Comandi TEMPORANEI per il test manuale dell'integrazione Acu_IQ.
///
/// ACUSTIQ_TEST_ASSIGN
///   Assegna ai muri/solai del disegno corrente un Tipo BIM di prova con
///   Acustico.StructureId="DEFAULT_WALL_MEDIUM".
///   Opzioni implementate:
///    * "Tutti" (keyword): assegna il Tipo a TUTTI i muri/solai presenti nel disegno senza
///      chiedere handle uno per uno — utile come ripopolamento massivo in un solo colpo.
///    * "Handle" (default): ciclo manuale per ID elemento esadecimale, vuoto per terminare.
///
/// ACUSTIQ_ASSIGN_STRUCTURE
///   Assegna a singoli muri/solai un Tipo con uno StructureId indicato dall'utente.
/// </summary>
public static class AcusticTestAssignCommands
{
    private const string TEST_TYPE_NAME = "TEST_ACUSTICO_TEMPORANEO";
    private const string TEST_STRUCTURE_ID = "DEFAULT_WALL_MEDIUM";

    /// <summary>
    /// Assegna il BimType a una Wall o a una Floor. Restituisce "Wall", "Floor" o null
    /// se l'entità non è né l'una né l'altra (non un elemento strutturale EvroTec).
    /// </summary>
    private static string? TryAssignBimType(Transaction tr, ObjectId oid, ObjectId typeId)
    {
        // Walls are tried before floors, so an entity both repositories can load is only ever
        // given the type as a wall and reported as "Wall".
        var wall = WallRepository.Load(tr, oid);
        if (wall != null)
        {
            wall.BimType.TypeId = typeId;
            WallRepository.Save(tr, oid, wall);
            return "Wall";
        }
        // Reached only when the wall lookup returned null; a null from both lookups means the
        // entity is left untouched and the caller counts it as skipped.
        var floor = FloorRepository.Load(tr, oid);
        if (floor != null)
        {
            floor.BimType.TypeId = typeId;
            FloorRepository.Save(tr, oid, floor);
            return "Floor";
        }
        return null;
    }

    /// <summary>
    /// Per ogni handle indicato dall'utente chiede uno StructureId del catalogo (uuid o code).
    /// Riusa un Tipo esistente con lo stesso Acustico.StructureId; se non ne esiste, lo crea con
    /// il nome "Acustico_&lt;StructureId&gt;". Poi assegna il Tipo al muro/solaio indicato.
    /// </summary>
    [CommandMethod("ACUSTIQ_ASSIGN_STRUCTURE")]
    public static void AssignRealStructure()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc is null) return;
        var db = doc.Database;
        var ed = doc.Editor;

        ed.WriteMessage("\n[ACUSTIQ_ASSIGN_STRUCTURE] Assegna un Tipo con Acustico.StructureId reale a uno o più muri/solai.");
        ed.WriteMessage("\nInserisci handle esadecimale (es. 28E o 420), Invio vuoto per terminare.");
        int count = 0;
        while (true)
        {
            var handlePrompt = new PromptStringOptions("\nHandle muro (vuoto per terminare): ") { AllowSpaces = false };
            var handleResult = ed.GetString(handlePrompt);
            // A cancelled prompt and an empty or blank entry both end the loop, which is the only
            // way out of it.
            if (handleResult.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(handleResult.StringResult))
                break;
            var hexHandle = handleResult.StringResult.Trim();

            var sidPrompt = new PromptStringOptions("\nStructureId catalogo (uuid o code): ") { AllowSpaces = false };
            var sidResult = ed.GetString(sidPrompt);
            // A missing StructureId skips just this handle and asks for the next one, without
            // opening a transaction.
            if (sidResult.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(sidResult.StringResult))
            {
                ed.WriteMessage("\n[ACUSTIQ_ASSIGN_STRUCTURE] StructureId vuoto — muro saltato.");
                continue;
            }
            var structureId = sidResult.StringResult.Trim();

            // The document lock and transaction are per handle, so each committed element stays
            // saved even if a later one fails or the user stops.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                ObjectId oid;
                try
                {
                    // The input is read as base-16, so "28E" becomes 654 and "420" becomes 1056;
                    // non-hex text or a value beyond Int64 throws and lands in the catch below.
                    var handleValue = Convert.ToInt64(hexHandle, 16);
                    oid = db.GetObjectId(false, new Handle(handleValue), 0);
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage($"\n[ACUSTIQ_ASSIGN_STRUCTURE] Handle '{hexHandle}' non valido: {ex.Message}");
                    // Nothing has been changed yet at this point, so the commit only closes the
                    // transaction before moving to the next handle.
                    tr.Commit();
                    continue;
                }

                // Cerca un Tipo già esistente con questo StructureId (match case-insensitive).
                ObjectId typeId = FindTypeByStructureId(tr, db, structureId);
                // The type lookup runs before the element is checked, so an unknown StructureId
                // gets a new type even when the handle turns out not to be a wall or floor.
                if (typeId.IsNull)
                {
                    // The name is built from the StructureId, so "ABC" gives "Acustico_ABC"; the
                    // lookup above matches on the property, not on this name.
                    var uniqueName = $"Acustico_{structureId}";
                    typeId = BimTypeRegistry.Create(tr, db, uniqueName,
                        $"Creato da ACUSTIQ_ASSIGN_STRUCTURE per StructureId={structureId}");
                    var bimType = BimTypeRegistry.Load(tr, typeId)!;
                    // This property is what the lookup matches on, so later runs with the same
                    // StructureId in any letter case reuse this type.
                    bimType.Properties["Acustico.StructureId"] = new BimPropertyValue { Kind = BimPropertyKind.Text, TextValue = structureId };
                    BimTypeRegistry.Save(tr, typeId, bimType);
                    ed.WriteMessage($"\n[ACUSTIQ_ASSIGN_STRUCTURE] Nuovo Tipo '{uniqueName}' creato.");
                }
                else
                {
                    ed.WriteMessage($"\n[ACUSTIQ_ASSIGN_STRUCTURE] Riuso Tipo esistente per StructureId={structureId}.");
                }

                var assigned = TryAssignBimType(tr, oid, typeId);
                if (assigned == null)
                {
                    ed.WriteMessage($"\n[ACUSTIQ_ASSIGN_STRUCTURE] Handle {hexHandle}: non è un muro né un solaio EvroTec valido — Tipo creato/trovato ma non assegnato.");
                    // Committing here keeps a type created in this iteration even though it was
                    // not assigned.
                    tr.Commit();
                    continue;
                }
                tr.Commit();
                ed.WriteMessage($"\n[ACUSTIQ_ASSIGN_STRUCTURE] Handle {hexHandle} → StructureId {structureId}: assegnato.");
                count++;
            }
        }
        // The total counts walls and floors together, one per successful handle.
        ed.WriteMessage($"\n[ACUSTIQ_ASSIGN_STRUCTURE] Completato — {count} muri assegnati.");
    }

    /// <summary>Cerca un Tipo BIM il cui Acustico.StructureId corrisponde (case-insensitive) a quello richiesto.</summary>
    private static ObjectId FindTypeByStructureId(Transaction tr, Database db, string structureId)
    {
        // Every registered type is loaded in turn, so the cost grows with the number of types, and
        // the first match in registry order wins.
        foreach (var (oid, _, _) in BimTypeRegistry.GetAll(tr, db))
        {
            var bimType = BimTypeRegistry.Load(tr, oid);
            if (bimType != null
                && bimType.Properties.TryGetValue("Acustico.StructureId", out var v)
                && string.Equals(v.TextValue, structureId, StringComparison.OrdinalIgnoreCase))
                return oid;
        }
        return ObjectId.Null;
    }

    /// <summary>
    /// Crea (o riusa se già esiste) un BimType di test e ve lo assegna a muri/solai.
    /// Due modalità: "Tutti" assegna a TUTTI i muri/solai del disegno senza chiedere handle
    /// (ripopola tutto in automatico in un colpo); "Handle" ciclo manuale per handle singoli.
    /// </summary>
    [CommandMethod("ACUSTIQ_TEST_ASSIGN")]
    public static void TestAssignAcusticType()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc is null) return;
        var db = doc.Database;
        var ed = doc.Editor;

        var modeOpts = new PromptKeywordOptions("\nModalità assegnazione: ") { AllowNone = true };
        modeOpts.AppendKeywordsToMessage = true;
        modeOpts.Keywords.Add("Tutti");
        modeOpts.Keywords.Add("Handle");
        modeOpts.Keywords.Default = "Handle";
        var modeRes = ed.GetKeywords(modeOpts);
        // Cancelling the keyword prompt ends the command without changing anything; an empty Enter
        // is expected to pick the default "Handle".
        if (modeRes.Status != PromptStatus.OK) return;

        // Any result other than "Tutti" falls through to the handle loop.
        if (string.Equals(modeRes.StringResult, "Tutti", StringComparison.OrdinalIgnoreCase))
        {
            AssignToAllWalls(doc, db, ed);
            return;
        }

        AssignByHandleLoop(doc, db, ed);
    }

    /// <summary>
    /// Ripopolamento massivo: scorre tutte le entità del modelspace e assegna a ogni Wall
    /// e Floor il Tipo di test — senza chiedere alcun handle all'utente.
    /// Riusa o crea il Tipo di test una sola volta (stesso nome/Acustico.StructureId della
    /// modalità Handle), così la chiamata è idempotente.
    /// </summary>
    private static void AssignToAllWalls(Document doc, Database db, Editor ed)
    {
        int wallCount = 0, floorCount = 0, skipped = 0;
        ObjectId testTypeId = ObjectId.Null;

        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // Model space is opened only for reading because the repositories write to the
            // entities, not to the block record.
            var ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            // The test type is found by name here, not by StructureId, so a type with the same
            // name but another StructureId is reused as it is.
            testTypeId = BimTypeRegistry.GetAll(tr, db)
                .Where(t => string.Equals(t.Name, TEST_TYPE_NAME, StringComparison.OrdinalIgnoreCase))
                .Select(t => t.Id)
                .FirstOrDefault();
            // Creating the type once before the loop means every element in this run gets the same
            // type, and a repeat run reuses it.
            if (testTypeId.IsNull)
            {
                testTypeId = BimTypeRegistry.Create(tr, db, TEST_TYPE_NAME,
                    "Creato da ACUSTIQ_TEST_ASSIGN — solo per test, da sostituire con Tipi reali");
                var bimType = BimTypeRegistry.Load(tr, testTypeId)!;
                bimType.Properties["Acustico.StructureId"] = new BimPropertyValue
                {
                    Kind = BimPropertyKind.Text,
                    TextValue = TEST_STRUCTURE_ID
                };
                BimTypeRegistry.Save(tr, testTypeId, bimType);
                ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Tipo '{TEST_TYPE_NAME}' creato.");
            }

            // Only model-space entities are visited; entities in paper space or inside block
            // definitions are never assigned.
            foreach (ObjectId oid in ms)
            {
                try
                {
                    // A failure on one entity is counted and reported, and the loop goes on, so
                    // one unreadable entity does not stop the whole drawing from being assigned.
                    var assigned = TryAssignBimType(tr, oid, testTypeId);
                    if (assigned == "Wall") wallCount++;
                    else if (assigned == "Floor") floorCount++;
                    else skipped++;
                }
                catch (global::System.Exception ex)
                {
                    skipped++;
                    ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Entità {oid.Handle}: saltata ({ex.Message}).");
                }
            }

            // The single commit covers the type creation and every assignment in this run
            // together.
            tr.Commit();
        }

        // The skipped count includes every model-space entity that is neither wall nor floor, so
        // it is normally much larger than the assigned counts.
        ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Completato — {wallCount} muri + {floorCount} solai " +
            $"assegnati a '{TEST_TYPE_NAME}', {skipped} entità saltate (non pertinenti o non leggibili).");
    }

    private static void AssignByHandleLoop(Document doc, Database db, Editor ed)
    {
        ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Assegna il Tipo di test '{TEST_TYPE_NAME}' " +
            $"(Acustico.StructureId={TEST_STRUCTURE_ID}) a uno o più muri/solai.");
        ed.WriteMessage("\nInserisci handle esadecimale (es. 28E o 420), Invio vuoto per terminare.");

        int count = 0;
        while (true)
        {
            var handlePrompt = new PromptStringOptions("\nHandle elemento (vuoto per terminare): ")
            {
                AllowSpaces = false
            };
            var handleResult = ed.GetString(handlePrompt);
            if (handleResult.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(handleResult.StringResult))
                break;

            var hexHandle = handleResult.StringResult.Trim();

            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                ObjectId oid;
                try
                {
                    // Parsed the same way as in ACUSTIQ_ASSIGN_STRUCTURE: base-16, with invalid or
                    // overflowing input caught below.
                    var handleValue = Convert.ToInt64(hexHandle, 16);
                    oid = db.GetObjectId(false, new Handle(handleValue), 0);
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Handle '{hexHandle}' non valido: {ex.Message}");
                    tr.Commit();
                    continue;
                }

                // Trova (o crea) un Tipo di test riutilizzabile.
                ObjectId testTypeId = BimTypeRegistry.GetAll(tr, db)
                    .Where(t => string.Equals(t.Name, TEST_TYPE_NAME, StringComparison.OrdinalIgnoreCase))
                    .Select(t => t.Id)
                    .FirstOrDefault();

                if (testTypeId.IsNull)
                {
                    testTypeId = BimTypeRegistry.Create(tr, db, TEST_TYPE_NAME,
                        "Creato da ACUSTIQ_TEST_ASSIGN — solo per test, da sostituire con Tipi reali");
                    var bimType = BimTypeRegistry.Load(tr, testTypeId)!;
                    bimType.Properties["Acustico.StructureId"] = new BimPropertyValue
                    {
                        Kind = BimPropertyKind.Text,
                        TextValue = TEST_STRUCTURE_ID
                    };
                    BimTypeRegistry.Save(tr, testTypeId, bimType);
                    ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Tipo '{TEST_TYPE_NAME}' creato.");
                }

                // If this is not a wall or floor, the commit below still keeps a test type created
                // in this iteration.
                var assigned = TryAssignBimType(tr, oid, testTypeId);
                if (assigned == null)
                {
                    ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Handle {hexHandle}: non è un muro né un solaio EvroTec valido — saltato.");
                    tr.Commit();
                    continue;
                }

                tr.Commit();
                ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Handle {hexHandle} ({assigned}): assegnato.");
                count++;
            }
        }

        // Only successful assignments are counted; invalid handles and other entity kinds are left
        // out of the total.
        ed.WriteMessage($"\n[ACUSTIQ_TEST_ASSIGN] Completato — {count} elementi assegnati a '{TEST_TYPE_NAME}'.");
    }
}
