using System.Drawing.Imaging;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GallaTra.Core.Workflow;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Bitmap = System.Drawing.Bitmap;
using Brushes = System.Drawing.Brushes;
using Graphics = System.Drawing.Graphics;
using Pen = System.Drawing.Pen;
using PointF = System.Drawing.PointF;

namespace GallaTra.Autocad.Services;

// Estratto del disegno per la relazione tecnica: le entità visibili del model space che cadono
// nell'inquadramento del rilievo, disegnate su un'immagine PNG temporanea (a carico del chiamante
// cancellarla dopo l'uso).
public static class CadEsportatoreImmagine
{
    private const int LatoMaggiorePixel = 1600;

    /// <summary>
    /// Prova a esportare l'estratto: restituisce il percorso dell'immagine, oppure null con il motivo
    /// per cui la relazione sarà senza estratto.
    /// </summary>
    public static (string? PercorsoImmagine, string? Avviso) ProvaEsportareEstrattoRilievo(RiconfinamentoWizardEngine engine)
    {
        var estensione = engine.EstensioneRilievo();
        if (estensione is null)
        {
            return (null, "estratto di disegno non inserito: il caso non ha punti da inquadrare");
        }

        Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null)
        {
            return (null, "estratto di disegno non inserito: nessun disegno AutoCAD attivo");
        }

        try
        {
            var (minX, minY, maxX, maxY) = estensione.Value;
            double scala = LatoMaggiorePixel / Math.Max(maxX - minX, maxY - minY);
            int larghezza = Math.Max(1, (int)Math.Ceiling((maxX - minX) * scala));
            int altezza = Math.Max(1, (int)Math.Ceiling((maxY - minY) * scala));
            PointF P(Point3d p) => new((float)((p.X - minX) * scala), (float)((maxY - p.Y) * scala));

            string percorso = Path.Combine(Path.GetTempPath(), "GallaTra_estratto_" + Guid.NewGuid().ToString("N") + ".png");
            using (var bmp = new Bitmap(larghezza, altezza))
            using (Graphics g = Graphics.FromImage(bmp))
            using (var penna = new Pen(System.Drawing.Color.Black, 2))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10f))
            {
                g.Clear(System.Drawing.Color.White);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                Database db = doc.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                    foreach (ObjectId id in ms)
                    {
                        if (tr.GetObject(id, OpenMode.ForRead) is not Entity ent || !LayerVisibile(tr, lt, ent.Layer))
                        {
                            continue;
                        }

                        switch (ent)
                        {
                            case Line l:
                                g.DrawLine(penna, P(l.StartPoint), P(l.EndPoint));
                                break;
                            case Curve c:
                                // Curve generiche (polilinee, cerchi, archi) campionate sul parametro.
                                const int campioni = 64;
                                var punti = Enumerable.Range(0, campioni + 1)
                                    .Select(i => P(c.GetPointAtParameter(c.StartParam + (c.EndParam - c.StartParam) * i / campioni)))
                                    .ToArray();
                                g.DrawLines(penna, punti);
                                break;
                            case DBPoint pt:
                                PointF q = P(pt.Position);
                                g.FillEllipse(Brushes.Black, q.X - 2, q.Y - 2, 4, 4);
                                break;
                            case DBText t:
                                g.DrawString(t.TextString, font, Brushes.Black, P(t.Position));
                                break;
                        }
                    }
                }

                bmp.Save(percorso, ImageFormat.Png);
            }

            return (percorso, null);
        }
        catch (System.Exception ex)
        {
            return (null, "estratto di disegno non inserito: " + ex.Message);
        }
    }

    private static bool LayerVisibile(Transaction tr, LayerTable lt, string nome)
    {
        if (!lt.Has(nome))
        {
            return true;
        }
        var ltr = (LayerTableRecord)tr.GetObject(lt[nome], OpenMode.ForRead);
        return !ltr.IsFrozen && !ltr.IsOff;
    }
}
