using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;

// The host stand-in keeps one session (documents, typed input) for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GallaTra.Autocad.Tests;

/// <summary>A fresh drawing in the host stand-in, and what its model space holds.</summary>
internal static class Disegno
{
    public static Document Nuovo(string input = "")
    {
        CommandHost.Reset();
        CommandHost.Input = new StringReader(input);
        CommandHost.Output = new StringWriter();
        return Application.DocumentManager.MdiActiveDocument;
    }

    public static Document Corrente => Application.DocumentManager.MdiActiveDocument;

    public static List<Entity> Entita(string? layer = null)
    {
        Database db = Corrente.Database;
        using Transaction tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead))
            .Where(e => !e.IsErased && (layer == null || e.Layer == layer)).ToList();
    }

    public static LayerTableRecord Layer(string nome)
    {
        Database db = Corrente.Database;
        using Transaction tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        return (LayerTableRecord)tr.GetObject(lt[nome], OpenMode.ForRead);
    }

    public static T Apri<T>(ObjectId id) where T : DBObject => (T)id.Open(OpenMode.ForRead);
}
