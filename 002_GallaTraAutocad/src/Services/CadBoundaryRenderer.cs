using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GallaTra.Autocad.Services;

// Disegna il confine ripristinato come polilinea sul suo layer; il disegno precedente viene sostituito.
public static class CadBoundaryRenderer
{
    private const string LayerConfine = "AN-RICONF-CONFINE-RIPRISTINATO";
    private const short Colore = 1; // rosso

    public static void DisegnaConfine(IReadOnlyList<(double x, double y)> vertici)
    {
        Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null || vertici.Count < 2)
        {
            return;
        }

        Database db = doc.Database;
        using (AnRiconfPromptMng.LockIfNeeded(doc))
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            CadMarcatori.AssicuraLayer(db, tr, LayerConfine, Colore, true);

            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            foreach (ObjectId id in ms)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is Entity ent && ent.Layer == LayerConfine)
                {
                    ent.UpgradeOpen();
                    ent.Erase();
                }
            }

            var confine = new Polyline { Layer = LayerConfine };
            for (int i = 0; i < vertici.Count; i++)
            {
                confine.AddVertexAt(i, new Point2d(vertici[i].x, vertici[i].y), 0, 0, 0);
            }
            ms.AppendEntity(confine);
            tr.AddNewlyCreatedDBObject(confine, true);
            tr.Commit();
        }

        doc.Editor.UpdateScreen();
    }
}
