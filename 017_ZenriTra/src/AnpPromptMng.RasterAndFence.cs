/*
 * Inserts raster images into the model space of the active drawing and selects entities by fence,
 * window or the whole drawing. Image insertion finds or creates a RasterImageDef in the drawing's
 * image dictionary, then builds a RasterImage whose orientation axes carry its size and rotation.
 * It appends the image to model space and associates it with the definition. AttachRasterImage and
 * InsertRasterImage lock the document and run their own transaction, while InsertRasterImageEx
 * works inside a transaction the caller already has open on the document. The fence helpers either
 * test bounding boxes through the shared AnpTransactionMng transaction or ask the Editor for a
 * fence selection filtered by layer and entity type, and several helpers first clear the implied
 * selection.
 */
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

using LicUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.Runtime;


using Autodesk.AutoCAD.ApplicationServices.Core;



using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.LayerManager;



namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        //Posizione dell'immagine rispetto al punto di inserimento
        public enum AnImageStyle { normal, centered }

        /// <summary>
        /// Attach a raster image reference to AutoCAD.
        /// </summary>
        /// <param name="csFilename">Image file name to attach to AutoCAD.</param>
        /// <param name="cPlotPoint">Raster image insertion point.</param>
        /// <param name="csLayer">Raster layer name.</param>
        /// <param name="nImagId">New raster image ID.</param>
        /// <param name="dResolution">Resolution in mm of image (if dResolution = 0; image resolution).</param>
        /// <returns>If Status = AnpCommon.Status.InvalidInput, file not found or invalid. Else result status.</returns>
        public static AnpCommon.Status AttachRasterImage(string csFilename, Point3d cPlotPoint, string csLayer, out ObjectId nImagId, double dResolution = 0.0)
        {
            // Stays ObjectId.Null on every failure path, so callers can test it as well as the
            // returned status.
            nImagId = ObjectId.Null;

            try
            {
                // A null, empty or missing file name is reported as InvalidInput before any lock
                // or transaction is taken.
                if (string.IsNullOrEmpty(csFilename) || !File.Exists(csFilename))
                    return AnpCommon.Status.InvalidInput;

                Document cDoc = Program.AnpDocument.ActiveDocument;
                // Everything below runs under the document lock, which is released only after the
                // transaction has been committed or disposed.
                using (cDoc.LockDocument())
                {

                    Database cMyDB = cDoc.Database;
                    Editor cEditor = cDoc.Editor;

                    // On an exception the transaction is disposed without Commit, so neither a new
                    // definition nor the image stays in the drawing, and the catch returns Error.
                    using (Transaction cTrSl = cMyDB.TransactionManager.StartTransaction())
                    {
                        // Definitions are keyed by the bare file name, e.g. "C:\maps\site.png"
                        // becomes "site", so a file with the same base name in another folder
                        // reuses the first definition found.
                        string csDefName = Path.GetFileNameWithoutExtension(csFilename);
                        RasterImageDef cImageDef;
                        bool bNewDefFlag = false;
                        ObjectId nImageDefId;

                        // The image dictionary is created on first use in a drawing that has none
                        // yet.
                        ObjectId nImageDictIdTmp = RasterImageDef.GetImageDictionary(cMyDB);
                        if (nImageDictIdTmp.IsNull)
                        {
                            nImageDictIdTmp = RasterImageDef.CreateImageDictionary(cMyDB);
                        }

                        // Opened only for read here and upgraded only when a new definition must
                        // be stored.
                        DBDictionary cImageDic = cTrSl.GetObject(nImageDictIdTmp, OpenMode.ForRead) as DBDictionary;

                        if (cImageDic.Contains(csDefName))
                        {
                            nImageDefId = cImageDic.GetAt(csDefName);
                            // The existing definition is reused and opened for write so that it
                            // can be associated with the new image below.
                            cImageDef = cTrSl.GetObject(nImageDefId, OpenMode.ForWrite) as RasterImageDef;
                        }
                        else
                        {
                            RasterImageDef cImageDefTmp = new RasterImageDef();
                            cImageDefTmp.SourceFileName = csFilename;
                            // Load reads the image file, so the definition's resolution is
                            // available for sizing the image.
                            cImageDefTmp.Load();
                            // SetAt needs the dictionary open for write, hence the upgrade just
                            // before it.
                            cImageDic.UpgradeOpen();
                            nImageDefId = cImageDic.SetAt(csDefName, cImageDefTmp);
                            // Registering with the transaction ties the definition's fate to
                            // Commit: it is kept on commit and discarded if the transaction is
                            // disposed without one.
                            cTrSl.AddNewlyCreatedDBObject(cImageDefTmp, true);
                            cImageDef = cImageDefTmp;
                            // Marks the definition as created in this call; only such a definition
                            // is disposed after association.
                            bNewDefFlag = true;
                        }

                        using (BlockTable cBlockTable = cTrSl.GetObject(cMyDB.BlockTableId, OpenMode.ForRead) as BlockTable)
                        {
                            using (BlockTableRecord cBtr = cTrSl.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                            {
                                using (RasterImage cImage = new RasterImage())
                                {
                                    cImage.ImageDefId = nImageDefId;

                                    // A null or empty layer name leaves the image on its default
                                    // layer.
                                    if (!string.IsNullOrEmpty(csLayer))
                                    {
                                        cImage.Layer = csLayer;
                                    }

                                    // Show the image
                                    cImage.ShowImage = true;

                                    Vector3d xAxis, yAxis;

                                    // Sizes are computed in millimetres, so for drawings in
                                    // English units they are divided by 25.4 to give inches.
                                    // Example: 2000 pixels at 0.5 mm per pixel is 1000 mm, giving
                                    // an x axis about 39.37 units long in an English drawing and
                                    // 1000 units long in a metric one.
                                    if (cMyDB.Measurement == MeasurementValue.English)
                                    {

                                        // dResolution 0.0 means the resolution stored in the image
                                        // definition is used; any other value overrides it as
                                        // millimetres per pixel for both axes.
                                        if (dResolution == 0.0)
                                        {
                                            xAxis = new Vector3d(
                                                 cImageDef.ResolutionMMPerPixel.X * cImage.ImageWidth / 25.4,
                                                0.0,
                                                0.0
                                            );

                                            yAxis = new Vector3d(
                                                0.0,
                                                cImageDef.ResolutionMMPerPixel.Y * cImage.ImageHeight / 25.4,
                                                0.0
                                            );
                                        }
                                        else
                                        {
                                            xAxis = new Vector3d(
                                                dResolution * cImage.ImageWidth / 25.4,
                                                0.0,
                                                0.0
                                            );

                                            yAxis = new Vector3d(
                                                0.0,
                                                dResolution * cImage.ImageHeight / 25.4,
                                                0.0
                                            );
                                        }

                                    }
                                    else
                                    {
                                        // In metric drawings one millimetre of image equals one
                                        // drawing unit, so no conversion is applied.
                                        if (dResolution == 0.0)
                                        {
                                            xAxis = new Vector3d(
                                                 cImageDef.ResolutionMMPerPixel.X * cImage.ImageWidth,
                                                0.0,
                                                0.0
                                            );

                                            yAxis = new Vector3d(
                                                0.0,
                                                cImageDef.ResolutionMMPerPixel.Y * cImage.ImageHeight,
                                                0.0
                                            );
                                        }
                                        else
                                        {
                                            xAxis = new Vector3d(
                                                dResolution * cImage.ImageWidth,
                                                0.0,
                                                0.0
                                            );

                                            yAxis = new Vector3d(
                                                0.0,
                                                dResolution * cImage.ImageHeight,
                                                0.0
                                            );
                                        }
                                    }

                                    // The orientation axes are set to the size computed
                                    // above, so the image is placed at the
                                    // pixel-times-resolution size.
                                    CoordinateSystem3d cImageCoord = new CoordinateSystem3d(cPlotPoint, xAxis, yAxis);

                                    cImage.Orientation = cImageCoord;

                                    // The axes above lie along X and Y, and rotation is set to
                                    // zero, so the image is placed unrotated with its corner at
                                    // cPlotPoint.
                                    cImage.Rotation = 0.0;

                                    // The image is appended and registered with the transaction
                                    // before reactors are enabled and the definition is
                                    // associated.
                                    cBtr.AppendEntity(cImage);
                                    cTrSl.AddNewlyCreatedDBObject(cImage, true);

                                    RasterImage.EnableReactors(true);

                                    cImage.AssociateRasterDef(cImageDef);

                                    // The ObjectId exists only once the image has been appended to
                                    // model space.
                                    nImagId = cImage.ObjectId;

                                    if (bNewDefFlag)
                                    {
                                        cImageDef.Dispose();
                                    }

                                }
                            }
                        }
                        // Commit is reached only when every step above succeeded.
                        cTrSl.Commit();
                    }
                }

                return AnpCommon.Status.Ok;

            }
            catch (System.Exception)
            {
                // Any exception becomes a plain Error status; the exception itself is not passed
                // on.
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Attach a raster image reference to AutoCAD.
        /// </summary>
        /// <param name="csFileName">Image file name to attach to AutoCAD.</param>
        /// <param name="start">Raster image insertion point.</param>
        /// <param name="csLayer">Raster layer name.</param>
        /// <param name="dScaleX">X axis ratio</param>
        /// <param name="dScaleY">Y axis ratio</param>
        /// <param name="dDelta">Angle of orientation.</param>
        /// <param name="dConstraintY">Restrict Y axis to allow proportionality regarding x axis.</param>
        public static void InsertRasterImage(string csFileName, Point3d start, string csLayer, double dScaleX, double dScaleY, double dDelta, double dConstraintY = 0.0, AnImageStyle cImageStyle = AnImageStyle.normal)
        {
            // The base file name becomes the prefix of a numbered definition name chosen below.
            string csDefName = Path.GetFileNameWithoutExtension(csFileName);

            // Works on the document manager's active document and propagates any exception, since
            // there is no catch here.
            Document doc = Acad.DocumentManager.MdiActiveDocument;

            using (doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;

                // The using block disposes the transaction; if something throws before Commit, the
                // new definition and image are discarded.
                Transaction tr = doc.TransactionManager.StartTransaction();
                using (tr)
                {

                    ObjectId nImageDictId = RasterImageDef.GetImageDictionary(db);
                    // A null ObjectId has a zero old pointer, so this branch runs when the drawing
                    // has no image dictionary yet.
                    if (nImageDictId.OldIdPtr == IntPtr.Zero)
                    {
                        nImageDictId = RasterImageDef.CreateImageDictionary(db);
                    }

                    // A new definition is created on every call, even when the same file is
                    // already attached.
                    RasterImageDef imageDef = new RasterImageDef();
                    imageDef.SourceFileName = csFileName;
                    imageDef.Load();
                    bool bLoad = imageDef.IsLoaded;

                    ObjectId imageDefDictionaryID = RasterImageDef.GetImageDictionary(db);
                    DBDictionary imageDefDictionary = (DBDictionary)tr.GetObject(nImageDictId, OpenMode.ForWrite);

                    // Picks the first unused numbered name: with "site0" and "site1" already
                    // present, the definition is stored as "site2".
                    int nDict = 0;
                    string sImageDefName = csDefName + nDict.ToString();
                    while (imageDefDictionary.Contains(sImageDefName))
                    {
                        nDict++;
                        sImageDefName = csDefName + nDict.ToString();
                    }

                    ObjectId nImageDefId = imageDefDictionary.SetAt(sImageDefName, imageDef);
                    tr.AddNewlyCreatedDBObject(imageDef, true);

                    RasterImage rasterImage = new RasterImage();
                    if (!string.IsNullOrEmpty(csLayer))
                    {
                        rasterImage.Layer = csLayer;
                    }
                    rasterImage.ImageDefId = nImageDefId;
                    rasterImage.ShowImage = true;


                    // The axes a new image reports are read as the starting size; both are
                    // replaced below.
                    Vector3d vX = rasterImage.Orientation.Xaxis;
                    Vector3d vY = rasterImage.Orientation.Yaxis;


                    // With dConstraintY at zero or below, width and height are scaled
                    // independently by dScaleX and dScaleY. With a positive dConstraintY, height
                    // becomes exactly dConstraintY, and width is scaled by the same factor while
                    // the scale arguments are ignored. Example: vX.X 2, vY.Y 1, dConstraintY 5
                    // gives dConstraintX 0.2, width 2 / 0.2 = 10 and height 5, keeping the 2:1
                    // ratio.
                    double dConstraintX = 1.0;
                    double hy = vY.Y * dScaleY;
                    if (dConstraintY > 0.0)
                    {
                        hy = dConstraintY;
                        dConstraintX = vY.Y / dConstraintY;
                    }
                    double wx = vX.X * dScaleX;
                    if (dConstraintY > 0.0)
                    {
                        wx = vX.X / dConstraintX;
                    }

                    vX = new Vector3d(wx, vX.Y, vX.Z);
                    vY = new Vector3d(vY.X, hy, vY.Z);


                    // Both axes are rotated counter-clockwise by dDelta, in radians as Math.Cos
                    // and Math.Sin expect; with dDelta = π/2 the axis (10, 0) becomes about (0,
                    // 10).
                    double x1x = vX.X * Math.Cos(dDelta) - vX.Y * Math.Sin(dDelta);
                    double x1y = vX.X * Math.Sin(dDelta) + vX.Y * Math.Cos(dDelta);
                    vX = new Vector3d(x1x, x1y, vX.Z);

                    double y1x = vY.X * Math.Cos(dDelta) - vY.Y * Math.Sin(dDelta);
                    double y1y = vY.X * Math.Sin(dDelta) + vY.Y * Math.Cos(dDelta);
                    vY = new Vector3d(y1x, y1y, vY.Z);

                    //Move image to the center
                    if (cImageStyle == AnImageStyle.centered)
                    {
                        // Moves the insertion point back by half the rotated x axis's X component
                        // and half the rotated y axis's Y component, and sets Z to 0. With dDelta
                        // 0, width 10, height 5 and start (4, 4), the corner moves to (-1, 1.5),
                        // so the image is centred on the given point.
                        start = new Point3d(start.X - x1x / 2.0, start.Y - y1y / 2.0, 0.0);
                    }

                    // The origin is the image's lower-left corner, and the axis lengths carry its
                    // size and rotation.
                    rasterImage.Orientation = new CoordinateSystem3d(start, vX, vY);


                    BlockTable blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord modelSpace = (BlockTableRecord)tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    modelSpace.AppendEntity(rasterImage);
                    tr.AddNewlyCreatedDBObject(rasterImage, true);

                    RasterImage.EnableReactors(true);
                    rasterImage.AssociateRasterDef(imageDef);

                    // Commit keeps both the numbered definition and the image; without it the
                    // using block discards them.
                    tr.Commit();

                }

            }

        }


        /// <summary>
        /// Both paths are made absolute, and the base is given exactly one trailing separator
        /// before a case-insensitive prefix test. So "C:\maps" matches "C:\maps\a.png" but not
        /// "C:\maps2\a.png", and a target equal to the base folder itself returns false. Relative
        /// inputs are resolved against the process's current directory.
        /// </summary>
        public static bool IsSubfolder(string baseDir, string targetPath)
        {
            // DirectorySeparatorChar manages the character
            var basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return Path.GetFullPath(targetPath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same naming, sizing, rotation and centring rules as InsertRasterImage on the
        /// given document, but takes no lock and starts no transaction. Every object is opened and
        /// added through doc.TransactionManager, so the caller must hold the lock, have a
        /// transaction running and commit it for anything to persist.
        /// </summary>
        public static void InsertRasterImageEx(Document doc, string csFileName, Point3d start, string csLayer, double dScaleX, double dScaleY, double dDelta, double dConstraintY = 0.0, AnImageStyle cImageStyle = AnImageStyle.normal, bool bCheckOrient = true)
        {

            // A null, empty or missing file returns silently without touching the drawing.
            if (string.IsNullOrEmpty(csFileName) || !File.Exists(csFileName))
                return;

            string csDefName = Path.GetFileNameWithoutExtension(csFileName);


            Database db = doc.Database;
            Editor ed = doc.Editor;


            string sFolder;
            // The file name is rewritten only for a drawing that IsDocSaved reports as saved, and
            // only when the image lies under the drawing's folder. Other images keep the path they
            // were given.
            if (IsDocSaved())
            {
                sFolder = Path.GetDirectoryName(db.Filename);
               
                if (IsSubfolder(sFolder, csFileName))
                {
                    // Example: drawing folder "C:\job" and image "C:\job\img\a.png" give
                    // "img\a.png", which the prefix below turns into ".\img\a.png".
                    csFileName = Path.GetRelativePath(sFolder, csFileName);

                    // A "." prefix is added only when the relative path does not already begin
                    // with a dot.
                    if (!csFileName.StartsWith("."))
                    {
                        csFileName = ".\\" + csFileName;
                    }

                }
            }


            // A null ObjectId has a zero old pointer, so the dictionary is created when the
            // drawing has none.
            ObjectId nImageDictId = RasterImageDef.GetImageDictionary(db);
            if (nImageDictId.OldIdPtr == IntPtr.Zero)
            {
                nImageDictId = RasterImageDef.CreateImageDictionary(db);
            }

            // A fresh definition is created and stored under the next free numbered name, as in
            // InsertRasterImage.
            RasterImageDef imageDef = new RasterImageDef();
            imageDef.SourceFileName = csFileName;
            imageDef.Load();
            bool bLoad = imageDef.IsLoaded;

            ObjectId imageDefDictionaryID = RasterImageDef.GetImageDictionary(db);
            DBDictionary imageDefDictionary = (DBDictionary)doc.TransactionManager.GetObject(nImageDictId, OpenMode.ForWrite);

            int nDict = 0;
            string sImageDefName = csDefName + nDict.ToString();
            while (imageDefDictionary.Contains(sImageDefName))
            {
                nDict++;
                sImageDefName = csDefName + nDict.ToString();
            }

            ObjectId nImageDefId = imageDefDictionary.SetAt(sImageDefName, imageDef);
            doc.TransactionManager.AddNewlyCreatedDBObject(imageDef, true);

            RasterImage rasterImage = new RasterImage();
            if (!string.IsNullOrEmpty(csLayer))
            {
                rasterImage.Layer = csLayer;
            }
            rasterImage.ImageDefId = nImageDefId;
            rasterImage.ShowImage = true;


            // Sizing follows the same dConstraintY rule as InsertRasterImage: a positive value
            // fixes the height and scales the width proportionally.
            Vector3d vX = rasterImage.Orientation.Xaxis;
            Vector3d vY = rasterImage.Orientation.Yaxis;


            double dConstraintX = 1.0;
            double hy = vY.Y * dScaleY;
            if (dConstraintY > 0.0)
            {
                hy = dConstraintY;
                dConstraintX = vY.Y / dConstraintY;
            }
            double wx = vX.X * dScaleX;
            if (dConstraintY > 0.0)
            {
                wx = vX.X / dConstraintX;
            }

            vX = new Vector3d(wx, vX.Y, vX.Z);
            vY = new Vector3d(vY.X, hy, vY.Z);


            double x1x = vX.X * Math.Cos(dDelta) - vX.Y * Math.Sin(dDelta);
            double x1y = vX.X * Math.Sin(dDelta) + vX.Y * Math.Cos(dDelta);
            vX = new Vector3d(x1x, x1y, vX.Z);

            double y1x = vY.X * Math.Cos(dDelta) - vY.Y * Math.Sin(dDelta);
            double y1y = vY.X * Math.Sin(dDelta) + vY.Y * Math.Cos(dDelta);
            vY = new Vector3d(y1x, y1y, vY.Z);

            //Move image to the center
            if (cImageStyle == AnImageStyle.centered)
            {
                // Centring shifts the point by half the rotated X and Y extents, exactly as in
                // InsertRasterImage.
                start = new Point3d(start.X - x1x / 2.0, start.Y - y1y / 2.0, 0.0);
            }

            rasterImage.Orientation = new CoordinateSystem3d(start, vX, vY);


            // Model space is opened through the caller's transaction, so the image and its
            // definition become permanent only when that transaction commits.
            BlockTable blockTable = (BlockTable)doc.TransactionManager.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord modelSpace = (BlockTableRecord)doc.TransactionManager.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            modelSpace.AppendEntity(rasterImage);
            doc.TransactionManager.AddNewlyCreatedDBObject(rasterImage, true);

            RasterImage.EnableReactors(true);
            rasterImage.AssociateRasterDef(imageDef);

        }



        /// <summary>
        /// Gets the model space entities on the model layers whose extents intersect the fence bounding box.
        /// </summary>
        /// <param name="cModelSel">A band model</param>
        /// <param name="fencePoints">Fence points</param>
        /// <returns></returns>
        public static List<ObjectId> GetFenceIntersections(AnpModel cModelSel, List<Point3d> fencePoints)
        {
            // Returned empty for a null model, null layer list, null point list or fewer than two
            // fence points.
            List<ObjectId> intersected = new List<ObjectId>();

            if (cModelSel == null || cModelSel.Layers == null || fencePoints == null || fencePoints.Count < 2)
            {
                return intersected;
            }

            // Layer names are matched by exact, case-sensitive string equality.
            List<string> allowedLayerNames = cModelSel.Layers.Select(l => l.Name).ToList();

            // The fence is reduced to its axis-aligned bounding box. An entity therefore counts
            // whenever its extents overlap that box, even if no fence segment crosses it. Example:
            // the fence (0,0)-(10,10) yields the whole square, so an entity spanning
            // (9,1)-(9.5,1.5) is included.
            double xMin = fencePoints.Min(p => p.X);
            double yMin = fencePoints.Min(p => p.Y);
            double xMax = fencePoints.Max(p => p.X);
            double yMax = fencePoints.Max(p => p.Y);

            Extents2d fenceExt = new Extents2d(new Point2d(xMin, yMin), new Point2d(xMax, yMax));   // Create a 2D bounding box from the fence 

            // Reads through the shared AnpTransactionMng.m_ta and m_cCurDB, which must already
            // refer to an open transaction on the intended database.
            BlockTable bt = (BlockTable)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId, OpenMode.ForRead);
            foreach (ObjectId id in (BlockTableRecord)AnpTransactionMng.m_ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead))  // Loop through all model space entities
            {
                // Invalid ids and non-entity objects are skipped.
                if (id.IsValid)
                {
                    Entity entity = AnpTransactionMng.m_ta.GetObject(id, OpenMode.ForRead) as Entity;

                    if (entity == null) continue; // If it isn't an entity, go back to the loop top

                    if (!allowedLayerNames.Contains(entity.Layer)) continue; // not one of the selected layers

                    // Entities that report no bounds are skipped before their extents are
                    // requested.
                    if (entity.Bounds.HasValue)
                    {
                        try
                        {

                            // Only X and Y of the extents are used, so Z is ignored. If reading
                            // the extents throws, the empty catch skips that entity silently.
                            Extents3d entityExt3d = entity.GeometricExtents;
                            Extents2d entityExt2d = new Extents2d(new Point2d(entityExt3d.MinPoint.X, entityExt3d.MinPoint.Y), new Point2d(entityExt3d.MaxPoint.X, entityExt3d.MaxPoint.Y));

                            if (BoxesIntersect(fenceExt, entityExt2d))
                                intersected.Add(entity.ObjectId);
                        }
                        catch { }
                    }

                }
            }

            return intersected;
        }

        /// <summary>
        /// Comparisons are strict, so boxes that only touch still intersect: (0,0)-(10,10) and
        /// (10,5)-(12,6) share x = 10 and return true.
        /// </summary>
        private static bool BoxesIntersect(Extents2d a, Extents2d b) // Basic axis-aligned rectangle intersection test
        {
            // two rectangles intersect when their min/max coordinates overlap on both axes
            if (b.MinPoint.X > a.MaxPoint.X) return false; // Axys x
            if (b.MaxPoint.X < a.MinPoint.X) return false;
            if (b.MinPoint.Y > a.MaxPoint.Y) return false; // Axys y
            if (b.MaxPoint.Y < a.MinPoint.Y) return false;
            return true;
        }


        /// <summary>
        /// The selection is made from fence.
        /// </summary>
        /// <param name="cPointsList"></param>
        /// <returns></returns>
        public static ObjectId[] SelectFence(List<Point3d> cPointsList)
        {
            // Returned unchanged when the fence selection produces no selection set.
            ObjectId[] objIdArray = new ObjectId[] { };

            Document doc = Acad.DocumentManager.MdiActiveDocument;
            Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;

            ed.SetImpliedSelection(new ObjectId[] { });  // Clear implied selection

            Point3dCollection cPolPoints = new Point3dCollection();
            foreach (Point3d cItem in cPointsList)
            {
                // Every fence vertex is flattened to Z = 0 before selecting.
                cPolPoints.Add(new Point3d(cItem.X, cItem.Y, 0.0));
            }
            // The Editor selects the entities crossed by the open polyline through the points,
            // taken in list order.
            PromptSelectionResult cOperationResult = ed.SelectFence(cPolPoints);
            cPolPoints.Dispose();

            // Value is null when nothing is selected or the prompt fails; the status itself is not
            // checked.
            SelectionSet cSelectionSet = cOperationResult.Value;
            if (cSelectionSet == null)
                return objIdArray;

            objIdArray = cSelectionSet.GetObjectIds();
            return objIdArray;
        }

        /// <summary>
        /// The selection is made from fence filtered by layers.
        /// </summary>
        /// <param name="cPointsList"></param>
        /// <returns></returns>
        public static ObjectId[] SelectFenceNoSelectAll(List<Point3d> cPointsList, List<AnpLayer> cLayers)
        {
            ObjectId[] objIdArray = new ObjectId[] { };

            Document doc = Program.AnpDocument.ActiveDocument;


            using (Transaction cTransSl = doc.Database.TransactionManager.StartTransaction())
            {

                Editor ed = doc.Editor;

                ed.SetImpliedSelection(new ObjectId[] { });  // Clear implied selection

                // The filter opens an OR group with -4 "<or", adds one DXF 8 layer-name item per
                // layer and closes it with "or>", so the array holds 2 + layer count entries. With
                // layers "A" and "B" it is [<or, 8:A, 8:B, or>].
                TypedValue[] filterlist = new TypedValue[2 + cLayers.Count];
                filterlist[0] = new TypedValue(-4, "<or");

                int i = 1;
                foreach (AnpLayer cLayer in cLayers)
                {
                    filterlist[i] = new TypedValue(8, cLayer.Name);
                    i++;
                }

                filterlist[i] = new TypedValue(-4, "or>");
                SelectionFilter filter = null;
                filter = new SelectionFilter(filterlist);

                Point3dCollection cPolPoints = new Point3dCollection();
                foreach (Point3d cItem in cPointsList)
                {
                    // Points are passed as given, Z included.
                    cPolPoints.Add(cItem);
                }
                PromptSelectionResult cOperationResult = ed.SelectFence(cPolPoints, filter);
                cPolPoints.Dispose();

                // A null set returns the empty array; the transaction is committed on both return
                // paths.
                SelectionSet cSelectionSet = cOperationResult.Value;
                if (cSelectionSet == null)
                {
                    cTransSl.Commit();
                    return objIdArray;
                }

                objIdArray = cSelectionSet.GetObjectIds();
                cTransSl.Commit();

            }
            return objIdArray;
        }
        /// <summary>
        /// The selection is made from fence filtered by entity type and layers.
        /// </summary>
        /// <param name="cPointsList"></param>
        /// <param name="cLayers"></param>
        /// <returns></returns>
        public static ObjectId[] SelectFence(List<Point3d> cPointsList, string csType, List<AnpLayer> cLayers)
        {
            ObjectId[] objIdArray = new ObjectId[] { };

            Document doc = Program.AnpDocument.ActiveDocument;
            using (Transaction cTransSl = doc.Database.TransactionManager.StartTransaction())
            {

                Editor ed = doc.Editor;

                ed.SetImpliedSelection(new ObjectId[] { });  // Clear implied selection

                // The DXF 0 entity-type item sits outside the OR group, so it is ANDed with it: an
                // entity must be of csType and on one of the layers. With "LINE" and two layers
                // the array holds 3 + 2 = 5 entries.
                TypedValue[] filterlist = new TypedValue[3 + cLayers.Count];
                filterlist[0] = new TypedValue(0, csType);
                filterlist[1] = new TypedValue(-4, "<or");

                int i = 2;
                foreach (AnpLayer cLayer in cLayers)
                {
                    filterlist[i] = new TypedValue(8, cLayer.Name);
                    i++;
                }

                filterlist[i] = new TypedValue(-4, "or>");
                SelectionFilter filter = null;
                filter = new SelectionFilter(filterlist);


                Point3dCollection cPolPoints = new Point3dCollection();
                foreach (Point3d cItem in cPointsList)
                {
                    cPolPoints.Add(cItem);
                }
                PromptSelectionResult cOperationResult = ed.SelectFence(cPolPoints, filter);
                cPolPoints.Dispose();

                SelectionSet cSelectionSet = cOperationResult.Value;
                if (cSelectionSet == null)
                {
                    // On this path SelectAll is called with the same filter, but the method still
                    // returns the empty array.
                    ed.SelectAll(filter);
                    cTransSl.Commit();
                    return objIdArray;
                }

                objIdArray = cSelectionSet.GetObjectIds();
                cTransSl.Commit();
            }

            return objIdArray;
        }


        /// <summary>
        /// Creates a new selection set given two points.
        /// </summary>
        /// <param name="cPointZoom1"></param>
        /// <param name="cPointZoom2"></param>
        public static void CreateSelectionSet(Point3d cPointZoom1, Point3d cPointZoom2)
        {
            // Selects by window between the two corners under the document lock, then zooms to the
            // window and regenerates whatever the selection result.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Editor ed = Program.AnpDocument.ActiveEditor;

                ed.SetImpliedSelection(new ObjectId[] { });  // Clear implied selection

                // Window selection takes only entities lying wholly inside the rectangle.
                PromptSelectionResult cOperationResult = ed.SelectWindow(cPointZoom1, cPointZoom2);
                if (PromptStatus.OK == cOperationResult.Status)
                {
                    SelectionSet cSelectionSet = cOperationResult.Value;
                    // The implied selection is replaced only when the window prompt returns OK;
                    // otherwise it stays cleared.
                    ed.SetImpliedSelection(cSelectionSet.GetObjectIds());
                }

                ZoomWindow(cPointZoom1, cPointZoom2);
                AnpPromptMng.Regen();

            }
        }
        /// <summary>
        /// Clear implied selection.
        /// </summary>
        public static void ClearImpliedSelection()
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Editor ed = Program.AnpDocument.ActiveEditor;
                ed.SetImpliedSelection(new ObjectId[] { });  // Clear implied selection
            }
        }

        /// <summary>
        /// Select all entities and returns to selection.
        /// </summary>
        /// <param name="objIdArray"></param>
        /// <returns></returns>
        public static bool GetImpliedSelection(out ObjectId[] objIdArray)
        {
            // Selects every entity in the drawing with SelectAll instead of reading the current
            // implied selection. It makes that set the implied selection and returns it, or
            // returns false with an empty array when no set results.
            objIdArray = new ObjectId[] { };

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor ed = doc.Editor;

                PromptSelectionResult cOperationResult = ed.SelectAll();
                SelectionSet cSelectionSet = cOperationResult.Value;
                if (cSelectionSet == null)
                {
                    return false;
                }

                objIdArray = cSelectionSet.GetObjectIds();
                ed.SetImpliedSelection(objIdArray);

                return true;
            }
        }

        /// <summary>
        /// Does nothing for a null, invalid or erased id; otherwise it replaces the implied
        /// selection with this single entity under the document lock.
        /// </summary>
        public static void SetImpliedSelection(ObjectId cId)
        {

            if (cId.IsNull || !cId.IsValid || cId.IsErased)
                return;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Editor ed = Program.AnpDocument.ActiveEditor;
                ed.SetImpliedSelection(new ObjectId[] { cId });
            }

        }


    }
}
