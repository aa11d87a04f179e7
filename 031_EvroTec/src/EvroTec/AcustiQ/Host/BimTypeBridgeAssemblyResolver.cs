using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Data;
using EvroTec.Modules.Compute;

namespace EvroTec.AcustiQ.Host;

/// <summary>
/// Adapter esplicito: risolve un elemento BIM che porta un TypeId verso un
/// AcousticStructureId, tramite AcousticPropertyBridge. Non risolve la stratigrafia,
/// quindi una struttura così identificata resta comunque non utilizzabile finché
/// non si aggiunge un resolver di stratigrafia.
/// </summary>
public static class BimTypeBridgeAssemblyResolver
{
    /// <returns>
    /// L'AcousticStructureId (es. "LEG-C-Rw46") se l'elemento BIM ha un TypeId
    /// riconosciuto dalla mappa esistente di AcousticPropertyBridge, altrimenti null.
    /// </returns>
    public static string? Resolve(string elementHandle, Database db, BimElementType elemType = BimElementType.Wall)
    {
        // The string is parsed as hexadecimal, and a non-hex string makes Convert throw rather
        // than return null.
        var handle = new Handle(Convert.ToInt64(elementHandle, 16));
        // A handle that is not in this database gives null, the same as an element with no TypeId.
        if (!db.TryGetObjectId(handle, out ObjectId id)) return null;

        // The transaction is disposed on return, so whatever the bridge reads through tr has to be
        // used before leaving this block.
        using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            return EvroTec.Core.BIM.Data.AcousticPropertyBridge.TryGetAcousticStructureId(tr, id, elemType);
        }
    }
}
