using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using GallaTra.Data.Importers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GallaTra.Autocad.Services;

// Inserisce o riapre l'immagine raster scelta dall'utente nel model space di AutoCAD,
// senza mai farne una copia: viene solo associata al file originale tramite il suo
// RasterImageDef.
public static class CadImageInserter
{
    // Crea gli oggetti RasterImageDef / RasterImage riusando quelli già presenti nel file
    // DWG quando la stessa immagine è già stata inserita in precedenza.
    public static ObjectId? Inserisci(string imagePath, Point3d insertionPoint, double scaleX = 1.0, double scaleY = 1.0)
    {
        // Blank, empty or whitespace-only paths are rejected before any document or database is
        // touched.
        if (string.IsNullOrWhiteSpace(imagePath))
        {
            throw new ArgumentException("Il percorso dell'immagine non può essere vuoto.", nameof(imagePath));
        }

        // Checking existence here gives a clear error; RasterImageDef.Load on a missing file would
        // fail later, inside the open transaction.
        if (!File.Exists(imagePath))
        {
            throw new FileNotFoundException("Il file immagine non è stato trovato: " + imagePath);
        }

        // Unlike the georeferenced variant, this path does not check for a null active document.
        Document document = Application.DocumentManager.MdiActiveDocument;
        Database database = document.Database;
        ObjectId entityId = ObjectId.Null;

        using (AnRiconfPromptMng.LockIfNeeded(document))
        using (Transaction transaction = database.TransactionManager.StartTransaction())
        {
            // The image dictionary exists only after the first raster is added to the drawing, so
            // it is created on demand.
            ObjectId imageDictionaryId = RasterImageDef.GetImageDictionary(database);
            DBDictionary imageDictionary;
            if (imageDictionaryId.IsNull)
            {
                imageDictionaryId = RasterImageDef.CreateImageDictionary(database);
                imageDictionary = transaction.GetObject(imageDictionaryId, OpenMode.ForWrite) as DBDictionary;
            }
            else
            {
                imageDictionary = transaction.GetObject(imageDictionaryId, OpenMode.ForWrite) as DBDictionary;
            }

            // The key is the file name; an image with the same name from a different folder gets
            // its own key, so each definition keeps its own source path.
            string dictionaryKey = ChiaveDizionario(transaction, imageDictionary, imagePath);
            ObjectId imageDefId;
            RasterImageDef imageDef;
            // Reusing the existing definition avoids a duplicate key in the dictionary; SetAt with
            // an existing key would replace the earlier entry.
            if (imageDictionary.Contains(dictionaryKey))
            {
                imageDefId = imageDictionary.GetAt(dictionaryKey);
                imageDef = transaction.GetObject(imageDefId, OpenMode.ForWrite) as RasterImageDef;
            }
            else
            {
                imageDef = new RasterImageDef
                {
                    SourceFileName = imagePath
                };
                // Load reads the file so that Size gives the pixel dimensions used below for the
                // axis vectors.
                imageDef.Load();
                imageDefId = imageDictionary.SetAt(dictionaryKey, imageDef);
                // The definition must be registered with the transaction, otherwise it would not
                // be committed along with the dictionary.
                transaction.AddNewlyCreatedDBObject(imageDef, true);
            }

            using (RasterImage rasterImage = new RasterImage())
            {
                rasterImage.ImageDefId = imageDefId;

                // Dimensioni in pixel moltiplicate per i fattori di scala, con assi allineati
                // a quelli del disegno a partire dal punto di inserimento.
                Vector2d dimensioni = imageDef.Size;
                // Each axis vector's length is the full width or height of the image in drawing
                // units; for example, 2000 px at scale 0.5 gives a 1000-unit X axis.
                double larghezza = dimensioni.X * scaleX;
                double altezza = dimensioni.Y * scaleY;
                Vector3d asseX = new Vector3d(larghezza, 0.0, 0.0);
                Vector3d asseY = new Vector3d(0.0, altezza, 0.0);
                rasterImage.Orientation = new CoordinateSystem3d(insertionPoint, asseX, asseY);

                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord modelSpace = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // The entity must be in model space and known to the transaction before
                // AssociateRasterDef, which links the image to an object that is already in the
                // database.
                entityId = modelSpace.AppendEntity(rasterImage);
                transaction.AddNewlyCreatedDBObject(rasterImage, true);

                // Reactors keep the image and its definition in step, for example when the
                // definition is reloaded or removed.
                RasterImage.EnableReactors(true);
                rasterImage.AssociateRasterDef(imageDef);
            }

            // Without a commit, disposing the transaction rolls back the definition and the image.
            // The returned id would then refer to nothing.
            transaction.Commit();
        }

        return entityId;
    }

