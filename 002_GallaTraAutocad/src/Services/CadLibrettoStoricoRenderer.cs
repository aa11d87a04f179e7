/*
 * Runs as one transaction under the document lock. It makes sure both layers exist, erases every
 * model-space entity on them, then draws a marker for each point while recording its position by
 * id. Next it adds a line for each boundary segment whose two ids both resolve to a recorded
 * position. An empty point list returns before anything changes, so a previous drawing stays in
 * place.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GallaTra.Autocad.Services;

// Disegna nel DWG corrente la rappresentazione leggibile di un libretto storico: marker
// per ogni punto (punto + cerchio + label con id alla NE) e segmenti di confine.
// A ogni disegno le entità già presenti sui layer dedicati vengono cancellate.
public static partial class CadLibrettoStoricoRenderer
{
    /// <summary>
    /// These names are also what `CancellaEntitaSuLayer` matches, so anything placed on these
    /// layers, even by hand, is erased on the next draw.
    /// </summary>
    private const string LayerPunti = "AN-RICONF-LIBRETTO-PUNTI";
    private const string LayerConfine = "AN-RICONF-LIBRETTO-CONFINE";
    private const short ColorePunti = 6; // magenta

    public static void Disegna(
        IReadOnlyList<PuntoStorico> punti,
        IReadOnlyList<SegmentoStorico> segmentiConfine)
    {
        Document doc = Application.DocumentManager.MdiActiveDocument;
        // `segmentiConfine` is only iterated later, so an empty list just produces markers without
        // lines.
        if (doc == null || punti.Count == 0)
        {
            return;
        }

        Database db = doc.Database;
        using (AnRiconfPromptMng.LockIfNeeded(doc))
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            AssicuraLayer(db, tr, LayerPunti, ColorePunti);
            // ACI 7 is the boundary layer's own color, while each line sets an explicit color from
            // its segment.
            AssicuraLayer(db, tr, LayerConfine, 7);
            CancellaEntitaSuLayer(db, tr, LayerPunti);
            CancellaEntitaSuLayer(db, tr, LayerConfine);

            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                bt[BlockTableRecord.ModelSpace],
                OpenMode.ForWrite);

            // With duplicate ids the last point's position wins for segments, but every duplicate
            // still gets its own marker.
            Dictionary<string, Point3d> posizioni = new();
            // Every marker uses this fixed radius of one drawing unit, which also sets the label
            // offset and height.
            double raggio = 1.0;

            foreach (PuntoStorico p in punti)
            {
                // A point with no Z is drawn at elevation 0.
                Point3d pos = new(p.X, p.Y, p.Z ?? 0.0);
                posizioni[p.Id] = pos;
                DisegnaMarcatore(btr, tr, p.Id, pos, raggio);
            }

            foreach (SegmentoStorico seg in segmentiConfine)
            {
                // Segments naming an id missing from the point list are skipped silently rather
                // than raising an error.
                if (!posizioni.TryGetValue(seg.DaId, out Point3d da)
                    || !posizioni.TryGetValue(seg.AId, out Point3d a))
                {
                    continue;
                }

                Line line = new(da, a)
                {
                    Layer = LayerConfine,
                    Color = ColoreAci(seg.Colore),
                    Linetype = AssicuraLinetype(db, tr, seg.Stile),
                };
                btr.AppendEntity(line);
                tr.AddNewlyCreatedDBObject(line, true);
            }

            tr.Commit();
        }

        doc.Editor.UpdateScreen();
    }

    // Rosso e verde come tali, altrimenti bianco.
    private static Color ColoreAci(ColoreSegmentoStorico colore) => colore switch
    {
        ColoreSegmentoStorico.Rosso => Color.FromColorIndex(ColorMethod.ByAci, 1),
        ColoreSegmentoStorico.Verde => Color.FromColorIndex(ColorMethod.ByAci, 3),
        _ => Color.FromColorIndex(ColorMethod.ByAci, 7),
    };

    /// <summary>
    /// Returns 1% of the diagonal of the points' XY bounding box, but never less than 0.3. For
    /// example, points at (0,0) and (300,400) give a diagonal of 500 and a radius of 5. With fewer
    /// than two points it returns 1.
    /// </summary>
    private static double StimaRaggio(IReadOnlyList<PuntoStorico> punti)
    {
        if (punti.Count < 2)
        {
            return 1;
        }

        double minX = punti.Min(p => p.X);
        double maxX = punti.Max(p => p.X);
        double minY = punti.Min(p => p.Y);
        double maxY = punti.Max(p => p.Y);
        double diag = Math.Sqrt((maxX - minX) * (maxX - minX) + (maxY - minY) * (maxY - minY));
        return Math.Max(diag * 0.01, 0.3);
    }

    private static void DisegnaMarcatore(
        BlockTableRecord btr,
        Transaction tr,
        string id,
        Point3d posizione,
        double raggio)
    {
        DBPoint punto = new(posizione) { Layer = LayerPunti };
        btr.AppendEntity(punto);
        tr.AddNewlyCreatedDBObject(punto, true);

        Circle cerchio = new(posizione, Vector3d.ZAxis, raggio)
        {
            Layer = LayerPunti,
        };
        btr.AppendEntity(cerchio);
        tr.AddNewlyCreatedDBObject(cerchio, true);

        // With radius 1 the label sits at +(1.2, 1.2) from the point, toward the northeast, and is
        // 0.8 units high. The 1e-6 floor keeps the text height from reaching zero.
        DBText label = new()
        {
            Position = posizione + new Vector3d(raggio * 1.2, raggio * 1.2, 0),
            TextString = id,
            Height = Math.Max(raggio * 0.8, 0.000001),
            Layer = LayerPunti,
        };
        btr.AppendEntity(label);
        tr.AddNewlyCreatedDBObject(label, true);
    }

    private static void CancellaEntitaSuLayer(Database db, Transaction tr, string layer)
    {
        LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        if (!lt.Has(layer))
        {
            return;
        }

        BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

        // Only model space is scanned, so entities on these layers inside blocks or paper-space
        // layouts are not erased.
        foreach (ObjectId id in btr)
        {
            // The layer name is compared with `!=`, an exact ordinal match on the stored name.
            if (tr.GetObject(id, OpenMode.ForRead) is not Entity ent || ent.Layer != layer)
            {
                continue;
            }

            // The entity was opened for read, so it must be upgraded before `Erase` can modify it.
            ent.UpgradeOpen();
            ent.Erase();
        }
    }

    /// <summary>
    /// Creates the layer only when it is missing, so an existing layer keeps whatever color it
    /// already has.
    /// </summary>
    private static void AssicuraLayer(Database db, Transaction tr, string nome, short colorIndex)
    {
        LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        if (lt.Has(nome))
        {
            return;
        }

        // The layer table was opened for read and must be upgraded before `Add` can insert the new
        // record.
        lt.UpgradeOpen();
        LayerTableRecord newLayer = new()
        {
            Name = nome,
            Color = Color.FromColorIndex(ColorMethod.ByAci, colorIndex),
        };
        lt.Add(newLayer);
        tr.AddNewlyCreatedDBObject(newLayer, true);
    }
}
