/*
 * Opens the raster image by its id inside a document-locked transaction and moves its origin
 * through `parametri.Applica`. It passes both axis vectors through `RuotaScala`, so they are
 * rotated and scaled but never translated, and writes the result back as a new `Orientation`.
 * After the commit it refreshes the screen and reuses `CadImageInserter.ZoomSu` to frame the moved
 * raster.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GallaTra.Core.Models;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GallaTra.Autocad.Services;

// Applica al raster inserito in AutoCAD una trasformazione di Helmert: l'origine
// dell'immagine viene trasformata con i parametri, mentre i versori dei suoi assi
// vengono ruotati (rotazione antioraria positiva) e moltiplicati per il fattore di scala.
public static class CadImageOrienter
{
    public static bool Applica(ObjectId imageId, ParametriHelmert parametri)
    {
        Document document = Application.DocumentManager.MdiActiveDocument;
        // With no active document or a null id the drawing is left untouched and the caller gets
        // false.
        if (document == null || imageId.IsNull)
        {
            return false;
        }

        Extents3d estensione;
        using (AnRiconfPromptMng.LockIfNeeded(document))
        using (Transaction transaction = document.Database.TransactionManager.StartTransaction())
        {
            RasterImage rasterImage = (RasterImage)transaction.GetObject(imageId, OpenMode.ForWrite);

            // The axis vectors carry the image's full width and height in drawing units, so
            // rotating and scaling them resizes the raster as a whole.
            CoordinateSystem3d corrente = rasterImage.Orientation;

            (double origineX, double origineY) = parametri.Applica(corrente.Origin.X, corrente.Origin.Y);

            (double xX, double xY) = RuotaScala(corrente.Xaxis, parametri);
            (double yX, double yY) = RuotaScala(corrente.Yaxis, parametri);

            rasterImage.Orientation = new CoordinateSystem3d(
                new Point3d(origineX, origineY, 0.0),
                new Vector3d(xX, xY, 0.0),
                new Vector3d(yX, yY, 0.0));

            // The extents are read before the commit so the zoom can use them after the
            // transaction is disposed.
            estensione = rasterImage.GeometricExtents;
            transaction.Commit();
        }

        document.Editor.UpdateScreen();
        CadImageInserter.ZoomSu(document.Editor, estensione);
        return true;
    }

    /// <summary>
    /// Example: v = (10, 0), rotation π/2, scale 2 gives cos 0 and sin 1, so x = 2·(0 − 0) = 0 and
    /// y = 2·(10 + 0) = 20; the Z component is dropped.
    /// </summary>
    private static (double X, double Y) RuotaScala(Vector3d v, ParametriHelmert p)
    {
        double cos = Math.Cos(p.RotazioneRadianti);
        double sin = Math.Sin(p.RotazioneRadianti);
        double x = p.Scala * (v.X * cos - v.Y * sin);
        double y = p.Scala * (v.X * sin + v.Y * cos);
        return (x, y);
    }
}