    // Inserisce l'immagine nel model space dell'AutoCAD corrente usando la georeferenziazione del
    // World File associato, invece del fattore di scala manuale. Se non è presente alcun world file
    // leggibile, ricade sull'inserimento nell'origine con scala unitaria (comportamento di Inserisci).
    // Il parametro out indica se la georeferenziazione è andata a buon fine.
    public static ObjectId? InserisciAutoGeoreferenziata(string imagePath, out bool georeferenziata)
    {
        // Set before any early return, so callers see false both for the fallback insert and for a
        // missing document.
        georeferenziata = false;

        string nomePgw = WorldFileReader.TrovaPercorso(imagePath);
        // Leggi is called only when a world file path was found; a null from either step selects
        // the fallback.
        ParametriWorldFile parametri = nomePgw != null ? WorldFileReader.Leggi(nomePgw) : null;

        if (parametri == null)
        {
            // Nessun world file trovato o file non leggibile: usa fattore di scala unitario
            // nell'origine.
            return Inserisci(imagePath, Point3d.Origin, 1.0, 1.0);
        }

        // The null check comes after the fallback branch, so the fallback still goes through
        // Inserisci.
        Document document = Application.DocumentManager.MdiActiveDocument;
        if (document == null)
        {
            return null;
        }

        Database database = document.Database;
        ObjectId entityId = ObjectId.Null;
        Extents3d estensione;
        using (AnRiconfPromptMng.LockIfNeeded(document))
        using (Transaction transaction = database.TransactionManager.StartTransaction())
        {
            ObjectId imageDictionaryId = RasterImageDef.GetImageDictionary(database);
            DBDictionary imageDictionary = imageDictionaryId.IsNull
                ? (DBDictionary)transaction.GetObject(RasterImageDef.CreateImageDictionary(database), OpenMode.ForWrite)
                : (DBDictionary)transaction.GetObject(imageDictionaryId, OpenMode.ForWrite);

            string dictionaryKey = ChiaveDizionario(transaction, imageDictionary, imagePath);
            ObjectId imageDefId;
            RasterImageDef imageDef;
            if (imageDictionary.Contains(dictionaryKey))
            {
                imageDefId = imageDictionary.GetAt(dictionaryKey);
                imageDef = (RasterImageDef)transaction.GetObject(imageDefId, OpenMode.ForWrite);
            }
            else
            {
                imageDef = new RasterImageDef { SourceFileName = imagePath };
                imageDef.Load();
                imageDefId = imageDictionary.SetAt(dictionaryKey, imageDef);
                transaction.AddNewlyCreatedDBObject(imageDef, true);
            }

            (double originX, double originY, double xVectX, double xVectY, double yVectX, double yVectY) =
                parametri.CalcolaOrigineEVersori(imageDef.Size.X, imageDef.Size.Y);

            CoordinateSystem3d orientation = new CoordinateSystem3d(
                new Point3d(originX, originY, 0.0),
                new Vector3d(xVectX, xVectY, 0.0),
                new Vector3d(yVectX, yVectY, 0.0));

            // This RasterImage is not disposed explicitly; once added to the transaction, the
            // transaction owns it.
            RasterImage rasterImage = new RasterImage
            {
                ImageDefId = imageDefId,
                Orientation = orientation,
            };

            BlockTable blockTable = (BlockTable)transaction.GetObject(database.BlockTableId, OpenMode.ForRead);
            BlockTableRecord modelSpace = (BlockTableRecord)transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            entityId = modelSpace.AppendEntity(rasterImage);
            transaction.AddNewlyCreatedDBObject(rasterImage, true);
            RasterImage.EnableReactors(true);
            rasterImage.AssociateRasterDef(imageDef);

            // The extents are read inside the transaction, while the entity is still open, for use
            // in the zoom after the commit.
            estensione = rasterImage.GeometricExtents;
            transaction.Commit();
        }

        // The zoom runs after the commit and the lock scope, so the view is set on data that has
        // already been saved.
        document.Editor.UpdateScreen();
        ZoomSu(document.Editor, estensione);
        georeferenziata = true;
        return entityId;
    }

    // Chiave del dizionario immagini: il nome del file, con un suffisso se la stessa chiave
    // appartiene già a un'immagine con un percorso diverso.
    private static string ChiaveDizionario(Transaction transaction, DBDictionary imageDictionary, string imagePath)
    {
        string dictionaryKey = Path.GetFileName(imagePath);
        int suffisso = 1;
        while (imageDictionary.Contains(dictionaryKey)
            && !string.Equals(((RasterImageDef)transaction.GetObject(imageDictionary.GetAt(dictionaryKey), OpenMode.ForRead)).SourceFileName, imagePath, StringComparison.OrdinalIgnoreCase))
        {
            dictionaryKey = Path.GetFileNameWithoutExtension(imagePath) + "_" + suffisso++ + Path.GetExtension(imagePath);
        }

        return dictionaryKey;
    }

