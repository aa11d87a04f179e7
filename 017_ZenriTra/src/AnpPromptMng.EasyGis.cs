/*
 * Easy GIS mode tools for AutoCAD drawings. They insert raster images into model space and place
 * them from a given corner or from a world file, move entities, and project coordinates through
 * AnGdalNet. They also store the zone number as XData on the zone layer, and import geotagged JPG
 * photos and shapefile contours as drawing entities. ImportExifFile sends each photo through
 * DoImportExif, which reads its latitude and longitude, picks a UTM zone, projects the point,
 * inserts the image and a point, and returns the zone for ZoneSave. ExportSetEnvironment and
 * DoImportExif both create the AnGdalNet transform that ExportConvert later applies, so the last
 * one created is the one in use. InsertRasterImageTr works inside the shared AnpTransactionMng
 * transaction, and the static LastError keeps the message of the last caught failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using MessageBox = System.Windows.MessageBox;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        #region Easy GIS Mode
        #region EasyGIS - Raster Implementation

        /// <summary>
        /// Insert a raster image in the model space, using a valide full position 3d and scale x y
        /// </summary>
        public static bool InsertRasterImage2(string csFileName, Point3d cPosition, string csLayer, double dScaleX,
            double dScaleY, out long nObjectId, bool bIsTopLeft= false)
        {
            // nObjectId stays 0 whenever the method returns false, so callers can check either the
            // return value or a zero id.
            nObjectId = 0;
            try
            {

                // The file name without its extension is the base of the dictionary key; for
                // example "C:\maps\ortho.tif" gives "ortho", and the keys tried are "ortho0",
                // "ortho1" and so on.
                string sRasterDefName = Path.GetFileNameWithoutExtension(csFileName);
                Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database database = document.Database;
                Editor editor = document.Editor;
                //inform the current document we are going to make modification
                using (DocumentLock acLckDoc = Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    // All changes go through one transaction; if an AutoCAD exception is thrown
                    // before Commit, the using block disposes the transaction uncommitted, so the
                    // dictionary entry, definition and image are rolled back together.
                    using (Transaction acTrans = document.TransactionManager.StartTransaction())
                    {
                        //Get the image dictionary. It will be craeted if it does not exist.
                        ObjectId acImgDctID = RasterImageDef.GetImageDictionary(database);
                        if (acImgDctID.IsNull == true)
                        {
                            //create the image dictionary if it does not exist.
                            acImgDctID = RasterImageDef.CreateImageDictionary(database);
                        }
                        // The dictionary is opened for read here and only upgraded to write once a
                        // new entry is really added.
                        DBDictionary dbAcImgDict = (DBDictionary)acTrans.GetObject(acImgDctID, OpenMode.ForRead);
                        int i = 0;
                        string name = sRasterDefName + i.ToString();
                        // The first free numeric suffix is taken: if "ortho0" and "ortho1" exist,
                        // the new key is "ortho2". Inserting the same file twice therefore creates
                        // two separate definitions.
                        while (dbAcImgDict.Contains(name))
                        {
                            i++;
                            name = sRasterDefName + i.ToString();
                        }
                        using (RasterImageDef acRasterDef = new RasterImageDef())
                        {
                            acRasterDef.SourceFileName = csFileName;
                            // Load reads the source file into the definition; a missing or
                            // unreadable file raises an AutoCAD exception that ends in the catch
                            // below with a false return.
                            acRasterDef.Load();
                            //inform the transaction about changes that we going to make
                            dbAcImgDict.UpgradeOpen();
                            //add the image to the dictionary
                            ObjectId acImgDefId = dbAcImgDict.SetAt(name, acRasterDef);
                            // Registering the new definition with the transaction ties its commit
                            // or rollback to the rest of the insertion.
                            acTrans.AddNewlyCreatedDBObject(acRasterDef, true);
                            //add the image object to the model space
                            using (RasterImage acRaster = new RasterImage())
                            {
                                //si ce layer
                                if (!String.IsNullOrEmpty(csLayer))
                                {
                                    // With a null or empty layer name the image keeps the layer a
                                    // new entity gets by default.
                                    acRaster.Layer = csLayer;
                                }

                                // Links the image to the definition just stored under the unique
                                // key.
                                acRaster.ImageDefId = acImgDefId;
                                acRaster.ShowImage = true;

                                // Row-major 4x4 matrix that scales X by dScaleX and Y by dScaleY
                                // about the world origin, leaving Z and translation unchanged; for
                                // example 0.5 and 2 halve the width and double the height.
                                double[] values = new[]
                                {
                                    dScaleX, 0, 0, 0,
                                    0, dScaleY, 0, 0,
                                    0, 0, 1, 0,
                                    0, 0, 0, 1
                                };

                                Matrix3d scale = new Matrix3d(values);
                                //scale image
                                acRaster.TransformBy(scale);

                                // The image origin is its lower-left corner. With the default
                                // bIsTopLeft false, the origin is lowered by the scaled height so
                                // cPosition ends up as the upper-left corner; for example Y = 100
                                // and Height = 20 give an origin at Y = 80. With true, cPosition
                                // becomes the origin itself.
                                double dYPos = cPosition.Y;
                                if (!bIsTopLeft)
                                {
                                    dYPos = cPosition.Y - acRaster.Height;
                                }
                                //translate image
                                Point3d position = new Point3d(cPosition.X, dYPos, cPosition.Z);
                                // Only the origin is replaced; the X and Y axis vectors keep the
                                // lengths set by the scaling, so size and direction are preserved.
                                acRaster.Orientation = new CoordinateSystem3d(position,
                                    acRaster.Orientation.Xaxis,
                                    acRaster.Orientation.Yaxis);

                                BlockTable acBlkTbl =
                                    (BlockTable)acTrans.GetObject(database.BlockTableId,
                                        OpenMode.ForRead);
                                // Model space is opened for write only to append the new image.
                                BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(
                                    acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                                acBlkTblRec.AppendEntity(acRaster);
                                acTrans.AddNewlyCreatedDBObject(acRaster, true);
                                //anonymous image
                                RasterImage.EnableReactors(true);
                                // The association is made after the image is appended and
                                // registered, so both the image and its definition are already in
                                // the database.
                                acRaster.AssociateRasterDef(acRasterDef);
                                // The id is handed back as a long through GetObjectIdValue rather
                                // than as an ObjectId.
                                nObjectId = GetObjectIdValue(acRaster.ObjectId);
                                //casting image in bottom in order to have as background
                                ObjectIdCollection acObjIds =
                                    new ObjectIdCollection(new ObjectId[] { acRaster.ObjectId });
                                // Model space goes back to read once the entity is appended; the
                                // draw order table is then opened on its own for write.
                                acBlkTblRec.DowngradeOpen();
                                DrawOrderTable acDrawOrdTab =
                                    (DrawOrderTable)acTrans.GetObject(
                                        acBlkTblRec.DrawOrderTableId, OpenMode.ForWrite);
                                acDrawOrdTab.MoveToBottom(acObjIds);
                            }
                        }
                        //commit transaction
                        acTrans.Commit();
                    }
                }
                // True is returned only after the commit has gone through.
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions are caught and kept in LastError; other
                // exception types pass on to the caller.
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Insert a raster image in the model space, using a valide full position 3d and scale x y
        /// </summary>
        public static bool InsertRasterImageTr(string csFileName, Point3d cPosition, string csLayer, double dScaleX,
            double dScaleY, out ObjectId nObjectId, bool bIsTopLeft = false)
        {
            // Same steps as InsertRasterImage2, but run inside the caller's AnpTransactionMng.m_ta
            // on AnpTransactionMng.m_cCurDB, with no document lock and no commit here. The caller
            // must have started that transaction and must commit it for the image to persist.
            nObjectId = ObjectId.Null;
            try
            {

                string sRasterDefName = Path.GetFileNameWithoutExtension(csFileName);
                ////Get the image dictionary. It will be craeted if it does not exist.
                ObjectId acImgDctID = RasterImageDef.GetImageDictionary(AnpTransactionMng.m_cCurDB);
                if (acImgDctID.IsNull == true)
                {
                    //create the image dictionary if it does not exist.
                    acImgDctID =
                        RasterImageDef.CreateImageDictionary(AnpTransactionMng.m_cCurDB);
                }
                DBDictionary dbAcImgDict =
                    (DBDictionary)AnpTransactionMng.m_ta.GetObject(acImgDctID,
                        OpenMode.ForRead);

                int i = 0;
                string name = sRasterDefName + i.ToString();
                // Same suffix search as InsertRasterImage2: the first key from name0 upward that
                // is not in the dictionary.
                while (dbAcImgDict.Contains(name))
                {
                    i++;
                    name = sRasterDefName + i.ToString();
                }

                using (RasterImageDef acRasterDef = new RasterImageDef())
                {
                    acRasterDef.SourceFileName = csFileName;
                    acRasterDef.Load();
                    //inform the transaction about changes that we going to make
                    dbAcImgDict.UpgradeOpen();
                    //add the image to the dictionary
                    ObjectId acImgDefId = dbAcImgDict.SetAt(name, acRasterDef);
                    // Added to the shared transaction, so it is kept or dropped with whatever else
                    // the caller commits or aborts.
                    AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(acRasterDef, true);
                    //add the image object to the model space
                    using (RasterImage acRaster = new RasterImage())
                    {
                        if (!String.IsNullOrEmpty(csLayer))
                        {
                            acRaster.Layer = csLayer;
                        }

                        acRaster.ImageDefId = acImgDefId;
                        acRaster.ShowImage = true;

                        double[] values = new[]
                        {
                            dScaleX, 0, 0, 0,
                            0, dScaleY, 0, 0,
                            0, 0, 1, 0,
                            0, 0, 0, 1
                        };

                        Matrix3d scale = new Matrix3d(values);
                        //scale image
                        acRaster.TransformBy(scale);

                        double dYPos = cPosition.Y;
                        // As in InsertRasterImage2, a false bIsTopLeft makes cPosition the
                        // upper-left corner by lowering the origin by the scaled height.
                        if (!bIsTopLeft)
                        {
                            dYPos = cPosition.Y - acRaster.Height;
                        }
                        //translate image
                        Point3d position = new Point3d(cPosition.X, dYPos, cPosition.Z);
                        acRaster.Orientation = new CoordinateSystem3d(position,
                            acRaster.Orientation.Xaxis,
                            acRaster.Orientation.Yaxis);

                        BlockTable acBlkTbl =
                            (BlockTable)AnpTransactionMng.m_ta.GetObject(
                                AnpTransactionMng.m_cCurDB.BlockTableId,
                                OpenMode.ForRead);
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)AnpTransactionMng.m_ta.GetObject(
                            acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        acBlkTblRec.AppendEntity(acRaster);
                        AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(acRaster, true);
                        //anonymous image
                        RasterImage.EnableReactors(true);
                        acRaster.AssociateRasterDef(acRasterDef);
                        // Here the caller receives the ObjectId itself, not a numeric form.
                        nObjectId = acRaster.ObjectId;
                        //casting image in bottom in order to have as background
                        ObjectIdCollection acObjIds =
                            new ObjectIdCollection(new ObjectId[] { acRaster.ObjectId });
                        acBlkTblRec.DowngradeOpen();
                        DrawOrderTable acDrawOrdTab = (DrawOrderTable)AnpTransactionMng.m_ta
                            .GetObject(acBlkTblRec.DrawOrderTableId, OpenMode.ForWrite);
                        acDrawOrdTab.MoveToBottom(acObjIds);
                    }
                }

                // True means the objects were added to the open transaction, not that they are
                // committed yet.
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        #endregion
        #region RasterHelpers
        public static ObjectId GetObjectId(long nId)
        {
            // Treats the number as the native pointer inside an ObjectId, so 0 gives
            // ObjectId.Null; any other value is only meaningful as an id pointer from the running
            // session.
            return new ObjectId(new IntPtr(nId));
        }
        /// <summary>
        /// Scale and position a raster image
        /// </summary>
        public static void ScaleRasterImage(ObjectId cImageId, double dScaleX, double dScaleY, double dRotX, double dRotY, Point3d cPosition)
        {
            // Scaling is applied to the image's current geometry, so it compounds with any earlier
            // scale; the origin is then set to cPosition.
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = document.Database;
            Editor editor = (Editor) document.Editor;
            using (DocumentLock acLckDoc = document.LockDocument())
            {
                using (Transaction acTrans = (Transaction) acCurDb.TransactionManager.StartTransaction())
                {
                    RasterImage img = acTrans.GetObject(cImageId, OpenMode.ForWrite) as RasterImage;
                    // The Y scale is forced positive, so -0.5 acts as 0.5 and never mirrors the
                    // image vertically, while a negative X scale keeps its sign.
                    dScaleY = Math.Abs(dScaleY);
                    double[] values = new double[]
                    {
                        dScaleX, 0, 0, 0,
                        0, dScaleY, 0, 0,
                        0, 0, 1, 0,
                        0, 0, 0, 1
                    };
                    // The matrix scales about the world origin and so also moves the image's
                    // origin; the orientation assignment below puts the origin back at cPosition.
                    Matrix3d scale = new Matrix3d(values);
                    //scale image
                    img.TransformBy(scale);
                    //translate image
                    Point3d position = new Point3d(cPosition.X, cPosition.Y, cPosition.Z);
                    // The axis vectors keep the lengths set by the scaling; only the origin
                    // changes.
                    img.Orientation = new CoordinateSystem3d(position, img.Orientation.Xaxis,
                        img.Orientation.Yaxis);
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Apply World File to AUtocad image
        /// </summary>
        public static void ApplicaWorldFile(ObjectId rasterId, string worldFilePath)
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = document.Database;

            // Reads the six-line world file, one number per line, parsed with the invariant
            // culture, so the decimal separator must be a dot. A blank line or a comma decimal
            // makes Double.Parse throw, and fewer than six lines makes the indexing below throw.
            // None of these exceptions is caught in this method.
            double[] wParams = Array.ConvertAll(System.IO.File.ReadAllLines(worldFilePath),
                delegate(string s) { return Double.Parse(s.Trim(), CultureInfo.InvariantCulture); });
            double fVx = wParams[0];
            double fVy = wParams[1];
            double fWx = wParams[2];
            double fWy = wParams[3];
            double fX0 = wParams[4];
            double fY0 = wParams[5];

            using (document.LockDocument())
            {
                using (Transaction transaction = acCurDb.TransactionManager.StartTransaction())
                {
                    // u is the world step for one pixel column and v the world step for one pixel
                    // row going down the image.
                    Vector2d u = new Vector2d(fVx, fVy);
                    Vector2d v = new Vector2d(fWx, fWy);

                    RasterImage img = (RasterImage)transaction.GetObject(rasterId, OpenMode.ForWrite);       
                    Autodesk.AutoCAD.Geometry.Point3d rasterOrigin = img.Position;

                    // Pixel counts of the image, used to turn per-pixel steps into full edge
                    // vectors.
                    double pixW = (double)img.ImageWidth;
                    double pixH = (double)img.ImageHeight;

                    // The world file gives the centre of the upper-left pixel. Going back half a
                    // column reaches the left edge, and going (pixH - 0.5) rows down reaches the
                    // bottom edge. Example: sizes 1 and -1, no rotation, centre (100.5, 199.5),
                    // 100x100 pixels gives (100.5 - 0.5, 199.5 - 99.5) = (100, 100).
                    Point2d worldO0 = new Point2d(fX0, fY0) - 0.5 * u + (pixH - 0.5) * v;

                    // Full image edges: in the same example U = 100 * (1, 0) = (100, 0), and V =
                    // -100 * (0, -1) = (0, 100), pointing up from the lower-left corner.
                    Vector2d worldUnit = pixW * u;
                    Vector2d worldVect = -pixH * v;

                    // The lower-left corner computed above is used as the image origin.
                    Point3d worldO = new Point3d(worldO0.X, worldO0.Y, 0.0);
                    Vector3d ImgU = new Vector3d(worldUnit.X, worldUnit.Y, 0.0);
                    Vector3d ImgV = new Vector3d(worldVect.X, worldVect.Y, 0.0);

                    // The image is stretched to fit these axes, so non-zero rotation terms give a
                    // rotated or sheared placement.
                    img.Orientation = new CoordinateSystem3d(worldO, ImgU, ImgV);
                    transaction.Commit();
                }
            }
        }

        #endregion
        #region EasyGIS - Drawing elements implementation
        /// <summary>
        /// GetDataRaster
        /// </summary>
        public static bool GetRasterImageFromId(ObjectId nImageId, out string csPath, out Point3d cPosition, out double dWidth, out double dHeight, out double dImageWidth, out double dImageHeight)
        {
            // Every output is reset first, so a false return still leaves defined values.
            csPath = "";
            cPosition = new Point3d();
            dWidth = 0.0;
            dHeight = 0.0;
            dImageWidth = 0.0;
            dImageHeight = 0.0;

            DBObject obj;
            // False is returned both when the lookup fails and when the object is not a raster
            // image.
            if (!GetEntityById(nImageId, out obj))
            {
                return false;
            }

            if (!(obj is RasterImage))
            {
                return false;
            }
            RasterImage raster = (RasterImage)obj;
            csPath = raster.Path;

            cPosition = new Point3d(raster.Position.X, raster.Position.Y, raster.Position.Z);
            dWidth = raster.Width;
            dHeight = raster.Height;
            dImageWidth = raster.ImageWidth;
            dImageHeight = raster.ImageHeight;

            return true;
        }
        /// <summary>
        ///     Move entity to points
        /// </summary>
        public static void MoveEntity(long nEntId, Point3d cPntStart, Point3d cPntEnd, Database acCurDb = null)
        {
            // Takes the entity as a long id and rebuilds it through GetObjectId before moving it.
            Document document = Program.AnpDocument.ActiveDocument;

            using (DocumentLock acLckDoc = document.LockDocument())
            {
                try
                {
                    Point3d cStart = new Point3d(cPntStart.X, cPntStart.Y, cPntStart.Z);
                    Point3d cEnd = new Point3d(cPntEnd.X, cPntEnd.Y, cPntEnd.Z);
                    ObjectId cObjId = GetObjectId(nEntId);

                    // A null, erased or invalid id returns quietly without opening a transaction.
                    if (cObjId.IsNull || cObjId.IsErased || !cObjId.IsValid) return;
                    if (acCurDb == null)
                    {
                        acCurDb = document.Database;
                    }

                    using (Transaction document1 = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Pure translation by the start-to-end vector; for example (0,0,0) to
                        // (10,5,0) moves the entity by (10,5,0).
                        Vector3d cVector = cStart.GetVectorTo(cEnd);
                        (document1.GetObject(cObjId, OpenMode.ForWrite) as Entity).TransformBy(
                            Matrix3d.Displacement(cVector));
                        document1.Commit();
                    }
                }
                catch
                {

                }
            }
        }

        public static void TraslateEentity(ObjectId cId, Point3d fromUcs, Point3d toUcs, Database acCurDb = null)
        {
            // The two points are in the current UCS. Both are mapped to world coordinates with the
            // editor's UCS matrix, and the entity is displaced by their difference.
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock acLckDoc = document.LockDocument())
            {
                using (Transaction document1 = document.Database.TransactionManager.StartTransaction())
                {

                    //get ucs to wcs
                    Matrix3d toWorld = document.Editor.CurrentUserCoordinateSystem;
                    Point3d fromWorld = fromUcs.TransformBy(toWorld);
                    // For example, with a UCS turned 90 degrees about Z, moving from (0,0,0) to
                    // (1,0,0) in UCS moves the entity by (0,1,0) in world coordinates.
                    Vector3d toWorld3d = toUcs.TransformBy(toWorld) - fromWorld;

                    Entity entity = document1.GetObject(cId, OpenMode.ForWrite) as Entity;
                    // An id that is not an entity gets no transform, but the transaction is still
                    // committed.
                    if (entity != null)
                    {
                        entity.TransformBy(Matrix3d.Displacement(toWorld3d));
                    }

                    document1.Commit();

                }
            }
        }
        /// <summary>
        /// Generic move entity
        /// </summary>
        public static void MoveEntity(ObjectId cId, Point3d cPntStart, Point3d cPntEnd, Database acCurDb = null)
        {
            // Moves the entity given as an ObjectId, in acCurDb or in the active document's
            // database when none is given.
            Document document = Program.AnpDocument.ActiveDocument;

            using (DocumentLock acLckDoc = document.LockDocument())
            {
                try
                {
                    if (acCurDb == null)
                    {
                        acCurDb = document.Database;
                    }

                    using (Transaction document1 = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Create coordinate systems to be used for the move operation.
                        Vector3d xaxis = new Vector3d(1.0, 0.0, 0.0);
                        Vector3d yaxis = new Vector3d(0.0, 1.0, 0.0);
                        Vector3d zaxis = new Vector3d(0.0, 0.0, 1.0);
                        // Both systems use the world axes, so the alignment reduces to a
                        // translation from cPntStart to cPntEnd, the same as a displacement by
                        // their difference.
                        Matrix3d displ = Matrix3d.AlignCoordinateSystem(
                            cPntStart, xaxis, yaxis, zaxis, cPntEnd, xaxis, yaxis, zaxis);
                        (document1.GetObject(cId, OpenMode.ForWrite) as Entity)
                            .TransformBy(displ);
                        document1.Commit();
                    }
                }
                catch
                {

                }
            }
        }
        #endregion
        #region EasyGIS - Export helper implementation
        /// <summary>
        /// Imposta l'ambiente base per gli export usando le librerie Gdal/Ogr
        /// </summary>
        public static AnGdalNet.Status ExportSetEnvironment(int nFrom, int nDest)
        {
            string spath =
                System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Sets up AnGdalNet and builds the transform from nFrom to nDest; ExportConvert
            // applies it afterwards, so this must run first. The status is Ok whatever these calls
            // did.
            AnGdalNet.AnGdalNet.SetVariablesEx();
            AnGdalNet.AnGdalNet.OgrCreateTrasformEx(nFrom, nDest);


            return AnGdalNet.Status.Ok;
        }

        /// <summary>
        /// PRejetta le coordinate da un sistema originale specificato in CreateTransorm
        /// VEDI ExportSetEnvironment
        /// </summary>
        public static AnGdalNet.Status ExportConvert(double dX, double dY, out double dOutX, out double dOutY)
        {
            dOutX = 0;
            dOutY = 0;

            // ApplyTrasform takes no transform argument, so it uses the one last built by
            // OgrCreateTrasformEx, here or in DoImportExif.
            AnGdalNet.AnGdalNet.ApplyTrasform(dX, dY, out dOutX, out dOutY);

            return AnGdalNet.Status.Ok;
        }

        

        /// <summary>
        /// Stores the zone number as a string XData entry under AGS_ZONE_FUSE on the zone layer,
        /// for the AnpCommon.AppXDataName application; ZoneLoad reads it back. The layer must
        /// already exist.
        /// </summary>
        public static bool ZoneSave(int nFuso)
        {
            ObjectId cObjLayer;
            if (!AnpLayerMng.GetLayerObjectId(Class.Agro.CallaTiaCommons.AGS_ZONE_LAYER_NAME, out cObjLayer))
            {
                WriteMessage("Error retrieving layer 0 - Fase 0");
                return false;
            }

            if (
                !Program.AnpDocument.Database.SetXData(cObjLayer, AnpCommon.AppXDataName,
                    Class.Agro.CallaTiaCommons.AGS_ZONE_FUSE, nFuso.ToString()))
            {
                WriteMessage("Error setting DATA layer 0 - Fase 1");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as ZoneSave, but through the Transaction variants of the layer lookup and the XData
        /// write.
        /// </summary>
        public static bool ZoneSaveTransaction(int nFuso)
        {
            ObjectId cObjLayer;
            if (!AnpLayerMng.GetLayerObjectIdTransaction(Class.Agro.CallaTiaCommons.AGS_ZONE_LAYER_NAME, out cObjLayer))
            {
                WriteMessage("Error retrieving layer 0 - Fase 0");
                return false;
            }

            if (
                !Program.AnpDocument.Database.SetXDataTransaction(cObjLayer, AnpCommon.AppXDataName,
                    Class.Agro.CallaTiaCommons.AGS_ZONE_FUSE, nFuso.ToString()))
            {
                WriteMessage("Error setting DATA layer 0 - Fase 1");
                return false;
            }

            return true;
        }

        public static bool ZoneLoad(out int nFuso, bool bShowMessage = true)
        {
            // nFuso is 0 on any false return.
            nFuso = 0;

            try
            {
                ObjectId cObjLayer;
                if (!AnpLayerMng.GetLayerObjectId(Class.Agro.CallaTiaCommons.AGS_ZONE_LAYER_NAME, out cObjLayer))
                {
                    // bShowMessage false lets callers check for the zone layer without a dialog.
                    if (bShowMessage)
                    {
                        ShowLayerNotFound();
                    }
                    return false;
                    // The WPF message box is called in a function of its own, so that ZoneLoad runs where WPF can't be loaded.
                    void ShowLayerNotFound() =>
                        MessageBox.Show(Class.Agro.CallaTiaCommons.AGS_ZONE_LAYER_NAME +
                                        " layer not found. Please contact " +
                                        "support");
                }

                string csFuso;

                if (
                    !Program.AnpDocument.Database.GetXData(cObjLayer, AnpCommon.AppXDataName,
                        Class.Agro.CallaTiaCommons.AGS_ZONE_FUSE, out csFuso))
                {
                    // A missing XData value only sets LastError, with no dialog, whatever
                    // bShowMessage is.
                    LastError = "Error getting Fuse. Please contact support";
                    return false;
                }

                // A stored value that is not an integer fails here; TryParse leaves nFuso at 0.
                if (!int.TryParse(csFuso, out nFuso))
                {
                    if (bShowMessage)
                    {
                        System.Windows.Forms.MessageBox.Show("Error processing Fuse. Please contact support");
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, any exception type is caught.
                LastError = ex.Message;
                return false;
            }
            return true;
        }
        #endregion
        #region EasyGIS EXIF implemetation
        /// <summary>
        /// Parse a Jpg file or a Jpgfiles in a folder and insert informmation 
        /// </summary>
        internal static bool ImportExifFile(string csJpgFilePath, bool bFolder)
        {
            try
            {
                if (!bFolder)
                {
                    // In single-file mode, a zone of 0 marks a failed import; otherwise the result
                    // is whatever ZoneSave returns.
                    int nUtmZoneInUse = DoImportExif(csJpgFilePath);
                    if (nUtmZoneInUse!=0)
                    {
                        return ZoneSave(nUtmZoneInUse);
                    }
                    return false;
                }
                else
                {
                    // The folder is the one holding the given file, and the pattern is its
                    // extension; for example "D:\photos\a.jpg" imports every "*.jpg" under
                    // D:\photos, subfolders included.
                    string path = Path.GetDirectoryName(csJpgFilePath);

                    //Find Ext
                    var csExt = System.IO.Path.GetExtension(csJpgFilePath);
                    //Exif data manage
                    IEnumerable<string> files = System.IO.Directory.EnumerateFiles(path, "*" + csExt, SearchOption.AllDirectories);
                    bool bUtmSaved = false;
                    foreach (string csFilePath in files)
                    {
                        int nUtmZoneInUse = DoImportExif(csFilePath);
                        // Only the first file that yields a zone, and whose save succeeds, sets
                        // the stored zone; later files are still imported but their zones are not
                        // saved. If a save fails, the next file tries again.
                        if (nUtmZoneInUse != 0 && !bUtmSaved)
                        {
                            bUtmSaved = ZoneSave(nUtmZoneInUse);
                        }
                        
                    }
                }
                // In folder mode true is returned even when no file produced a zone.
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        public static int DoImportExif(string csJpgFilePath)
        {
            try
            {
                //Create Layer
                ObjectId objectId;
                // The point and image layers are requested on every call, before the file is read.
                AnpLayerMng.CreateLayer("AN_EXF_PNT", 2, out objectId, false);
                AnpLayerMng.CreateLayer("AN_EXF_IMG", 3, out objectId, false);

                double dLat, dLon, dAlt;
                string csError;
                // A file without usable location data adds nothing and returns 0.
                if (ExifGetLatLong(csJpgFilePath, out dLat, out dLon, out dAlt, out csError) != AnGdalNet.Status.Ok)
                {
                    return 0;
                }

                //UTM CHANGE
                int nUtmZoneInUse;
                // The zone is picked from the longitude alone and becomes the target of the
                // transform built just after.
                UtmZoneGetbyLongitude(dLon, out nUtmZoneInUse);
                AnGdalNet.AnGdalNet.SetVariablesEx();
                AnGdalNet.AnGdalNet.OgrCreateTrasformEx(WGS84_EPSG, nUtmZoneInUse);

                double dOutLonX, dOutLatY;
                // Longitude is passed as X and latitude as Y, and the projected pair becomes the
                // drawing point.
                AnGdalNet.AnGdalNet.ApplyTrasform(dLon, dLat, out dOutLonX, out dOutLatY);
                //se voglio usare direttamente utm e non cono
                Point3d cPntJpg = new Point3d(dOutLonX, dOutLatY, 0.0);

                ObjectId LayerObj;
                AnpLayerMng.Create("AN_DOC_IMG", out LayerObj);
                // The photo goes on AN_EXF_IMG at 0.001 scale in the centered style at Z = 0; the
                // AN_DOC_IMG layer created just before is not the one used.
                InsertRasterImage(csJpgFilePath, cPntJpg, "AN_EXF_IMG", 0.001, 0.001, 0, 0, AnpPromptMng.AnImageStyle.centered);

                // The point marker, unlike the image, keeps the photo's altitude as its Z.
                cPntJpg = new Point3d(dOutLonX, dOutLatY, dAlt);

                DrawPoint(cPntJpg, "AN_EXF_PNT");

                // Non-zero on success, so ImportExifFile can tell success from failure by testing
                // against 0.
                return nUtmZoneInUse;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                LastError = ex.Message;
                return 0;
            }
        }
        #endregion
        #region EasyGIS - SHP implementation
        /// <summary>
        /// Importo uno shp file che contiene più comtours
        /// </summary>
        private static bool ImportShpFile(string csShpFilePath)
        {
            if (string.IsNullOrEmpty(csShpFilePath))
            {
                return false;
            }
            string format = string.Empty;


            AnGdalNet.AnGdalNet.SetVariablesEx();
            // OgrLoadShp returns one XML string for each group of shapes, each parsed later into
            // polylines and points.
            AnGdalNet.AnGdalNet.OgrCreateTrasform();


            List<string> ccontoursXml;
            if (AnGdalNet.AnGdalNet.OgrLoadShp(csShpFilePath, out ccontoursXml) != AnGdalNet.Status.Ok)
            {
                return false;
            }

            string lyerName = Path.GetFileNameWithoutExtension(csShpFilePath);

            //Read Prj
            string csPrjPath = Path.GetDirectoryName(csShpFilePath) + "\\" + Path.GetFileNameWithoutExtension(csShpFilePath) + ".prj";
            if (File.Exists(csPrjPath))
            {
                StreamReader streamReader = new StreamReader(csPrjPath);
                string prj = streamReader.ReadToEnd();
                streamReader.Close();

                string csPrjUTMZone;
                AnGdalNet.AnGdalNet.GetTifUTMFromPRJ(prj, out csPrjUTMZone);
                // The zone text from the projection file is stored under CURRENT_UTM_ZONE in the
                // drawing dictionary; without a .prj file that entry is left as it was.
                WriteToDbDictionary("CURRENT_UTM_ZONE", csPrjUTMZone);
            }


            AnpTerrainMng cTerrain = new AnpTerrainMng();
            foreach (string ccontourXml in ccontoursXml)
            {
                List<List<Point3d>> cPolyLine;
                List<Point3d> cPoints;
                // A parse failure stops the import with false; contours from earlier strings are
                // already drawn and stay.
                if (cTerrain.ReadGDALContourXmlByStream(ccontourXml, out cPolyLine, out cPoints, out format) != AnpCommon.Status.Ok)
                {
                    return false;
                }

                string nameLayer = lyerName;
                ObjectId alayerObjId;
                // All strings go to one layer named after the shapefile; Create is called again on
                // each pass with the same name.
                AnpLayerMng.Create(nameLayer, true, null, false, out alayerObjId);

                for (int i = 0; i < cPolyLine.Count; i++)
                {
                    double dPathLength;
                    // Each parsed vertex list becomes one polyline on that layer; the returned
                    // length is not used here.
                    AddPolyline(cPolyLine[i], nameLayer, false, out dPathLength);
                }

                foreach (Point3d cPoint in cPoints)
                {
                    // Loose points from the same string are drawn as point entities on the same
                    // layer.
                    DrawPoint(cPoint, nameLayer);
                }
            }

            return true;
        }
        #endregion
        #endregion
    }
}
