/*
 * Places a raster file into model space as a RasterImage entity sized in drawing units. All three
 * public entry points follow the same sequence inside one transaction: get or create the image
 * dictionary, pick a free entry name, create and load a RasterImageDef, work out the world width
 * and height, build the orientation from the insertion point, make sure the layer exists through
 * EnsureLayer, then append the image and associate it with its definition. The interactive variant
 * prompts for width and point, draws a matching closed polyline border and zooms. The other two
 * take everything as arguments and do no document locking of their own.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace IxriVo.Tools;

public static class CadImageInserter
{
    /// <summary>
    /// Inserisce il rendering come RasterImage con dimensioni CORRETTE.
    /// 
    /// LA FORMULA É SEMPLICISSIMA:
    ///   Larghezza in unità disegno = dimensioni_in_pixel x imgScale
    /// 
    /// imgScale = larghezza_desiderata_in_unità / larghezza_in_pixel
    /// </summary>
    public static void InsertRasterImage(
        string imagePath,
        double defaultWidth,
        double scaleFactor,
        string imageName)
    {
        // Prompts and the database both come from the focused document; without one there is
        // nothing to prompt on, so the call throws instead of returning quietly.
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null)
            throw new InvalidOperationException("Nessun documento attivo.");

        var db = doc.Database;
        var ed = doc.Editor;

        // DIAGNOSTICA COMPLETA
        ed.WriteMessage("\n[IxriVo] ═══════════════════════════════════════");
        // These messages only echo the inputs to the command line; nothing below reads them back.
        ed.WriteMessage($"\n[IxriVo] INSUNITS = {db.Insunits}");
        ed.WriteMessage($"\n[IxriVo] BBox mesh = {defaultWidth:F2} unità modello");
        ed.WriteMessage($"\n[IxriVo] ScaleFactor = {scaleFactor:F6}");

        // ── INPUT LARGHEZZA ─────────────────────────────────────────
        var optW = new PromptDoubleOptions(
            $"\nLarghezza immagine in unità disegno <{defaultWidth:F2}>: ")
        {
            DefaultValue = defaultWidth,
            AllowNegative = false,
            AllowZero = false,
            AllowNone = true
        };

        PromptDoubleResult resW = ed.GetDouble(optW);

        // OK takes the typed value; None (Enter on an empty prompt, allowed by AllowNone) falls
        // back to defaultWidth; any other status, such as Cancel, ends the command with the
        // drawing unchanged.
        double chosenWidthInUnits;
        if (resW.Status == PromptStatus.OK)
            chosenWidthInUnits = resW.Value;
        else if (resW.Status == PromptStatus.None)
            chosenWidthInUnits = defaultWidth;
        else return;

        // AllowZero and AllowNegative only restrict typed input, so a zero or tiny defaultWidth
        // accepted through Enter is caught here before it can give a zero scale.
        if (chosenWidthInUnits < 0.000001)
        {
            ed.WriteMessage("\n[IxriVo] Larghezza non valida.");
            return;
        }

        // ── PUNTO DI INSERIMENTO ─────────────────────────────────────
        PromptPointResult pr = ed.GetPoint("\nPunto di inserimento: ");
        // Cancelling here also leaves the drawing untouched, because no lock or transaction has
        // been opened yet.
        if (pr.Status != PromptStatus.OK) return;
        Point3d insertPt = pr.Value;

        // ── INSERIMENTO CON RASTERIMAGE ──────────────────────────────
        using (DocumentLock dlk = doc.LockDocument())
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            // If any step inside throws, the catch aborts the transaction, so the definition,
            // image and border made so far are rolled back together and only the message is shown.
            try
            {
                // Dizionario
                ObjectId imgDictId = RasterImageDef.GetImageDictionary(db);
                // The image dictionary is created on first use and reused by later calls.
                if (imgDictId.IsNull)
                    imgDictId = RasterImageDef.CreateImageDictionary(db);

                DBDictionary imgDict = (DBDictionary)tr.GetObject(
                    imgDictId, OpenMode.ForWrite);

                string uniqueName = imageName;
                int suffix = 1;
                // Entry names must be unique in the dictionary. With 'Render' and 'Render_1'
                // already taken, the loop tries 'Render_1', then 'Render_2', and stops there.
                while (imgDict.Contains(uniqueName))
                    uniqueName = $"{imageName}_{suffix++}";

                RasterImageDef imgDef = new RasterImageDef
                {
                    SourceFileName = imagePath,
                    ActiveFileName = imagePath
                };
                // Load reads the file so that Size below holds the real pixel dimensions the scale
                // is computed from.
                imgDef.Load();

                // SetAt stores the definition under the chosen name and returns the id that the
                // entity links to through ImageDefId.
                ObjectId defId = imgDict.SetAt(uniqueName, imgDef);
                tr.AddNewlyCreatedDBObject(imgDef, true);

                // ════════════════════════════════════════════════════
                // FORMULA:  scala = larghezza_desiderata / pixel_larghezza
                // ════════════════════════════════════════════════════
                Vector2d pixelSize = imgDef.Size;
                double pxW = pixelSize.X;
                double pxH = pixelSize.Y;

                // Keeps the division below finite when the definition reports a width under one
                // pixel.
                if (pxW < 1) pxW = 1;

                // Example: a 2000 x 1000 pixel render asked to be 10 units wide gives imgScale
                // 0.005 and finalH 5, so the aspect ratio is kept.
                double imgScale = chosenWidthInUnits / pxW;
                double finalH = pxH * imgScale;

                ed.WriteMessage($"\n[IxriVo] Pixel: {pxW:F0} x {pxH:F0}");
                ed.WriteMessage($"\n[IxriVo] imgScale = {chosenWidthInUnits:F4} / {pxW:F0} = {imgScale:F8}");
                ed.WriteMessage($"\n[IxriVo] Dimensione finale: {chosenWidthInUnits:F2} x {finalH:F2} unità disegno");

                // Inserisce
                BlockTableRecord modelSpace = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                // The vectors carry the full world width and height, not unit directions: U spans
                // the bottom edge and V the left edge from insertPt, the lower-left corner, which
                // is the same rectangle the border traces.
                Vector3d uVec = new Vector3d(chosenWidthInUnits, 0, 0);
                Vector3d vVec = new Vector3d(0, finalH, 0);
                CoordinateSystem3d orientation = new CoordinateSystem3d(insertPt, uVec, vVec);

                // Assicura che il layer AT_IMAGES esista
                EnsureLayer(db, tr, "AT_IMAGES");

                RasterImage rasterImg = new RasterImage
                {
                    ImageDefId = defId,
                    Orientation = orientation,
                    ShowImage = true,
                    Layer = "AT_IMAGES"
                };

                // The entity is appended and registered with the transaction before
                // AssociateRasterDef links it to imgDef; all three insert methods use this order.
                modelSpace.AppendEntity(rasterImg);
                tr.AddNewlyCreatedDBObject(rasterImg, true);

                RasterImage.EnableReactors(true);
                rasterImg.AssociateRasterDef(imgDef);

                // The four vertices run counter-clockwise from insertPt through the width and
                // finalH corners, and Closed adds the last edge back to the start.
                Polyline border = new Polyline();
                border.AddVertexAt(0, new Point2d(insertPt.X, insertPt.Y), 0, 0, 0);
                border.AddVertexAt(1, new Point2d(insertPt.X + chosenWidthInUnits, insertPt.Y), 0, 0, 0);
                border.AddVertexAt(2, new Point2d(insertPt.X + chosenWidthInUnits, insertPt.Y + finalH), 0, 0, 0);
                border.AddVertexAt(3, new Point2d(insertPt.X, insertPt.Y + finalH), 0, 0, 0);
                border.Closed = true;
                border.Layer = "AT_IMAGES";
                border.ColorIndex = 8;
                modelSpace.AppendEntity(border);
                tr.AddNewlyCreatedDBObject(border, true);

                // Commit happens before the zoom so the new entities are already in the drawing
                // when its extents are measured.
                tr.Commit();
                ed.WriteMessage($"\n[IxriVo] ✓ '{uniqueName}' inserita: " +
                    $"{chosenWidthInUnits:F2} x {finalH:F2}");

                // ZOOM ESTENTI — così vedi subito l'immagine
                try
                {
                    // The zoom is only for display. Its failure is swallowed so that it can't
                    // reach the outer catch and report an error for an insertion that has already
                    // been committed.
                    ed.Command("_.ZOOM", "_E");
                }
                catch { }
            }
            catch (System.Exception ex)
            {
                tr.Abort();
                ed.WriteMessage($"\n[IxriVo] ERRORE: {ex.Message}");
            }
        }
    }
    // ╔═══════════════════════════════════════════════════════════════╗
    // ║  PROGRAMMATIC INSERTION                                       ║
    // ║  Silent: no prompts, no zoom, just RasterImage.               ║
    // ║  Self-managed transaction (commits on success).               ║
    // ╚═══════════════════════════════════════════════════════════════╝

    /// <summary>
    /// Inserisce una RasterImage in modo silenzioso (senza dialog utente).
    /// Richiede che la DocumentLock sia gia' attiva sul documento chiamante.
    /// Gestisce autonomamente la Transaction; esegue Commit a fine successo.
    /// </summary>
    /// <param name="db">Database target.</param>
    /// <param name="imagePath">Path assoluto al PNG sul disco.</param>
    /// <param name="insertPt">Punto di inserimento (angolo in basso a sinistra).</param>
    /// <param name="imgScale">Scala PNG-px -> world-units (converte dimensione PNG in unita' disegno).</param>
    /// <param name="imageName">Nome univoco per il RasterImageDef nel dictionary delle immagini.</param>
    /// <param name="layer">Layer target (default AT_IMAGES).</param>
    /// <returns>ObjectId della RasterImage inserita.</returns>
    public static ObjectId InsertRasterImageSilent(
        Database db,
        string imagePath,
        Point3d insertPt,
        double imgScale,
        string imageName,
        string layer = "AT_IMAGES")
    {
        using Transaction tr = db.TransactionManager.StartTransaction();

        // ── 1. Ottieni / crea il dictionary delle immagini ──
        ObjectId imgDictId = RasterImageDef.GetImageDictionary(db);
        if (imgDictId.IsNull)
            imgDictId = RasterImageDef.CreateImageDictionary(db);

        DBDictionary imgDict = (DBDictionary)tr.GetObject(
            imgDictId, OpenMode.ForWrite);

        // ── 2. Trova un nome univoco nel dictionary ──
        string uniqueName = imageName;
        int suffix = 1;
        while (imgDict.Contains(uniqueName))
            uniqueName = $"{imageName}_{suffix++}";

        // ── 3. Crea la RasterImageDef + carica pixel ──
        var imgDef = new RasterImageDef
        {
            SourceFileName = imagePath,
            ActiveFileName = imagePath
        };
        imgDef.Load();

        ObjectId defId = imgDict.SetAt(uniqueName, imgDef);
        tr.AddNewlyCreatedDBObject(imgDef, true);

        // ── 4. Calcola dimensioni world per la RasterImage ──
        Vector2d pixelSize = imgDef.Size;
        // Here the size is pixels times the given scale: a 1920 x 1080 image at imgScale 0.01
        // becomes 19.2 x 10.8 units.
        double rasterWorldW = pixelSize.X * imgScale;
        double rasterWorldH = pixelSize.Y * imgScale;

        // ── 5. Crea la RasterImage entity ──
        var modelSpace = (BlockTableRecord)tr.GetObject(
            SymbolUtilityServices.GetBlockModelSpaceId(db),
            OpenMode.ForWrite);

        Vector3d uVec = new Vector3d(rasterWorldW, 0, 0);
        Vector3d vVec = new Vector3d(0, rasterWorldH, 0);
        CoordinateSystem3d orientation =
            new CoordinateSystem3d(insertPt, uVec, vVec);

        EnsureLayer(db, tr, layer);

        var rasterImg = new RasterImage
        {
            ImageDefId = defId,
            Orientation = orientation,
            ShowImage = true,
            Layer = layer
        };

        modelSpace.AppendEntity(rasterImg);
        tr.AddNewlyCreatedDBObject(rasterImg, true);

        RasterImage.EnableReactors(true);
        rasterImg.AssociateRasterDef(imgDef);

        // The id is read while the transaction is still open and is what the caller gets back
        // after Commit.
        ObjectId result = rasterImg.ObjectId;

        // If any earlier step throws, Commit is skipped and disposing the transaction at the end
        // of its using scope rolls everything back.
        tr.Commit();
        return result;
    }

    /// <summary>
    /// Come InsertRasterImageSilent ma con world dims custom.
    /// Usato quando la mesh va mappata 1:1 (es. top view),
    /// dove width e height world sono diversi (prospettiva / rapporto d'aspetto).
    /// </summary>
    public static void InsertRasterImageDirect(
        Database db,
        string imagePath,
        Point3d insertPt,
        double imgScale,
        double worldWidth,
        double worldHeight,
        string imageName)
    {
        using Transaction tr = db.TransactionManager.StartTransaction();

        ObjectId imgDictId = RasterImageDef.GetImageDictionary(db);
        if (imgDictId.IsNull)
            imgDictId = RasterImageDef.CreateImageDictionary(db);

        DBDictionary imgDict = (DBDictionary)tr.GetObject(
            imgDictId, OpenMode.ForWrite);

        string uniqueName = imageName;
        int suffix = 1;
        while (imgDict.Contains(uniqueName))
            uniqueName = $"{imageName}_{suffix++}";

        var imgDef = new RasterImageDef
        {
            SourceFileName = imagePath,
            ActiveFileName = imagePath
        };
        imgDef.Load();

        ObjectId defId = imgDict.SetAt(uniqueName, imgDef);
        tr.AddNewlyCreatedDBObject(imgDef, true);

        var modelSpace = (BlockTableRecord)tr.GetObject(
            SymbolUtilityServices.GetBlockModelSpaceId(db),
            OpenMode.ForWrite);

        // Width and height come straight from the arguments rather than from the pixel size, so
        // the image fills exactly that rectangle even when its pixel aspect ratio differs.
        Vector3d uVec = new Vector3d(worldWidth, 0, 0);
        Vector3d vVec = new Vector3d(0, worldHeight, 0);
        CoordinateSystem3d orientation =
            new CoordinateSystem3d(insertPt, uVec, vVec);

        EnsureLayer(db, tr, "AT_IMAGES");

        // Only this variant sets ImageTransparency, so transparent pixels in the file let the
        // geometry underneath show through.
        var rasterImg = new RasterImage
        {
            ImageDefId = defId,
            Orientation = orientation,
            ShowImage = true,
            ImageTransparency = true,
            Layer = "AT_IMAGES"
        };

        modelSpace.AppendEntity(rasterImg);
        tr.AddNewlyCreatedDBObject(rasterImg, true);

        RasterImage.EnableReactors(true);
        rasterImg.AssociateRasterDef(imgDef);

        tr.Commit();
    }

    /// <summary>
    /// Adds a layer with default properties only when the table lacks it. The table is upgraded to
    /// write only in that case, and the new record joins the caller's transaction, so it rolls back
    /// with the rest.
    /// </summary>
    private static void EnsureLayer(Database db, Transaction tr, string layerName)
    {
        LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        if (lt.Has(layerName)) return;

        lt.UpgradeOpen();
        var ltr = new LayerTableRecord { Name = layerName };
        lt.Add(ltr);
        tr.AddNewlyCreatedDBObject(ltr, true);
    }
}
