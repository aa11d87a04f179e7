/*
 * Implements the BIM_SOLID_TAG_LIST command. It prints to the command line every 3D solid in model
 * space that has a tag loaded by SolidTagRepository.Load, showing its handle, layer, IFC type,
 * level and optional description. It then prints how many solids were scanned and how many were
 * tagged. The command method only passes the active document to the static ExecuteSolidTagList, so
 * other code can also call it with a document of its own.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM;

/// <summary>
/// BIM_SOLID_TAG_LIST
/// Scansiona tutti i solidi del modello corrente e stampa
/// la lista degli Smart Solid Tag (SolidTag).
/// </summary>
public class BimSolidTagListCommand
{
    [CommandMethod("BIM_SOLID_TAG_LIST")]
    public void CmdSolidTagList()
    {
        ExecuteSolidTagList(Application.DocumentManager.MdiActiveDocument);
    }

    public static void ExecuteSolidTagList(Document doc)
    {
        // With no active document the command ends without printing anything, not even the banner.
        if (doc == null) return;

        Database  db = doc.Database;
        Editor    ed = doc.Editor;

        ed.WriteMessage("\n\n══════════════════════════════════════════");
        ed.WriteMessage("\n  EvroTec — BIM Solid Tag List");
        ed.WriteMessage("\n══════════════════════════════════════════");

        int tagged  = 0;
        int scanned = 0;

        // The open/close transaction is used only for reading and nothing is committed, so the
        // drawing is left unchanged.
        using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            BlockTable       bt  = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

            foreach (ObjectId id in btr)
            {
                // Check non distruttivo: verifica la classe senza aprire l'oggetto
                if (!id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d))))
                    continue;

                // This count is taken before loading, so a solid that is untagged or fails to load
                // counts as scanned but not as tagged.
                scanned++;

                try
                {
                    var solid = (Solid3d)tr.GetObject(id, OpenMode.ForRead);
                    var tag   = SolidTagRepository.Load(tr, solid);
                    if (tag == null) continue;

                    tagged++;
                    ed.WriteMessage($"\n  [{id.Handle}]");
                    ed.WriteMessage($"\n    Layer      : {solid.Layer}");
                    ed.WriteMessage($"\n    Tipo IFC   : {tag.IfcType}");
                    ed.WriteMessage($"\n    Piano      : {tag.Level}");

                    // The description line is optional and is left out when the description is
                    // empty; the other fields are printed even when empty.
                    if (!string.IsNullOrEmpty(tag.Description))
                        ed.WriteMessage($"\n    Descrizione: {tag.Description}");
                }
                catch
                {
                    // Oggetto non caricabile — skip silenzioso per non rompere il report
                }
            }
        }

        ed.WriteMessage($"\n\n  Solidi scansionati : {scanned}");
        ed.WriteMessage($"\n  Solidi taggati     : {tagged}");
        ed.WriteMessage("\n══════════════════════════════════════════\n");
    }
}
