using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM;

public static partial class LayerSyncMonitor
{
    /// <summary>
    /// Porta in primo piano, nell'ordine di disegno dello spazio modello, le entità del layer dato,
    /// così il livello attivo resta sopra gli altri. Nessun effetto se il layer è vuoto.
    /// </summary>
    internal static void ApplyDrawOrder(Database db, string layerName)
    {
        if (db == null || string.IsNullOrEmpty(layerName)) return;

        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

        var ids = new ObjectIdCollection();
        foreach (ObjectId id in ms)
        {
            if (tr.GetObject(id, OpenMode.ForRead) is Entity ent
                && string.Equals(ent.Layer, layerName, StringComparison.OrdinalIgnoreCase))
                ids.Add(id);
        }

        if (ids.Count > 0 && !ms.DrawOrderTableId.IsNull)
        {
            var dot = (DrawOrderTable)tr.GetObject(ms.DrawOrderTableId, OpenMode.ForWrite);
            dot.MoveToTop(ids);
        }
        tr.Commit();
    }
}
