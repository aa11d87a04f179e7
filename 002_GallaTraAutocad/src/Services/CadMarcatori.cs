using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GallaTra.Autocad.Services;

// Parte comune dei marcatori circolari con etichetta (punti di controllo, di appoggio, picchetti):
// a ogni ridisegno le entità dei layer dedicati vengono cancellate e ridisegnate dall'elenco.
internal static class CadMarcatori
{
    /// <summary>
    /// Ridisegna i marcatori: un cerchio (polilinea chiusa a due archi, di larghezza
    /// <paramref name="larghezzaBordo"/>) sul layer dei cerchi e un testo sul layer delle etichette.
    /// Restituisce, per id, gli ObjectId di cerchio ed etichetta; vuoto senza disegno attivo.
    /// </summary>
    public static IReadOnlyDictionary<string, (ObjectId Cerchio, ObjectId Etichetta)> Ridisegna(
        string layerCerchi,
        string layerEtichette,
        short colore,
        IReadOnlyList<(string Id, double X, double Y, string Testo)> marcatori,
        double raggio,
        double larghezzaBordo)
    {
        var disegnati = new Dictionary<string, (ObjectId Cerchio, ObjectId Etichetta)>();
        Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null)
        {
            return disegnati;
        }

        Database db = doc.Database;
        using (AnRiconfPromptMng.LockIfNeeded(doc))
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            AssicuraLayer(db, tr, layerCerchi, colore, marcatori.Count > 0);
            AssicuraLayer(db, tr, layerEtichette, colore, marcatori.Count > 0);

            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            foreach (ObjectId id in ms)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is Entity ent && (ent.Layer == layerCerchi || ent.Layer == layerEtichette))
                {
                    ent.UpgradeOpen();
                    ent.Erase();
                }
            }

            if (raggio > 0)
            {
                foreach (var (id, x, y, testo) in marcatori)
                {
                    var cerchio = new Polyline { Layer = layerCerchi, Closed = true, ConstantWidth = larghezzaBordo };
                    cerchio.AddVertexAt(0, new Point2d(x - raggio, y), 1.0, 0, 0);
                    cerchio.AddVertexAt(1, new Point2d(x + raggio, y), 1.0, 0, 0);
                    ObjectId idCerchio = ms.AppendEntity(cerchio);
                    tr.AddNewlyCreatedDBObject(cerchio, true);

                    var etichetta = new DBText
                    {
                        Layer = layerEtichette,
                        Position = new Point3d(x + raggio * 1.2, y + raggio * 1.2, 0),
                        Height = raggio,
                        TextString = testo,
                    };
                    ObjectId idEtichetta = ms.AppendEntity(etichetta);
                    tr.AddNewlyCreatedDBObject(etichetta, true);

                    disegnati[id] = (idCerchio, idEtichetta);
                }
            }

            tr.Commit();
        }

        doc.Editor.UpdateScreen();
        return disegnati;
    }

    /// <summary>Centro attuale di un marcatore (anche se spostato dall'utente); false se non leggibile.</summary>
    public static bool LeggiCentro(ObjectId id, out double x, out double y)
    {
        x = 0;
        y = 0;
        Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null || id.IsNull || id.IsErased)
        {
            return false;
        }

        try
        {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                switch (tr.GetObject(id, OpenMode.ForRead))
                {
                    case Circle c:
                        x = c.Center.X;
                        y = c.Center.Y;
                        return true;
                    case Polyline pl when pl.NumberOfVertices >= 2:
                        // I due vertici sono gli estremi di un diametro.
                        Point2d a = pl.GetPoint2dAt(0), b = pl.GetPoint2dAt(1);
                        x = (a.X + b.X) / 2;
                        y = (a.Y + b.Y) / 2;
                        return true;
                    default:
                        return false;
                }
            }
        }
        catch
        {
            return false;
        }
    }

    /// <summary>Congela i layer dati (il layer corrente non si può congelare e viene lasciato).</summary>
    public static void CongelaLayer(params string[] layers)
    {
        Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null)
        {
            return;
        }

        Database db = doc.Database;
        using (AnRiconfPromptMng.LockIfNeeded(doc))
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            foreach (string nome in layers)
            {
                if (!lt.Has(nome) || lt[nome] == db.Clayer)
                {
                    continue;
                }
                var ltr = (LayerTableRecord)tr.GetObject(lt[nome], OpenMode.ForWrite);
                ltr.IsFrozen = true;
            }
            tr.Commit();
        }

        doc.Editor.UpdateScreen();
    }

    /// <summary>Crea il layer se manca; se ci sono marcatori da disegnare lo scongela.</summary>
    internal static void AssicuraLayer(Database db, Transaction tr, string nome, short colore, bool scongela)
    {
        LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        if (lt.Has(nome))
        {
            if (scongela)
            {
                var esistente = (LayerTableRecord)tr.GetObject(lt[nome], OpenMode.ForRead);
                if (esistente.IsFrozen)
                {
                    esistente.UpgradeOpen();
                    esistente.IsFrozen = false;
                }
            }
            return;
        }

        lt.UpgradeOpen();
        var ltr = new LayerTableRecord { Name = nome, Color = Color.FromColorIndex(ColorMethod.ByAci, colore) };
        lt.Add(ltr);
        tr.AddNewlyCreatedDBObject(ltr, true);
    }
}