    // Restituisce l'estensione geometrica (bounding box 3D) di un'entità nel file aperto,
    // oppure null se l'id non è valido o la lettura fallisce.
    public static Extents3d? OttieniEstensione(ObjectId entityId)
    {
        // Returns null both for a missing document and for a null id, which callers cannot tell
        // apart.
        Document document = Application.DocumentManager.MdiActiveDocument;
        if (document == null || entityId.IsNull)
        {
            return null;
        }

        // Any failure, such as an erased entity, a non-Entity object or missing extents, is turned
        // into null.
        try
        {
            // The transaction is never committed; it is only a read, so the implicit abort changes
            // nothing.
            using (Transaction tr = document.Database.TransactionManager.StartTransaction())
            {
                Entity entity = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                return entity.GeometricExtents;
            }
        }
        catch
        {
            return null;
        }
    }

    // Risolve un ObjectId da un handle esadecimale.
    public static ObjectId? RisolviDaHandle(string handleEsadecimale)
    {
        Document document = Application.DocumentManager.MdiActiveDocument;
        if (document == null)
        {
            return null;
        }

        try
        {
            // L'handle esadecimale non ha prefisso (es. "F045"): si converte in numerico.
            long chiaveHandle = Convert.ToInt64(handleEsadecimale, 16);
            // Erased ids are treated like missing ones, so an entity deleted in the drawing is not
            // handed back.
            Handle handle = new Handle(chiaveHandle);
            if (document.Database.TryGetObjectId(handle, out ObjectId id) && !id.IsErased)
            {
                return id;
            }
        }
        catch
        {
            // Formato illeggibile o id stantio: il chiamante riceve null.
        }

        return null;
    }

    // Cancella l'entità indicata dal model space e fa un refresh della vista.
    public static void Rimuovi(ObjectId id)
    {
        // An id that is already erased is skipped; a second Erase on an erased object would throw.
        if (id.IsNull || id.IsErased)
        {
            return;
        }

        Document document = Application.DocumentManager.MdiActiveDocument;
        if (document == null)
        {
            return;
        }

        using (AnRiconfPromptMng.LockIfNeeded(document))
        using (Transaction transaction = document.Database.TransactionManager.StartTransaction())
        {
            Entity entity = (Entity)transaction.GetObject(id, OpenMode.ForWrite);
            entity.Erase();
            transaction.Commit();
        }

        document.Editor.UpdateScreen();
    }

    // Zoom alle coordinate indicate con larghezza finestra margine.
    public static void ZoomSuPunto(double x, double y, double margine)
    {
        Document document = Application.DocumentManager.MdiActiveDocument;
        if (document == null)
        {
            return;
        }

        // The margin is applied on each side, so the view spans 2×margine before ZoomSu adds its
        // extra 10%.
        Extents3d estensione = new Extents3d(
            new Point3d(x - margine, y - margine, 0),
            new Point3d(x + margine, y + margine, 0));
        ZoomSu(document.Editor, estensione);
    }

    // Imposta la vista corrente sull'estensione data, con un margine del 10%.
    // Condiviso con CadImageOrienter, che usa lo stesso zoom dopo ogni trasformazione:
    // centrando sull'estensione dell'entità (non sulla sua origine) la vista incornicia il raster
    // anche dopo una rotazione o dopo uno spostamento fuori vista.
    internal static void ZoomSu(Editor editor, Extents3d estensione)
    {
        using (ViewTableRecord viewTableRecord = editor.GetCurrentView())
        {
            // Clamp anti-degenerazione: linee orizzontali/verticali hanno un bbox con
            // larghezza/altezza = 0, e una vista con Width o Height a 0 non è valida.
            double larghezza = Math.Max(estensione.MaxPoint.X - estensione.MinPoint.X, 1e-6);
            double altezza = Math.Max(estensione.MaxPoint.Y - estensione.MinPoint.Y, 1e-6);

            // The factor 1.1 leaves about 5% of space on each side; for example, a 1000-wide
            // extent gives a 1100-wide view.
            viewTableRecord.Width = larghezza * 1.1;
            viewTableRecord.Height = altezza * 1.1;
            viewTableRecord.CenterPoint = new Point2d(
                (estensione.MinPoint.X + estensione.MaxPoint.X) / 2,
                (estensione.MinPoint.Y + estensione.MaxPoint.Y) / 2);
            editor.SetCurrentView(viewTableRecord);
        }
    }
}
