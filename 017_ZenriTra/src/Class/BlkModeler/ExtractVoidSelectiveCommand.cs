using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;


namespace ZenriTra.Class.BlkModeler
{
    // Classe che contiene tutti i parametri necessari per l'estrazione degli elementi dal blocco selezionato
    public class ExtractVoidParams
    {
        // ID del blocco selezionato dall'utente
        public ObjectId BlockRefId { get; set; }
    }

    // Classe che gestisce il comando principale e la logica di estrazione degli elementi dei blocchi su layer speciali
    public class ExtractVoidEntitiesCommand
    {
        // Nome del layer da cui estrarre gli elementi (case-insensitive)
        private const string VoidLayerName = "_void";



        // Comando singolo di AutoCAD che cloni tutte le geometrie su "_void" dentro il blocco selezionato.
        [CommandMethod("PBM_EXTRACTVOID")]
        public void ExtractVoidEntitiesCmd()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;

            PromptEntityOptions peo = new PromptEntityOptions("\nSeleziona il blocco (BlockReference): ");
            peo.SetRejectMessage("\nL'oggetto selezionato non è un inserimento di blocco.");
            peo.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            ExtractVoidParams p = new ExtractVoidParams
            {
                BlockRefId = per.ObjectId
            };

            // The count returned drives the message: zero covers a missing layer, a block with
            // nothing on the layer, and a selection that is not a block reference.
            int copied = ExecuteExtractVoidEntities(doc, p);
            ed.WriteMessage(
                copied > 0
                    ? $"\n{copied} entità clonate sul layer \"{VoidLayerName}\"."
                    : "\nNessuna entità trovata sul layer \"_void\" nel blocco selezionato."
            );

            // Focus goes back to the drawing window so the next input reaches the editor.
            doc.Window.Focus();
        }

        // Metodo utilizzato per estrarre tutti gli elementi dal layer VoidLayerName all'interno del blocco selezionato e clonarli nello spazio corrente sul layer VoidLayerName.
        public static int ExecuteExtractVoidEntities(Document doc, ExtractVoidParams p)
        {
            Database db = doc.Database;
            int copiedCount = 0;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Ottieni il BlockReference selezionato
                BlockReference br = tr.GetObject(p.BlockRefId, OpenMode.ForRead) as BlockReference;
                // An erased or non-block object yields null here; the early return disposes the
                // transaction without committing, so nothing is changed.
                if (br == null) return 0;

                // Apri la definizione di blocco come BlockTableRecord
                BlockTableRecord btr =
                    (BlockTableRecord)tr.GetObject(br.BlockTableRecord, OpenMode.ForRead);

                // Carica la LayerTable corrente
                LayerTable lt =
                    (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                // Verifica case-insensitive se il layer VoidLayerName esiste
                ObjectId voidLayerId = FindLayerCaseInsensitive(tr, lt, VoidLayerName);
                // The layer is matched ignoring case, so "_VOID" or "_Void" count as the same
                // layer.
                if (voidLayerId.IsNull)
                {
                    // Nessun layer "_void" trovato nel disegno, niente da fare
                    return 0;
                }

                // Raccoglie gli ID di tutti gli elementi nella block definition
                var allObjectIds = new List<ObjectId>();
                // The IDs are gathered first and the entities opened afterwards; only entities
                // directly in the definition are checked, and nested block contents are not
                // examined.
                foreach (ObjectId id in btr)
                {
                    allObjectIds.Add(id);
                }

                // Filtra solo quelli che cadono sul layer VoidLayerName (case-insensitive)
                var filtered = new List<Entity>();
                foreach (ObjectId oidElem in allObjectIds)
                {
                    Entity ent = (Entity)tr.GetObject(oidElem, OpenMode.ForRead);
                    // The comparison is by layer ID, so an entity only matches when its layer is
                    // the same record that the case-insensitive search returned.
                    if (ent.LayerId == voidLayerId)
                    {
                        filtered.Add(ent);
                    }
                }
                if (filtered.Count == 0)
                {
                    tr.Commit();
                    return 0;
                }

                // Prima di clonare, assicurati che esista un layer chiamato VoidLayerName
                ObjectId currentLayerId = EnsureLayerExists(tr, db, VoidLayerName);

                // Prepara lo spazio corrente (modello o paperspace) per l'append
                BlockTableRecord currentSpace =
                    (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

                // Clona e applica BlockTransform
                foreach (Entity srcEnt in filtered)
                {
                    // Clona l'entità
                    Entity cloned = (Entity)srcEnt.Clone();

                    // Applica la trasformazione 3D del blocco (posizione, scala, rotazione)
                    cloned.TransformBy(br.BlockTransform);

                    // Imposta il layer su VoidLayerName
                    cloned.LayerId = currentLayerId;

                    // Appendi e aggiungi come DBObject appena creato
                    currentSpace.AppendEntity(cloned);
                    // The source definition is opened only for read and is never changed; running
                    // the command twice gives two sets of copies.
                    tr.AddNewlyCreatedDBObject(cloned, true);

                    copiedCount++;
                }

                tr.Commit();
            }

            return copiedCount;
        }

        // Assicura che esista un LayerTableRecord con name
        // Se esiste già, restituisce il suo ObjectId. Altrimenti lo crea e restituisce.
        private static ObjectId EnsureLayerExists(Transaction tr, Database db, string layerName)
        {
            // The search ignores case and the new layer is added only when no match exists, so a
            // duplicate name differing only in case is never created.
            LayerTable lt =
                (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

            // Cerca prima case-insensitive se già esiste
            ObjectId existingId = FindLayerCaseInsensitive(tr, lt, layerName);
            if (!existingId.IsNull)
            {

                return existingId;
            }

            // altrimenti creiamo e aggiorniamo in write mode
            lt.UpgradeOpen();
            LayerTableRecord newLt = new LayerTableRecord
            {
                Name = layerName // Imposta il nome per il nuovo layer
            };
            ObjectId newId = lt.Add(newLt);
            tr.AddNewlyCreatedDBObject(newLt, true);

            return newId;
        }

        // Metodo per cercare dentro una LayerTable (passata) un layer che abbia lo stesso name
        // usando StringComparison.OrdinalIgnoreCase per comparazione case-insensitive.
        private static ObjectId FindLayerCaseInsensitive(Transaction tr, LayerTable lt, string name)
        {
            // This is a linear scan over every layer that opens each record; it returns the first
            // match, or ObjectId.Null when nothing matches or the table is empty.
            foreach (ObjectId oid in lt)
            {
                LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(oid, OpenMode.ForRead);
                if (string.Equals(ltr.Name, name, StringComparison.OrdinalIgnoreCase))
                    return oid;
            }
            return ObjectId.Null;
        }


    }
}
